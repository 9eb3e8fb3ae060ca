using System.Runtime.Serialization;

namespace Sollanix.QUAMEVIK.ToolKit.Config
{
    /// <summary>
    /// 软件版本信息
    /// </summary>
    [DataContract]
    public class VersionInfo
    {
        [DataMember]
        public string AppVersion { get; set; }
    }
}

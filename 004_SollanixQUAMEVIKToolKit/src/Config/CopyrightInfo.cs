using System.Runtime.Serialization;

namespace Sollanix.QUAMEVIK.ToolKit.Config
{
    /// <summary>
    /// 版权信息
    /// </summary>
    [DataContract]
    public class CopyrightInfo
    {
        [DataMember]
        public string Year { get; set; }

        [DataMember]
        public string CompanyName { get; set; }
    }
}

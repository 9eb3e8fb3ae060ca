namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Names of the automatic connection settings files.
    /// </summary>
    public static class AutoConnectConfigs
    {
        /// <summary>
        /// The auto bend settings, in the Config folder of the shared data folder.
        /// </summary>
        public const string FileName = "AutoBendConfig.xml";
    }
}

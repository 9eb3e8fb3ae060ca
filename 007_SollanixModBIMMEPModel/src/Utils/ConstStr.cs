namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Names of the MEP data folder and the settings files in it.
    /// </summary>
    public static class ConstStr
    {
        /// <summary>
        /// The MEP product's folder under the data folder.
        /// </summary>
        public const string ModBIM = "ModBIM";

        /// <summary>
        /// The settings subfolder.
        /// </summary>
        public const string ConfigData = "Config";

        /// <summary>
        /// The pipe turn-over settings.
        /// </summary>
        public const string SpeedTurnOverFileName = "SpeedTurnOverConfig.xml";
    }
}

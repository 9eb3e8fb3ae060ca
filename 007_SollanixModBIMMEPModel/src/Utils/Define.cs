namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Folder, file, element and attribute names of the sprinkler symbol settings.
    /// </summary>
    public static class Define
    {
        public static class SpecalFolder
        {
            /// <summary>
            /// The sprinkler product's folder under the data folder.
            /// </summary>
            public const string SPECFAMILYFOLDER = "MEP模型改移-喷淋";
        }

        public static class Config
        {
            public const string ConfirmConfig = "Config";
            public const string SpraysymbolConfig = "SpraySymbolConfig.xml";
            public const string DECLARATION = "1.0";
            public const string ENCODING = "utf-8";
            public const string STANDALONE = null;
        }

        public static class SpraysymbolData
        {
            public const string RULE = "RULE";
            public const string SET = "SET";
            public const string MIN_SIZE = "MIN_SIZE";
            public const string MAX_SIZE = "MAX_SIZE";
            public const string SYMBOLNAME = "SYMBOLNAME";
            public const string DEFAULT_STRING = "";
        }
    }
}

namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Parts of the template family file names: the product's marker, and the words that make a
    /// family a door or a window family.
    /// </summary>
    public static class FamilyTypeName
    {
        public const string SOLLANIX = "-M_";
        public const string DOORCATEGORY = "门";
        public const string WINCATEGORY = "窗";
    }
}

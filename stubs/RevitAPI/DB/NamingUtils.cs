// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.NamingUtils. A name is valid when it is not empty and
// holds none of the characters that Revit keeps out of element names.
namespace Autodesk.Revit.DB
{
    public static class NamingUtils
    {
        public static bool IsValidName(string name) =>
            !string.IsNullOrEmpty(name) && name.IndexOfAny(@"\:{}[]|;<>?`~".ToCharArray()) < 0;
    }
}

// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.AssetPropertyString.
namespace Autodesk.Revit.Utility
{
    public class AssetPropertyString : AssetProperty
    {
        public AssetPropertyString(string name, string value) : base(name, AssetPropertyType.APT_String) { Value = value; }
        public string Value { get; set; }
    }
}

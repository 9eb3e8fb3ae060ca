// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SaveAsOptions.
namespace Autodesk.Revit.DB
{
    public class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
    }
}

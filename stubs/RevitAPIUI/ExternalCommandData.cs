// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.ExternalCommandData.
namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Only Application here; Revit's also carries View and JournalData.
    /// </summary>
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }
}

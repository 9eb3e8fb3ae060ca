// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ViewSheet, a drawing sheet.
namespace Autodesk.Revit.DB
{
    public class ViewSheet : View
    {
        public ViewSheet(Document document) : base(document) { }

        /// <summary>The sheet's extent in paper coordinates (feet).</summary>
        public BoundingBoxUV Outline { get; internal set; } = new BoundingBoxUV();
    }
}

// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Level, a named elevation (feet above the project base point).
namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        public Level(Document document) : base(document) { }

        public double Elevation { get; set; }
        public double ProjectElevation => Elevation;

        public static Level Create(Document document, double elevation)
        {
            var level = new Level(document) { Elevation = elevation };
            level.Category = Category.GetCategory(document, BuiltInCategory.OST_Levels);
            document.AddElement(level);
            level.Name = "Level " + level.Id.IntegerValue;
            return level;
        }
    }
}

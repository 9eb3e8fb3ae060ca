// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Level, a named elevation (feet above the project base point).
namespace Autodesk.Revit.DB
{
    public class Level : DatumPlane
    {
        public Level(Document document) : base(document) { }

        public double Elevation { get; set; }

        public static Level Create(Document document, double elevation)
        {
            var level = new Level(document) { Elevation = elevation };
            level.Category = Category.GetCategory(document, BuiltInCategory.OST_Levels);
            document.AddElement(level);
            level.Name = "Level " + level.Id.IntegerValue;
            return level;
        }

        /// <summary>A reference to the level's horizontal plane.</summary>
        public Reference GetPlaneReference() => new Reference(this);

        internal override void TransformBy(Transform transform) => Elevation = transform.OfPoint(new XYZ(0, 0, Elevation)).Z;
    }
}

// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Color, an RGB colour.
namespace Autodesk.Revit.DB
{
    public class Color
    {
        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
            IsValid = true;
        }

        private Color() { }

        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; }
        public static Color InvalidColorValue => new Color();
    }
}

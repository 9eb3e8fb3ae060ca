/*
 * Maps structural shape parameter types to template names and to short size labels for display.
 * Each shape has a key constant, mostly equal to its class name, paired with a template-name
 * constant. GetTemplateName turns a key into its template name. GetSymbolParamText reads a
 * SymbolParam's runtime type name and returns both the template name and a size string. Both
 * methods repeat the mapping as their own string literals instead of using the constants, so a
 * change to a key or template name must be made in all three places. ShapesIndexes is a static
 * dictionary shared through a public get/set property.
 */
using System.Collections.Generic;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class ShapeNames
    {
        public const string Aliens = "Aliens";

        public const string Aliens_TemplateName = "HM-异形";

        public const string CShape = "CShape";

        public const string CShape_TemplateName = "HM-十字形";

        public const string LShape = "LShape";

        public const string LShape_TemplateName = "HM-L形";

        public const string Octagon = "Octagon";

        public const string Octagon_TemplateName = "HM-八边形";

        public const string Pentagon = "Pentagon";

        public const string Pentagon_TemplateName = "HM-五边形";

        /// <summary>
        /// Unlike the other keys, this value differs from the constant's name. It equals the class
        /// name HyRectangle, which both methods compare against.
        /// </summary>
        public const string Rectangle = "HyRectangle";

        public const string Rectangle_TemplateName = "HM-矩形";

        public const string Sexangle = "Sexangle";

        public const string Sexangle_TemplateName = "HM-六边形";

        public const string Sexangle2 = "Sexangle2";

        public const string Sexangle2_TemplateName = "HM-三角形";

        public const string Sphere = "Sphere";

        public const string Sphere_TemplateName = "HM-圆形";

        public const string TShape = "TShape";

        public const string TShape_TemplateName = "HM-T形";

        public const string ZShape = "ZShape";

        public const string ZShape_TemplateName = "HM-Z形";

        public const string ZShape2 = "ZShape2";

        public const string ZShape2_TemplateName = "HM-Z形2";

        /// <summary>
        /// Both outputs come from the exact simple type name of symbolParam, with no namespace and
        /// no inheritance check, so a derived class with another name matches nothing. A null
        /// argument throws at GetType.
        /// </summary>
        public static void GetSymbolParamText(SymbolParam symbolParam, out string templateName, out string sizeStr)
        {
            string typeName = symbolParam.GetType().Name;
            // Both outputs start empty, so an unrecognised type yields two empty strings rather
            // than leaving them unassigned.
            templateName = string.Empty;
            sizeStr = string.Empty;
            if (typeName == "HyRectangle")
            {
                templateName = "HM-矩形";
                HyRectangle temp = symbolParam as HyRectangle;
                // Length and width are converted from Revit internal units to millimetres and then
                // made whole by Convert.ToInt32, which rounds a fractional value to the nearest
                // integer with halves going to even. For example, 1000.4 and 599.6 mm give
                // "1000×600".
                sizeStr = System.Convert.ToInt32(MathTool.RevitTomm(temp._length)) + "×" + System.Convert.ToInt32(MathTool.RevitTomm(temp._width));
            }
            else if (typeName == "Sphere")
            {
                Sphere temp =symbolParam as Sphere;
                // Only the radius is reported, as a single number with no prefix or separator.
                sizeStr = System.Convert.ToInt32(MathTool.RevitTomm(temp._radius)).ToString();
                templateName = "HM-圆形";
            }
            else if (typeName == "Sexangle")
            {
                templateName = "HM-六边形";
                // This branch and the ones after it return fixed size labels. The shape's own
                // parameters are never read, so they don't reflect the actual dimensions.
                sizeStr = "Φ1000";
            }
            else if (typeName == "Sexangle2")
            {
                templateName = "HM-三角形";
                sizeStr = "Φ1000";
            }
            else if (typeName == "Pentagon")
            {
                templateName = "HM-五边形";
                sizeStr = "Φ1000";
            }
            else if (typeName == "Octagon")
            {
                templateName = "HM-八边形";
                sizeStr = "Φ1000";
            }
            else if (typeName == "Aliens")
            {
                templateName = "HM-异形";
                sizeStr = "800×600";
            }
            else if (typeName == "CShape")
            {
                templateName = "HM-十字形";
                sizeStr = "800";
            }
            else if (typeName == "LShape")
            {
                templateName = "HM-L形";
                sizeStr = "800×600";
            }
            else if (typeName == "TShape")
            {
                templateName = "HM-T形";
                sizeStr = "800×600";
            }
            else if (typeName == "ZShape")
            {
                templateName = "HM-Z形";
                sizeStr = "800×600";
            }
            else if (typeName == "ZShape2")
            {
                templateName = "HM-Z形2";
                sizeStr = "800×600";
            }
        }

        /// <summary>
        /// Has no initializer, so it stays null until something assigns it through ShapesIndexes.
        /// </summary>
        private static Dictionary<string, int> _shapesIndexes;

        public static Dictionary<string, int> ShapesIndexes { get => _shapesIndexes; set => _shapesIndexes = value; }

        /// <summary>
        /// Uses the same key-to-template mapping as GetSymbolParamText but takes the key string
        /// directly. A null or unknown key falls to default and returns an empty string.
        /// </summary>
        public static string GetTemplateName(string shapename)
        {
            var tempStr = string.Empty;
            switch (shapename)
            {
                case "HyRectangle":
                    tempStr = "HM-矩形";
                    break;

                case "Sphere":
                    tempStr = "HM-圆形";
                    break;

                case "Sexangle":
                    tempStr = "HM-六边形";
                    break;

                case "Sexangle2":
                    tempStr = "HM-三角形";
                    break;

                case "Pentagon":
                    tempStr = "HM-五边形";
                    break;

                case "Octagon":
                    tempStr = "HM-八边形";
                    break;

                case "Aliens":
                    tempStr = "HM-异形";
                    break;

                case "CShape":
                    tempStr = "HM-十字形";
                    break;

                case "LShape":
                    tempStr = "HM-L形";
                    break;

                case "TShape":
                    tempStr = "HM-T形";
                    break;

                case "ZShape":
                    tempStr = "HM-Z形";
                    break;

                case "ZShape2":
                    tempStr = "HM-Z形2";
                    break;

                default:
                    break;
            }

            return tempStr;
        }
    }
}

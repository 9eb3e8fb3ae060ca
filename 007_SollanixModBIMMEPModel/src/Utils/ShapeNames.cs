/*
 * Declares string constants for shape names and matching template names, and a lookup that maps a
 * key string to a result string in two steps. GetTemplateName first turns the key into an index
 * through ShapesIndexes. ShapesIndexes is a static dictionary built on first use and shared by all
 * callers. A switch on that index then picks the returned string.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class ShapeNames
    {
        #region ShapeName
        /// <summary>
        /// Rectangle's value is "HyRectangle", not its member name, so comparisons should use the
        /// constant rather than the identifier.
        /// </summary>
        public const string Aliens = "Aliens";
        public const string CShape = "CShape";
        public const string LShape = "LShape";
        public const string Octagon = "Octagon";
        public const string Pentagon = "Pentagon";
        public const string Rectangle = "HyRectangle";
        public const string Sexangle = "Sexangle";
        public const string Sexangle2 = "Sexangle2";
        public const string Sphere = "Sphere";
        public const string TShape = "TShape";
        public const string ZShape = "ZShape";
        public const string ZShape2 = "ZShape2";
        #endregion
        #region TemplateShapeName
        /// <summary>
        /// Template names line up with the shape constants above by member-name prefix, for example
        /// Rectangle and Rectangle_TemplateName.
        /// </summary>
        public const string Aliens_TemplateName = "HM-异形";
        public const string CShape_TemplateName = "HM-十字形";
        public const string LShape_TemplateName = "HM-L形";
        public const string Octagon_TemplateName = "HM-八边形";
        public const string Pentagon_TemplateName = "HM-五边形";
        public const string Rectangle_TemplateName = "HM-矩形";
        public const string Sexangle_TemplateName = "HM-六边形";
        public const string Sexangle2_TemplateName = "HM-三角形";
        public const string Sphere_TemplateName = "HM-圆形";
        public const string TShape_TemplateName = "HM-T形";
        public const string ZShape_TemplateName = "HM-Z形";
        public const string ZShape2_TemplateName = "HM-Z形2";
        #endregion
        /// <summary>
        /// The setter is public, so a dictionary assigned by a caller is used as it stands; the
        /// default table is only built while the property is null.
        /// </summary>
        public static Dictionary<string, int> ShapesIndexes { get; set; }
		/// <summary>
		/// Returns an empty string for a null key or for a key the dictionary lacks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTemplateName(string shapename)
        {
            int ShapesIndex;
            string s = "";

            if (shapename != null)
            {
                // Built lazily on the first non-null call and reused afterwards; the capacity of
                // 12 equals its entry count.
                if (ShapesIndexes == null)
                {
                    ShapesIndexes = new Dictionary<string, int>(12)
                    {
                        {"SELECTCATEGORY0", 0},
                        {"SELECTCATEGORY1", 1},
                        {"SELECTCATEGORY2", 2},
                        {"SELECTCATEGORY3", 3},
                        {"SELECTCATEGORY4", 4},
                        {"SELECTCATEGORY5", 5},
                        {"SELECTCATEGORY6", 6},
                        {"SELECTCATEGORY7", 7},
                        {"SELECTCATEGORY8", 8},
                        {"SELECTCATEGORY9", 9},
                        {"SELECTCATEGORYA", 10},
                        {"SELECTCATEGORYB", 11}
                    };
                }
                // Keys match by exact, case-sensitive comparison under the default comparer. For
                // example, "SELECTCATEGORYA" maps to 10, and case 10 returns "YSELECTCATEGORYM".
                if (ShapesIndexes.TryGetValue(shapename, out ShapesIndex))
                {
                    // An index outside 0 to 11 matches no case and leaves s empty; this can only
                    // come from a dictionary a caller assigned.
                    switch (ShapesIndex)
                    {
                        case 0:
                            s = "YSELECTCATEGORYC";
                            break;
                        case 1:
                            s = "YSELECTCATEGORYD";
                            break;
                        case 2:
                            s = "YSELECTCATEGORYE";
                            break;
                        case 3:
                            s = "YSELECTCATEGORYF";
                            break;
                        case 4:
                            s = "YSELECTCATEGORYG";
                            break;
                        case 5:
                            s = "YSELECTCATEGORYH";
                            break;
                        case 6:
                            s = "YSELECTCATEGORYI";
                            break;
                        case 7:
                            s = "YSELECTCATEGORYJ";
                            break;
                        case 8:
                            s = "YSELECTCATEGORYK";
                            break;
                        case 9:
                            s = "YSELECTCATEGORYL";
                            break;
                        case 10:
                            s = "YSELECTCATEGORYM";
                            break;
                        case 11:
                            s = "YSELECTCATEGORYN";
                            break;
                    }
                }
            }
            return s;
        }
    }
}

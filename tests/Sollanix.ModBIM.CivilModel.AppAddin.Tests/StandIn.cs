using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    /// <summary>
    /// A stand-in Revit session: a document with a ground level and one 10 ft above, the template's plan
    /// types and categories as a Chinese Revit names them, the ground plan open; the families and
    /// elements the jobs work on; commands run on it. Lengths in feet.
    /// </summary>
    internal class StandIn
    {
        public const double Mm = 1 / 304.8;
        public readonly UIApplication UiApp = new UIApplication(new Application());
        public readonly Document Doc = new Document();
        public readonly Level Level;
        public readonly Level Up;

        public StandIn()
        {
            Level = Level.Create(Doc, 0);
            Level.Name = "1F";
            Up = Level.Create(Doc, 10);
            Up.Name = "2F";
            var floorPlan = Doc.AddElement(new ViewFamilyType(Doc) { ViewFamily = ViewFamily.FloorPlan, Name = "楼层平面" });
            Doc.AddElement(new ViewFamilyType(Doc) { ViewFamily = ViewFamily.StructuralPlan, Name = "工程平面" });
            UiApp.ActiveUIDocument = new UIDocument(Doc) { ActiveView = ViewPlan.Create(Doc, floorPlan.Id, Level.Id) };
            foreach (var name in new Dictionary<BuiltInCategory, string>
            {
                { BuiltInCategory.OST_GenericModel, "常规模型" }, { BuiltInCategory.OST_Columns, "柱" }, { BuiltInCategory.OST_StructuralColumns, "结构柱" },
                { BuiltInCategory.OST_StructuralFoundation, "结构基础" }, { BuiltInCategory.OST_StructuralFraming, "结构框架" },
                { BuiltInCategory.OST_Walls, "墙" }, { BuiltInCategory.OST_Doors, "门" }, { BuiltInCategory.OST_Windows, "窗" },
            })
                Category.GetCategory(Doc, name.Key).Name = name.Value;
        }

        public List<T> All<T>() where T : Element => new FilteredElementCollector(Doc).OfClass(typeof(T)).Cast<T>().ToList();

        /// <summary>A family of the category with one active type, and the type's named length parameters.</summary>
        public FamilySymbol Symbol(BuiltInCategory category, string family, string type, params string[] parameters)
        {
            var fam = Doc.AddElement(new Family(Doc) { Name = family, FamilyCategory = Category.GetCategory(Doc, category) });
            fam.Category = Category.GetCategory(Doc, BuiltInCategory.OST_Families);
            var symbol = Doc.AddElement(new FamilySymbol(Doc) { Family = fam, Name = type, FamilyName = family, Category = fam.FamilyCategory });
            foreach (string parameter in parameters)
                symbol.AddParameter(parameter, StorageType.Double);
            symbol.Activate();
            return symbol;
        }

        /// <summary>
        /// Installs a template family the civil model loads its section types from: a family file of the
        /// category in the template folder, its type with the named length parameters; the family document is returned.
        /// </summary>
        public Document Template(BuiltInCategory category, string name, params string[] parameters)
        {
            InstanceBuilder.SetRevitVersion(UiApp.Application.VersionNumber);
            var family = new Document { IsFamilyDocument = true, Title = name + ".rfa" };
            family.OwnerFamily.FamilyCategory = Category.GetCategory(family, category);
            foreach (string parameter in parameters)
                family.FamilyManager.Set(family.FamilyManager.AddParameter(parameter, BuiltInParameterGroup.PG_GEOMETRY, ParameterType.Length, false), 1.0);
            foreach (string version in new[] { FamilyVisitor.DefaultRevitVersion, FamilyVisitor.CurrentRevitVersion })
            {
                string folder = Directory.CreateDirectory(Path.Combine(FamilyVisitor.GetTemplateFamilyDirectory(), version)).FullName;
                File.WriteAllText(Path.Combine(folder, name + ".rfa"), "");
                family.SaveAs(Path.Combine(folder, name + ".rfa"), new SaveAsOptions { OverwriteExistingFile = true });
            }
            return family;
        }

        public WallType WallType(string name, double width)
        {
            var type = Doc.AddElement(new WallType(Doc) { Name = name });
            type.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(new List<CompoundStructureLayer>
            {
                new CompoundStructureLayer(width, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId)
            }));
            return type;
        }

        public Wall Wall(WallType type, XYZ start, XYZ end) =>
            Autodesk.Revit.DB.Wall.Create(Doc, Line.CreateBound(start, end), type.Id, Level.Id, 10, 0, false, false);

        /// <summary>Sets a field that the drawing engine fills when it runs.</summary>
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

        public Result Run(string command)
        {
            Type type = typeof(AppAddin).Assembly.GetType("Sollanix.ModBIM.CivilModel.AppAddin.Command." + command, true);
            var instance = (IExternalCommand)Activator.CreateInstance(type, true);
            string message = null;
            return instance.Execute(new ExternalCommandData(UiApp), ref message, new ElementSet());
        }
    }
}

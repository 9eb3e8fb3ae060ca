/*
 * Finds, copies, compares and fills in Revit family types for the modeling classes derived from
 * this base. CreateNewFamilySymbol2 and CreateNewFamilySymbol locate a family by name and
 * category, take one of its types as the source and duplicate it under a name made unique with a
 * numeric suffix. CreateNewFamilySymbol2 can instead return an existing type whose dimensions
 * already match. Size matching and parameter writing both look up the runtime class name of a
 * SymbolParam in the shared ShapeNames.ShapesIndexes table, then dispatch to one Equal or Set
 * method per shape, each reading or writing a fixed set of parameter names. Static helpers look up
 * materials by name and place instances through the shared InstanceBuilder._DwgTrans transform.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
    /// <summary>
    /// 所有建模类的基类。 提供族类型的查找和替换等功能。 
    /// 功能： CreateNewFamilySymbol:通过指定族模板创建复制族类型
    /// </summary>
    public class BaseModeling
    {
        protected Level _baseLevel;
        protected Level _baseLevelUp;
        protected int _counts;
        protected string _Name;
        protected SymbolParam _SymbolParam;
        protected string _SysmbolName;
        /// <summary>
        /// Supplies the active document in which SetSymbolParam_CPC opens its transaction, so it
        /// must be non-null whenever that method runs.
        /// </summary>
        protected UIApplication _uiapp;
        public const double _EqualOffset = 0.01;


        /// <summary>
        /// 新增加能自动复制族模板的接口
        /// </summary>
        /// <param name="document"></param>
        /// <param name="sourceFamilyName">模板名称</param>
        /// <param name="newName">需要复制的构件名称</param>
        /// <param name="categoryName">构件类别</param>
        /// <param name="bStartTrans">是否需要开启事务-如果外部环境已有事务,调用时需要关闭。否则报异常</param>
        /// <param name="symbolParam">需要比较的参数,如果找到替代项(尺寸规格相同),则直接返回该替代项，不再创建。</param>
        /// <returns></returns>
        public FamilySymbol CreateNewFamilySymbol2(Document document, string sourceFamilyName, string newName, string categoryName, bool bStartTrans = true, SymbolParam symbolParam = null,bool usesExist = false)
        {
            FamilySymbol result;
            Family family = null;
            // Takes the first family whose name and category name both equal the arguments,
            // ignoring case. If there is none, the method returns null without touching the
            // document.
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(Family));
            foreach (Element element in filteredElementCollector)
            {
                Family family2 = (Family)element;
                string text = family2.FamilyCategory.Name.ToString();
                if (family2.Name.ToLower() == sourceFamilyName.ToLower() && categoryName.ToLower() == text.ToLower())
                {
                    family = family2;
                    break;
                }
            }
            if (family != null)
            {
                // Ends up as the first type the family yields, and that type is the one
                // duplicated. The loop uses the family's other types only to detect name clashes
                // and, optionally, a ready-made match.
                FamilySymbol familySymbol = null;
                ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
                if (familySymbolIds == null)
                {
                    return null;
                }
                // Clashes are resolved with a counter. Each type whose name equals the current
                // candidate bumps the suffix: with newName "B1", a type named "B1" makes the
                // candidate "B1_1", and a type named "B1_1" seen after that makes it "B1_2".
                int num = 0;
                string text2 = newName;
                foreach (ElementId elementId in familySymbolIds)
                {
                    FamilySymbol familySymbol2 = document.GetElement(elementId) as FamilySymbol;
                    if (familySymbol2 != null)
                    {
                        if (familySymbol == null)
                        {
                            familySymbol = familySymbol2;
                        }
                        if (familySymbol2.Name.ToLower() == text2.ToLower())
                        {
                            // With usesExist set and a symbolParam given, a clashing type whose
                            // sizes match within 0.001 is returned as it is, so no copy is made
                            // and no transaction is started. On a mismatch, the code falls through
                            // to the renaming.
                            if (usesExist && symbolParam != null)
                            {
                                //使用已存在的符号类型
                                bool isEqual = IsSymbolSameSize_CPC(familySymbol2, symbolParam);
                                if (isEqual) return familySymbol2;
                            }
                            num++;
                            text2 = newName + "_" + num.ToString();
                        }
                    }
                }
                if (familySymbol != null)
                {
                    // With bStartTrans false, the duplicate runs inside the caller's open
                    // transaction. Any exception, such as a name Revit rejects, yields null and
                    // leaves the rollback to the caller.
                    if (!bStartTrans)
                    {
                        try
                        {
                            return familySymbol.Duplicate(text2) as FamilySymbol;
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                    // A transaction of its own, which the caller must not already have one open
                    // around. It is committed only after the duplicate succeeds; on failure it is
                    // rolled back and null is returned.
                    Transaction transaction = new Transaction(document, "CreateNewFamilySymbol");
                    try
                    {
                        transaction.Start();
                        FamilySymbol result2 = familySymbol.Duplicate(text2) as FamilySymbol;
                        transaction.Commit();
                        return result2;
                    }
                    catch (Exception)
                    {
                        transaction.RollBack();
                        return null;
                    }
                }
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Returns the first type of the named family whose name equals findName ignoring case, or
        /// null. Unlike CreateNewFamilySymbol2, the family name and category name must match
        /// exactly, case included. The method only reads, so it needs no transaction.
        /// CreateNewFamilySymbol uses it to tell a genuine name clash apart from other duplicate
        /// failures.
        /// </summary>
        public static FamilySymbol FindSameNameSymbol(Document document,string sourceFamilyName, string findName, string CategoryName)
        {
            FamilySymbol result;
            Family family = null;
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(Family));
            foreach (Element element in filteredElementCollector)
            {
                Family family2 = (Family)element;
                string text = family2.FamilyCategory.Name.ToString();
                if (family2.Name == sourceFamilyName && CategoryName == text)
                {
                    family = family2;
                    break;
                }
            }
            if (family != null)
            {
                ISet<ElementId> familySymbolIds = family.GetFamilySymbolIds();
                if (familySymbolIds == null)
                {
                    return null;
                }
                using (IEnumerator<ElementId> enumerator = familySymbolIds.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        FamilySymbol familySymbol = document.GetElement(enumerator.Current) as FamilySymbol;
                        if (familySymbol != null && familySymbol.Name.ToLower() == findName.ToLower())
                        {
                            result = familySymbol;
                            return result;
                        }
                    }
                }
                return null;
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Returns the first material whose name equals name exactly, case-sensitively, or null
        /// when none does or when name is null. The method only reads the document.
        /// </summary>
        public static Material GetMaterial(Document document, string name)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials));
            foreach (Material material in filteredElementCollector)
            {
                if (material.Name.Equals(name))
                {
                    return material;
                }
            }
            return null;
        }

        /// <summary>
        /// Places an instance that has already been created in drawing coordinates into the model.
        /// It works through the static InstanceBuilder._DwgTrans, which must be set beforehand, and
        /// it needs an open transaction because both Move and Rotate modify the document.
        /// </summary>
        public static void MoveRotateFamilyInstance(FamilyInstance instance, XYZ movepos, double dRotate)
        {
            XYZ xyz = movepos;
            // The drawing offset is first divided by the transform's Scale and then mapped through
            // the transform, which applies its bases and origin. The result serves both as the
            // translation vector for Location.Move and as the origin of the rotation axis.
            xyz = InstanceBuilder._DwgTrans.OfPoint(xyz / InstanceBuilder._DwgTrans.Scale);
            instance.Location.Move(xyz);
            double num = dRotate;
            // When the transform does more than translate, the angle from global X to the
            // transform's X axis, measured about its Z axis, is added to dRotate. For example,
            // dRotate 0.5 with a BasisX equal to global Y gives 0.5 + π/2 ≈ 2.07 radians.
            if (!InstanceBuilder._DwgTrans.IsTranslation)
            {
                double num2 = XYZ.BasisX.AngleOnPlaneTo(InstanceBuilder._DwgTrans.BasisX.Normalize(), InstanceBuilder._DwgTrans.BasisZ.Normalize());
                num += num2;
            }
            // Angles of 0.001 radian or less in magnitude are skipped. Otherwise the instance
            // turns about a vertical unbounded line through xyz.
            if (Math.Abs(num) > 0.001)
            {
                Line axis = Line.CreateUnbound(xyz, XYZ.BasisZ);
                instance.Location.Rotate(axis, num);
            }
        }

        /// <summary>
        /// 资源文件中的族模板名称
        /// </summary>
        /// <param name="typename"></param>
        /// <param name="shapename"></param>
        /// <returns></returns>
        public string GetRealTamplateName(string typename, string shapename)
        {
            // The shape's template prefix comes first and typename is appended directly after it,
            // with no separator.
            return ShapeNames.GetTemplateName(shapename) + typename;
        }

        protected FamilyInstance CreateInstance(Document document, string symbolName)
        {
            return null;
        }

        /// <summary>
        /// Duplicates the first type of the first family that matches by name and category,
        /// retrying with numeric suffixes while the name is taken. Returns the new type, or null if
        /// no type matched or the duplicate could not be made.
        /// </summary>
        protected FamilySymbol CreateNewFamilySymbol(Document document, string sourceFamilyName, string newName, string CategoryName)
        {
            FamilySymbol result = null;
            FamilySymbol familySymbol = null;
            // The search and the duplicate share one transaction of their own, so the caller must
            // not have a transaction open.
            Transaction transaction = new Transaction(document, "CreateNewFamilySymbol");
            try
            {
                transaction.Start();
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                filteredElementCollector.OfClass(typeof(FamilySymbol));
                int num = 0;
                string text = newName;
                foreach (FamilySymbol familySymbol2 in filteredElementCollector)
                {
                    // An empty CategoryName accepts any category. Otherwise the category matches
                    // ignoring case, while the family name must match exactly.
                    if (familySymbol2.Family.Name.Equals(sourceFamilyName) && (CategoryName.Equals(string.Empty) || familySymbol2.Family.FamilyCategory.Name.ToLower().Equals(CategoryName.ToLower())))
                    {
                        // Duplicate throws ArgumentException when the name cannot be used. If
                        // FindSameNameSymbol shows the name is taken in that family, the suffix is
                        // bumped and the duplicate retried, e.g. "C1", then "C1_1", then "C1_2".
                        // Otherwise the loop gives up with familySymbol still null.
                        while (true)
                        {
                            try
                            {
                                familySymbol = (familySymbol2.Duplicate(text) as FamilySymbol);
                                break;
                            }
                            catch (Autodesk.Revit.Exceptions.ArgumentException)
                            {
                                if (FindSameNameSymbol(document, familySymbol2.Family.Name, text, familySymbol2.Family.FamilyCategory.Name) == null)
                                {
                                    break;
                                }
                                num++;
                                text = newName + "_" + num.ToString();
                            }
                        }
                        // Only the first matching type is ever used as the source, whether or not
                        // duplicating it succeeded.
                        break;
                    }
                }
                // The transaction is committed even when nothing was duplicated, and the result is
                // then null. Any exception other than ArgumentException rolls back and also yields
                // null.
                transaction.Commit();
                result = familySymbol;
                return result;
            }
            catch (Exception)
            {
                transaction.RollBack();
            }
            return result;
        }

        /// <summary>
        /// Decides whether familySymbol already carries the sizes described by faParam, choosing
        /// the comparison by faParam's runtime class name. It reads only, so it works inside or
        /// outside a transaction.
        /// </summary>
        protected bool IsSymbolSameSize_CPC(FamilySymbol familySymbol, SymbolParam faParam)
        {
            int value2;

            var familyname = faParam.GetType().Name;
            if (familyname != null)
            {
                // If the shared name-to-index table has not been set, it is built here with the
                // same twelve entries that SetSymbolParam_CPC uses. Either method can therefore
                // run first.
                if (ShapeNames.ShapesIndexes == null)
                {
                    ShapeNames.ShapesIndexes = new Dictionary<string, int>(12)
                    {
                        {
                             "HyRectangle",
                            0
                        },
                        {
                            "Sphere",
                            1
                        },
                        {
                            "Square",
                            2
                        },
                        {
                            "Sexangle2",
                            3
                        },
                        {
                            "Pentagon",
                            4
                        },
                        {
                            "Sexangle",
                            5
                        },
                        {
                            "Octagon",
                            6
                        },
                        {
                            "LShape",
                            7
                        },
                        {
                            "TShape",
                            8
                        },
                        {
                            "ZShape",
                            9
                        },
                        {
                            "ZShape2",
                            10
                        },
                        {
                            "CShape",
                            11
                        }
                    };
                }
                // A class name missing from the table falls through to the final false.
                if (ShapeNames.ShapesIndexes.TryGetValue(familyname, out value2))
                {
                    // Each case casts faParam to the class whose name selected it and delegates to
                    // the matching Equal method. Any index without a case returns false.
                    switch (value2)
                    {
                    case 0:
                        return EqualRectangle(familySymbol, faParam as HyRectangle);
                    case 1:
                        return EqualSphere(familySymbol, faParam as Sphere);
                  
                    case 3:
                        return EqualSexangle2(familySymbol, faParam as Sexangle2);
                    case 4:
                        return EqualPentagon(familySymbol, faParam as Pentagon);
                    case 5:
                        return EqualSexangle(familySymbol, faParam as Sexangle);
                    case 6:
                        return EqualOctagon(familySymbol, faParam as Octagon);
                    case 7:
                        return EqualLShape(familySymbol, faParam as LShape);
                    case 8:
                        return EqualTShape(familySymbol, faParam as TShape);
                    case 9:
                        return EqualZShape(familySymbol, faParam as ZShape);
                    case 10:
                        return EqualZShape2(familySymbol, faParam as ZShape2);
                    case 11:
                        return EqualCShape(familySymbol, faParam as CShape);
                    default:
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 设置标高信息-充抵
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="inparam"></param>
        protected void SetInstanceParam(FamilyInstance instance, InstanceParam inparam)
        {

        }

        protected void SetSymbolParam(FamilySymbol familySymbol, SymbolParam faParam)
        {
        }

        /// <summary>
        /// 自动判断类型，设置参数。
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="faParam"></param>
        protected void SetSymbolParam_CPC(FamilySymbol familySymbol, SymbolParam faParam)
        {
            // Picks a setter by faParam's runtime class name, the same lookup IsSymbolSameSize_CPC
            // uses, and writes every value inside one transaction. A name missing from the table
            // still commits, but nothing has changed.
            int value2;
            Type type = faParam.GetType();
            // The transaction runs on the active UI document, so familySymbol must belong to
            // that document. No other transaction may be open at the time. Any exception from a
            // setter rolls back every value written here.
            Transaction transaction = new Transaction(_uiapp.ActiveUIDocument.Document, "SetInstanceParam");
            try
            {
                transaction.Start();
                string name;
                if ((name = type.Name) != null)
                {
                    // Built with the same entries as in IsSymbolSameSize_CPC when the shared table
                    // has not been set.
                    if (ShapeNames.ShapesIndexes == null)
                    {
                        ShapeNames.ShapesIndexes = new Dictionary<string, int>(12)
                        {
                            { "HyRectangle", 0 },
                            { "Sphere", 1 },
                            { "Square", 2 },
                            { "Sexangle2", 3 },
                            { "Pentagon", 4 },
                            { "Sexangle", 5 },
                            { "Octagon", 6 },
                            { "LShape", 7 },
                            { "TShape", 8 },
                            { "ZShape", 9 },
                            { "ZShape2", 10 },
                            { "CShape", 11 }
                        };
                    }
                    if (ShapeNames.ShapesIndexes.TryGetValue(name, out value2))
                    {
                        // Each setter writes a fixed set of parameter names through
                        // SetElementParameterValue. An index with no case writes nothing.
                        switch (value2)
                        {
                        case 0:
                            SetRectangleParam(familySymbol, faParam as HyRectangle);
                            break;
                        case 1:
                            SetSphereParam(familySymbol, faParam as Sphere);
                            break;
                        case 3:
                            SetSexangle2Param(familySymbol, faParam as Sexangle2);
                            break;
                        case 4:
                            SetPentagonParam(familySymbol, faParam as Pentagon);
                            break;
                        case 5:
                            SetSexangleParam(familySymbol, faParam as Sexangle);
                            break;
                        case 6:
                            SetOctagonParam(familySymbol, faParam as Octagon);
                            break;
                        case 7:
                            SetLShapeParam(familySymbol, faParam as LShape);
                            break;
                        case 8:
                            SetTShapeParam(familySymbol, faParam as TShape);
                            break;
                        case 9:
                            SetZShapeParam(familySymbol, faParam as ZShape);
                            break;
                        case 10:
                            SetZShape2Param(familySymbol, faParam as ZShape2);
                            break;
                        case 11:
                            SetCShapeParam(familySymbol, faParam as CShape);
                            break;
                        }
                    }
                }
                transaction.Commit();
            }
            catch (Exception)
            {
                transaction.RollBack();
            }
        }

        /// <summary>
        /// C 板型
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="shape"></param>
        private void SetCShapeParam(FamilySymbol familySymbol, CShape shape)
        {
            // Widths b1 to b3 go to b_宽度, 宽度2 and 宽度3, and heights h1 to h3 go to h_高度, 高度2 and
            // 高度3. EqualCShape reads back the same six names.
            double b1 = shape._b1;
            double    b2 = shape._b2;
            double b3 = shape._b3;
            double h=shape._h1;
            double   h2 = shape._h2;
            double h3  =shape._h3;
            familySymbol.SetElementParameterValue("h_高度", h);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("高度3", h3);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
 
        }

        /// <summary>
        /// L板型
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="shape"></param>
        private void SetLShapeParam(FamilySymbol familySymbol, LShape shape)
        {
            // Two widths and two heights map to b_宽度/宽度2 and h_高度/高度2, the four names EqualLShape
            // compares.
            double b1 = shape._b1;
            double b2 = shape._b2;
            double h1 = shape._h1;
            double h2 = shape._h2;
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
        }

        /// <summary>
        /// Four widths and four heights map pairwise to b_宽度, 宽度2 to 宽度4 and h_高度, 高度2 to 高度4, the
        /// eight names EqualOctagon checks.
        /// </summary>
        private void SetOctagonParam(FamilySymbol familySymbol, Octagon shape)
        {
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double b4 = shape._b4;
            double h1 = shape._h1;
            double h2 = shape._h2;
            double h3 = shape._h3;
            double h4 = shape._h4;
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
            familySymbol.SetElementParameterValue("宽度4", b4);
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("高度3", h3);
            familySymbol.SetElementParameterValue("高度4", h4);
        }

        /// <summary>
        /// Three heights and four widths go to h_高度 to 高度3 and b_宽度 to 宽度4, the seven names
        /// EqualPentagon checks.
        /// </summary>
        private void SetPentagonParam(FamilySymbol familySymbol, Pentagon shape)
        {
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double b4 = shape._b4;
            double h1 = shape._h1;
            double h2 = shape._h2;
            double h3 = shape._h3;
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("高度3", h3);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
            familySymbol.SetElementParameterValue("宽度4", b4);
        }
        /// <summary>
        /// Width falls back to 宽度 and Height falls back to h. _length is written to the height
        /// parameter and _width to the width parameter. Nothing is written unless both parameters
        /// are found, and any exception is swallowed here, so a failure does not roll back the
        /// enclosing transaction in SetSymbolParam_CPC.
        /// </summary>
        private void SetRectangleParam(FamilySymbol familySymbol, HyRectangle rectangle)
        {
            double length = rectangle._length;
            double width = rectangle._width;
            try
            {
                Parameter parameter = familySymbol.GetParameter("Width");
                if (parameter == null)
                {
                    parameter = familySymbol.GetParameter("宽度");
                }
                Parameter parameter2 = familySymbol.GetParameter("Height");
                if (parameter2 == null)
                {
                    parameter2 = familySymbol.GetParameter("h");
                }
                if (parameter != null && parameter2 != null)
                {
                    parameter2.Set(length);
                    parameter.Set(width);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Besides the five b and h values, _b is written to the Height parameter. These are the
        /// six names EqualSexangle2 compares.
        /// </summary>
        private void SetSexangle2Param(FamilySymbol familySymbol, Sexangle2 shape)
        {
            double b = shape._b;
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double h1 = shape._h1;
            double h2 = shape._h2;
            familySymbol.SetElementParameterValue("Height", b);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
        }

        /// <summary>
        /// Three widths and two heights map to b_宽度 to 宽度3 and h_高度/高度2.
        /// </summary>
        private void SetSexangleParam(FamilySymbol familySymbol, Sexangle shape)
        {
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double h1 = shape._h1;
            double h2 = shape._h2;
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
        }

        /// <summary>
        /// Writes _radius to the Diameter parameter, the pairing EqualSphere compares.
        /// </summary>
        private void SetSphereParam(FamilySymbol familySymbol, Sphere shape)
        {
            familySymbol.SetElementParameterValue("Diameter", shape._radius);
        }

       

        /// <summary>
        /// Two heights and three widths map to h_高度/高度2 and b_宽度 to 宽度3.
        /// </summary>
        private void SetTShapeParam(FamilySymbol familySymbol, TShape shape)
        {
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double h1 = shape._h1;
            double h2 = shape._h2;
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
        }

        /// <summary>
        /// Three heights and three widths map to h_高度 to 高度3 and b_宽度 to 宽度3, the names
        /// EqualZShape2 reads.
        /// </summary>
        private void SetZShape2Param(FamilySymbol familySymbol, ZShape2 shape)
        {
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double h1 = shape._h1;
            double h2 = shape._h2;
            double h3 = shape._h3;
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("高度3", h3);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
        }

        /// <summary>
        /// Three heights and three widths map to h_高度 to 高度3 and b_宽度 to 宽度3, the names EqualZShape
        /// reads.
        /// </summary>
        private void SetZShapeParam(FamilySymbol familySymbol, ZShape shape)
        {
            double b1 = shape._b1;
            double b2 = shape._b2;
            double b3 = shape._b3;
            double h1 = shape._h1;
            double h2 = shape._h2;
            double h3 = shape._h3;
            familySymbol.SetElementParameterValue("h_高度", h1);
            familySymbol.SetElementParameterValue("高度2", h2);
            familySymbol.SetElementParameterValue("高度3", h3);
            familySymbol.SetElementParameterValue("b_宽度", b1);
            familySymbol.SetElementParameterValue("宽度2", b2);
            familySymbol.SetElementParameterValue("宽度3", b3);
        }

        /// <summary>
        /// C
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="shape"></param>
        /// <returns></returns>
        private bool EqualCShape(FamilySymbol familySymbol, CShape shape)
        {
            // Each value must lie within an absolute 0.001 of its parameter. For example, 0.5
            // against a stored 0.5004 differs by 0.0004 and passes, while 0.502 fails. All six
            // parameters are read even when an early one differs, and the result is their
            // conjunction.
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._h1;
            double num5 = shape._h2;
            double num6 = shape._h3;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num4) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num5) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("高度3") - num6) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag5 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            bool flag6 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度3") - num3) < 0.001;
            return flag && flag2 && flag3 && flag4 && flag5 && flag6;
        }

        /// <summary>
        /// L板型
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="shape"></param>
        /// <returns></returns>
        private bool EqualLShape(FamilySymbol familySymbol, LShape shape)
        {
            // All four parameters are read, and each must lie within 0.001 of its shape value for
            // the type to count as the same size.
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._h1;
            double num4 = shape._h2;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num3) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num4) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            return flag && flag2 && flag3 && flag4;
        }

        /// <summary>
        /// The first seven parameters are read up front. 高度4 is read only when all of them pass, so
        /// on any earlier mismatch it is never touched.
        /// </summary>
        private bool EqualOctagon(FamilySymbol familySymbol, Octagon shape)
        {
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._b4;
            double num5 = shape._h1;
            double num6 = shape._h2;
            double num7 = shape._h3;
            double num8 = shape._h4;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度3") - num3) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度4") - num4) < 0.001;
            bool flag5 = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num5) < 0.001;
            bool flag6 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num6) < 0.001;
            bool flag7 = Math.Abs((double)familySymbol.GetElementParamterValue("高度3") - num7) < 0.001;
            bool result;
            if (flag && flag2 && flag3 && flag4 && flag5 && flag6 && flag7)
            {
                bool flag8 = Math.Abs((double)familySymbol.GetElementParamterValue("高度4") - num8) < 0.001;
                result = flag8;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Compares the shape value minus the parameter, which has the same absolute value as the
        /// other order. 宽度4 is read only after the first six checks pass.
        /// </summary>
        private bool EqualPentagon(FamilySymbol familySymbol, Pentagon shape)
        {
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._b4;
            double num5 = shape._h1;
            double num6 = shape._h2;
            double num7 = shape._h3;
            bool flag = Math.Abs(num5 - (double)familySymbol.GetElementParamterValue("h_高度")) < 0.001;
            bool flag2 = Math.Abs(num6 - (double)familySymbol.GetElementParamterValue("高度2")) < 0.001;
            bool flag3 = Math.Abs(num7 - (double)familySymbol.GetElementParamterValue("高度3")) < 0.001;
            bool flag4 = Math.Abs(num - (double)familySymbol.GetElementParamterValue("b_宽度")) < 0.001;
            bool flag5 = Math.Abs(num2 - (double)familySymbol.GetElementParamterValue("宽度2")) < 0.001;
            bool flag6 = Math.Abs(num3 - (double)familySymbol.GetElementParamterValue("宽度3")) < 0.001;
            bool result;
            if (flag && flag2 && flag3 && flag4 && flag5 && flag6)
            {
                bool flag7 = Math.Abs(num4 - (double)familySymbol.GetElementParamterValue("宽度4")) < 0.001;
                result = flag7;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Uses the same fallback names as SetRectangleParam. A missing width or height parameter
        /// gives false instead of an exception. Otherwise the height parameter must match _length
        /// and the width parameter must match _width, each within 0.001.
        /// </summary>
        private bool EqualRectangle(FamilySymbol familySymbol, HyRectangle rectangle)
        {
            double length = rectangle._length;
            double width = rectangle._width;
            Parameter parameter = familySymbol.GetParameter("Width");
            if (parameter == null)
            {
                parameter = familySymbol.GetParameter("宽度");
            }
            Parameter parameter2 = familySymbol.GetParameter("Height");
            if (parameter2 == null)
            {
                parameter2 = familySymbol.GetParameter("h");
            }
            if (parameter != null && parameter2 != null)
            {
                bool flag = Math.Abs(parameter2.AsDouble() - length) < 0.001;
                bool flag2 = Math.Abs(parameter.AsDouble() - width) < 0.001;
                if (flag)
                {
                    return flag2;
                }
            }
            return false;
        }

        /// <summary>
        /// Five parameters are read, and all must lie within 0.001 of their shape values.
        /// </summary>
        private bool EqualSexangle(FamilySymbol familySymbol, Sexangle shape)
        {
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._h1;
            double num5 = shape._h2;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度3") - num3) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num4) < 0.001;
            bool flag5 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num5) < 0.001;
            return flag && flag2 && flag3 && flag4 && flag5;
        }

        /// <summary>
        /// The Height parameter is compared with _b and the other five with their b and h values.
        /// The final 高度2 check runs only when the first five pass, through the short-circuit of
        /// &amp;&amp;.
        /// </summary>
        private bool EqualSexangle2(FamilySymbol familySymbol, Sexangle2 shape)
        {
            double @double = shape._b;
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._h1;
            double num5 = shape._h2;
            bool flag = Math.Abs(@double - (double)familySymbol.GetElementParamterValue("Height")) < 0.001;
            bool flag2 = Math.Abs(num - (double)familySymbol.GetElementParamterValue("b_宽度")) < 0.001;
            bool flag3 = Math.Abs(num2 - (double)familySymbol.GetElementParamterValue("宽度2")) < 0.001;
            bool flag4 = Math.Abs(num3 - (double)familySymbol.GetElementParamterValue("宽度3")) < 0.001;
            bool flag5 = Math.Abs(num4 - (double)familySymbol.GetElementParamterValue("h_高度")) < 0.001;
            return flag && flag2 && flag3 && flag4 && flag5 && Math.Abs(num5 - (double)familySymbol.GetElementParamterValue("高度2")) < 0.001;
        }

        /// <summary>
        /// A single comparison of _radius against the Diameter parameter, within 0.001.
        /// </summary>
        private bool EqualSphere(FamilySymbol familySymbol, Sphere shape)
        {
            return Math.Abs(shape._radius - (double)familySymbol.GetElementParamterValue("Diameter")) < 0.001;
        }

       

        /// <summary>
        /// Five parameters are read, and all must lie within 0.001 of their shape values.
        /// </summary>
        private bool EqualTShape(FamilySymbol familySymbol, TShape shape)
        {
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._h1;
            double num5 = shape._h2;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num4) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num5) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            bool flag5 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度3") - num3) < 0.001;
            return flag && flag2 && flag3 && flag4 && flag5;
        }

        /// <summary>
        /// Six parameters are read, and the result is true only when every one lies within 0.001.
        /// </summary>
        private bool EqualZShape(FamilySymbol familySymbol, ZShape shape)
        {
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._h1;
            double num5 = shape._h2;
            double num6 = shape._h3;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num4) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num5) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("高度3") - num6) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag5 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            bool flag6 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度3") - num3) < 0.001;
            return flag && flag2 && flag3 && flag4 && flag5 && flag6;
        }

        /// <summary>
        /// Six parameters are read before any is combined. The nested if gives the same result as a
        /// plain conjunction of all six checks.
        /// </summary>
        private bool EqualZShape2(FamilySymbol familySymbol, ZShape2 shape)
        {
            double num = shape._b1;
            double num2 = shape._b2;
            double num3 = shape._b3;
            double num4 = shape._h1;
            double num5 = shape._h2;
            double num6 = shape._h3;
            bool flag = Math.Abs((double)familySymbol.GetElementParamterValue("h_高度") - num4) < 0.001;
            bool flag2 = Math.Abs((double)familySymbol.GetElementParamterValue("高度2") - num5) < 0.001;
            bool flag3 = Math.Abs((double)familySymbol.GetElementParamterValue("高度3") - num6) < 0.001;
            bool flag4 = Math.Abs((double)familySymbol.GetElementParamterValue("b_宽度") - num) < 0.001;
            bool flag5 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度2") - num2) < 0.001;
            bool flag6 = Math.Abs((double)familySymbol.GetElementParamterValue("宽度3") - num3) < 0.001;
            bool result;
            if (flag && flag2 && flag3 && flag4 && flag5)
            {
                result = flag6;
            }
            else
            {
                result = false;
            }
            return result;
        }
    }
}

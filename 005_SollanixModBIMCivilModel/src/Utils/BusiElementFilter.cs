using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    class BusiElementFilter
    {
        public int int_0;

        public int int_1;

        private bool bool_0;

        private BoundingBoxIntersectsFilter boundingBoxIntersectsFilter_0;

        private Document document_0;

        private double double_0;

        private Level level_0;

        private Level level_1;

        private List<Element> list_0;

        private LogicalAndFilter logicalAndFilter_0;

        private LogicalAndFilter logicalAndFilter_1;

        private LogicalAndFilter logicalAndFilter_2;

        private LogicalOrFilter logicalOrFilter_0;

        private View3D view3D_0;

        /// <summary>
        /// list_1 fixes the candidate set when it is non-empty. bool_1 limits document searches to
        /// the active level range instead of the 3D view.
        /// </summary>
        public BusiElementFilter(UIApplication uiapplication_0, List<Element> list_1, bool bool_1)
        {
            Outline outline;
            // 1 mm in internal units, used to pad bounding boxes in method_8.
            this.double_0 = MathTool.mmToRevit(1);
            ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(FamilyInstance));
            this.logicalAndFilter_0 = new LogicalAndFilter(new ElementFilter[] { new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming), elementClassFilter });
            this.logicalAndFilter_1 = new LogicalAndFilter(new ElementFilter[] { new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns), elementClassFilter });
            this.logicalAndFilter_2 = new LogicalAndFilter(new ElementFilter[] { new ElementCategoryFilter(BuiltInCategory.OST_Columns), elementClassFilter });
            // Ele_Column covers both structural and architectural columns. Each filter also
            // demands FamilyInstance, which excludes in-place or system elements of those
            // categories.
            this.logicalOrFilter_0 = new LogicalOrFilter(this.logicalAndFilter_1, this.logicalAndFilter_2);
            this.bool_0 = bool_1;
            this.document_0 = uiapplication_0.ActiveUIDocument.Document;
            this.list_0 = list_1;
            // The 3D view is looked up by name and created only when missing. If creation fails,
            // the transaction is rolled back.
            this.view3D_0 = ShowElementsIn3DView.GetView3D(this.document_0, "NW_welnedex_ALL");
            if (this.view3D_0 == null)
            {
                Transaction transaction = new Transaction(this.document_0);
                try
                {
                    transaction.Start("创建视图_NW_welnedex_ALL");
                    this.view3D_0 = ShowElementsIn3DView.CreateView3D(uiapplication_0.ActiveUIDocument, "NW_welnedex_ALL");
                    transaction.Commit();
                }
                catch (System.Exception)
                {
                    transaction.RollBack();
                }
                transaction.Dispose();
            }
            if (bool_1)
            {
                this.level_0 = DataConverter.Instance().GetLevelOfActiveView(this.document_0);
                // The upper level is searched from the active level with a 100 mm threshold.
                this.level_1 = LevelTool.GetUpLevel(this.document_0, this.level_0, MathTool.mmToRevit(100));
                try
                {
                    BoundingBoxXYZ boundingBoxXYZ = this.level_0.get_BoundingBox(this.document_0.ActiveView);
                    // The box spans the active level's XY extent. Its top is the upper level's
                    // elevation, or 3000 mm above the active level when there is no distinct upper level.
                    outline = new Outline(boundingBoxXYZ.Min, new XYZ((boundingBoxXYZ.Max).X, (boundingBoxXYZ.Max).Y, (this.level_1 == null || (this.level_1).Id == (this.level_0).Id ? this.level_0.Elevation + MathTool.mmToRevit(3000) : this.level_1.Elevation)));
                    this.boundingBoxIntersectsFilter_0 = new BoundingBoxIntersectsFilter(outline);
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Runs the join passes in a fixed order, one flag per pass. A later pass can switch the
        /// order of a pair an earlier pass set, so the order decides which member finally cuts.
        /// Each pass collects its elements again, so joins from earlier passes count as already
        /// present. Any exception stops the remaining passes without a message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void method_10(bool bool_1 = true, bool bool_2 = true, bool bool_3 = true, bool bool_4 = true, bool bool_5 = true, bool bool_6 = true, bool bool_7 = true, bool bool_8 = true, bool bool_9 = true)
        {
            try
            {
                if (bool_1)
                {
                    List<Element> list = this.method_6(EleType.Ele_Column);
                    this.method_9(list, EleType.Ele_Column, EleType.Ele_Wall, false);
                    list.Clear();
                }
                if (bool_2)
                {
                    List<Element> list1 = this.method_6(EleType.Ele_StructuralColumn);
                    this.method_9(list1, EleType.Ele_StructuralColumn, EleType.Ele_Beam, false);
                    list1.Clear();
                }
                if (bool_3)
                {
                    List<Element> list2 = this.method_6(EleType.Ele_Floor);
                    this.method_9(list2, EleType.Ele_Floor, EleType.Ele_NoStructuralWall, false);
                    list2.Clear();
                    List<Element> list3 = this.method_6(EleType.Ele_Beam);
                    this.method_9(list3, EleType.Ele_Beam, EleType.Ele_NoStructuralWall, false);
                    list3.Clear();
                }
                if (bool_4)
                {
                    List<Element> list4 = this.method_6(EleType.Ele_Floor);
                    this.method_9(list4, EleType.Ele_Floor, EleType.Ele_NoStructuralColumn, false);
                    list4.Clear();
                    List<Element> list5 = this.method_6(EleType.Ele_Beam);
                    this.method_9(list5, EleType.Ele_Beam, EleType.Ele_NoStructuralColumn, false);
                    list5.Clear();
                }
                if (bool_5)
                {
                    List<Element> list6 = this.method_6(EleType.Ele_StructuralWall);
                    this.method_9(list6, EleType.Ele_StructuralWall, EleType.Ele_Floor, false);
                    list6.Clear();
                    List<Element> list7 = this.method_6(EleType.Ele_Beam);
                    this.method_9(list7, EleType.Ele_Beam, EleType.Ele_Floor, false);
                    list7.Clear();
                }
                if (bool_6)
                {
                    List<Element> list8 = this.method_6(EleType.Ele_StructuralColumn);
                    this.method_9(list8, EleType.Ele_StructuralColumn, EleType.Ele_Floor, false);
                    list8.Clear();
                }
                if (bool_7)
                {
                    List<Element> list9 = this.method_6(EleType.Ele_StructuralWall);
                    this.method_9(list9, EleType.Ele_StructuralWall, EleType.Ele_Beam, false);
                    list9.Clear();
                }
                if (bool_8)
                {
                    List<Element> list10 = this.method_6(EleType.Ele_StructuralWall);
                    this.method_9(list10, EleType.Ele_StructuralWall, EleType.Ele_NoStructuralWall, false);
                    list10.Clear();
                }
                // Beam-to-beam joins depend on method_7, so only the larger beam of a pair cuts.
                if (bool_9)
                {
                    List<Element> list11 = this.method_6(EleType.Ele_Beam);
                    this.method_9(list11, EleType.Ele_Beam, EleType.Ele_Beam, false);
                    list11.Clear();
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Collects all elements of one EleType. A non-empty list_0 overrides document collection.
        /// Otherwise bool_0 picks the level-range box filter, and when it is false the dedicated 3D
        /// view is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Element> method_6(EleType eleType_0)
        {
            List<Element> elements = new List<Element>();
            // When list_0 is given, only method_4 is applied, with no geometric scope.
            if (this.list_0.Count > 0)
            {
                foreach (Element list0 in this.list_0)
                {
                    if (!this.method_4(list0, eleType_0))
                    {
                        continue;
                    }
                    elements.Add(list0);
                }
                return elements;
            }
            FilteredElementCollector filteredElementCollector = null;
            if (this.bool_0)
            {
                filteredElementCollector = new FilteredElementCollector(this.document_0);
                filteredElementCollector.WherePasses(this.boundingBoxIntersectsFilter_0);
            }
            else
            {
                filteredElementCollector = new FilteredElementCollector(this.document_0, this.view3D_0.Id);
            }
            this.method_5(ref filteredElementCollector, eleType_0);
            IList<Element> elements1 = filteredElementCollector.ToElements();
            if (elements1 != null)
            {
                // Walls and floors of the structural or non-structural kind need a parameter check
                // after the class filter. The other kinds are already exact after method_5.
                if (eleType_0 != EleType.Ele_StructuralWall && eleType_0 != EleType.Ele_NoStructuralWall)
                {
                    if (eleType_0 != EleType.Ele_NoStructuralFloor && eleType_0 != EleType.Ele_StructuralFloor)
                    {
                        elements.AddRange(elements1);
                    }
                    else
                    {
                        foreach (Element element in elements1)
                        {
                            if (eleType_0 == EleType.Ele_StructuralFloor && this.method_0(element))
                            {
                                elements.Add(element);
                            }
                            else
                            {
                                if (eleType_0 != EleType.Ele_NoStructuralFloor || !this.method_1(element))
                                {
                                    continue;
                                }
                                elements.Add(element);
                            }
                        }
                    }
                }
                else
                {
                    foreach (Element element1 in elements1)
                    {
                        if (eleType_0 == EleType.Ele_StructuralWall && this.method_2(element1))
                        {
                            elements.Add(element1);
                        }
                        else
                        {
                            if (eleType_0 != EleType.Ele_NoStructuralWall || !this.method_3(element1))
                            {
                                continue;
                            }
                            elements.Add(element1);
                        }
                    }
                }
            }
            filteredElementCollector.Dispose();
            return elements;
        }
        /// <summary>
        /// Finds eleType_1 elements near element_0, never element_0 itself. Its box grows by 1 mm
        /// on every side so members that only touch still qualify. For example, a box from (0,0,0)
        /// to (300,300,3000) mm is searched from (-1,-1,-1) to (301,301,3001) mm. For beam-to-beam
        /// the neighbour must also pass method_7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Element> method_8(Element element_0, EleType eleType_0, EleType eleType_1)
        {
            List<Element> elements = new List<Element>();
            BoundingBoxXYZ boundingBoxXYZ = element_0.get_BoundingBox(this.document_0.ActiveView);
            XYZ xYZ = new XYZ(this.double_0, this.double_0, this.double_0);
            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(new Outline((boundingBoxXYZ.Min) - xYZ, (boundingBoxXYZ.Max) + xYZ));
            // When the caller passed elements, the search stays within that list and the level or
            // view scope is not used.
            if (this.list_0 != null && this.list_0.Count > 0)
            {
                foreach (Element list0 in this.list_0)
                {
                    if ((list0.Id).Equals((element_0.Id)))
                    {
                        continue;
                    }
                    if (eleType_0 != EleType.Ele_Beam || eleType_1 != EleType.Ele_Beam || this.method_7(element_0, list0))
                    {
                        if (!this.method_4(list0, eleType_1) || !boundingBoxIntersectsFilter.PassesFilter(list0))
                        {
                            continue;
                        }
                        elements.Add(list0);
                    }
                }
                return elements;
            }
            FilteredElementCollector filteredElementCollector = null;
            if (this.bool_0)
            {
                filteredElementCollector = new FilteredElementCollector(this.document_0);
                filteredElementCollector.WherePasses(this.boundingBoxIntersectsFilter_0);
            }
            else
            {
                filteredElementCollector = new FilteredElementCollector(this.document_0, this.view3D_0.Id);
            }
            filteredElementCollector.WherePasses(boundingBoxIntersectsFilter);
            List<ElementId> elementIds = new List<ElementId>()
            {
                (element_0.Id)
            };
            filteredElementCollector.Excluding(elementIds);
            this.method_5(ref filteredElementCollector, eleType_1);
            IList<Element> elements1 = filteredElementCollector.ToElements();
            if (elements1 != null && elements1.Count != 0)
            {
                foreach (Element element in elements1)
                {
                    if (eleType_0 != EleType.Ele_Beam || eleType_1 != EleType.Ele_Beam || this.method_7(element_0, element))
                    {
                        if (!this.method_4(element, eleType_1))
                        {
                            continue;
                        }
                        // OfClass(Wall) and OfClass(Floor) in method_5 cannot tell structural from
                        // non-structural, so these checks narrow the result.
                        if ((eleType_1 != EleType.Ele_StructuralWall ? false : !this.method_2(element)))
                        {
                            continue;
                        }
                        if ((eleType_1 != EleType.Ele_NoStructuralWall ? false : !this.method_3(element)))
                        {
                            continue;
                        }
                        if ((eleType_1 != EleType.Ele_StructuralFloor ? false : !this.method_0(element)))
                        {
                            continue;
                        }
                        if ((eleType_1 != EleType.Ele_NoStructuralFloor ? false : !this.method_1(element)))
                        {
                            continue;
                        }
                        elements.Add(element);
                    }
                }
                filteredElementCollector.Dispose();
            }
            return elements;
        }
        /// <summary>
        /// Joins each element of list_1 to the nearby eleType_1 elements and leaves list_1's
        /// element as the cutting one. For example, a pass with (Floor, NoStructuralWall) makes
        /// each floor cut the walls it touches. All changes run in one silent transaction. A
        /// failure on one pair is swallowed, so the loop goes on with the next pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void method_9(List<Element> list_1, EleType eleType_0, EleType eleType_1, bool bool_1 = false)
        {
            HMTransaction.ProcessSilently(this.document_0, "结构构件搭接", () =>
            {
                for (int i = 0; i < list_1.Count; i++)
                {
                    Element item = list_1[i];
                    ElementIntersectsElementFilter elementIntersectsElementFilter = new ElementIntersectsElementFilter(item);
                    List<Element> elements = this.method_8(item, eleType_0, eleType_1);
                    if (elements != null && elements.Count != 0)
                    {
                        // Iterates backwards over the neighbours. Later switches can override
                        // earlier ones when item shares geometry with several of them.
                        for (int j = elements.Count - 1; j >= 0; j--)
                        {
                            Element element = elements[j];
                            if (!JoinGeometryUtils.AreElementsJoined(this.document_0, element, item))
                            {
                                // Unless bool_1 is set, a bounding-box overlap is not enough and
                                // the solids must really intersect. This stops joins between
                                // members that only sit in each other's boxes.
                                if (!bool_1 && !elementIntersectsElementFilter.PassesFilter(element))
                                {
                                    continue;
                                }
                                try
                                {
                                    JoinGeometryUtils.JoinGeometry(this.document_0, item, element);
                                    // Regenerate so the new join is visible to
                                    // IsCuttingElementInJoin just below.
                                    this.document_0.Regenerate();
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            // This check runs even when the pair was already joined, so joins made
                            // earlier by hand or by an earlier pass also get their order
                            // corrected.
                            if (JoinGeometryUtils.IsCuttingElementInJoin(this.document_0, element, item))
                            {
                                try
                                {
                                    JoinGeometryUtils.SwitchJoinOrder(this.document_0, element, item);
                                }
                                catch (System.Exception)
                                {
                                    // If SwitchJoinOrder throws, every join on item is removed and
                                    // only this pair is joined again before the switch is retried.
                                    // Item's other joins stay undone unless a later neighbour or
                                    // pass joins them again.
                                    try
                                    {
                                        foreach (ElementId joinedElement in JoinGeometryUtils.GetJoinedElements(this.document_0, item))
                                        {
                                            JoinGeometryUtils.UnjoinGeometry(this.document_0, this.document_0.GetElement(joinedElement), item);
                                        }
                                        this.document_0.Regenerate();
                                        JoinGeometryUtils.JoinGeometry(this.document_0, item, element);
                                        this.document_0.Regenerate();
                                        if (JoinGeometryUtils.IsCuttingElementInJoin(this.document_0, element, item))
                                        {
                                            JoinGeometryUtils.SwitchJoinOrder(this.document_0, element, item);
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Structural floor: the Floor's structural flag reads 1. A missing parameter or a
        /// non-Floor gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool method_0(Element element_0)
        {
            if (element_0 is Floor)
            {
                Parameter parameter = element_0.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL);
                if (parameter == null)
                {
                    return false;
                }
                try
                {
                    if (parameter.AsInteger() == 1)
                    {
                        return true;
                    }
                }
                catch (System.Exception)
                {
                }
            }
            return false;
        }
        /// <summary>
        /// Non-structural floor: the flag reads 0. A floor without the parameter is neither
        /// structural nor non-structural.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool method_1(Element element_0)
        {
            if (element_0 is Floor)
            {
                Parameter parameter = element_0.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL);
                if (parameter == null)
                {
                    return false;
                }
                try
                {
                    if (parameter.AsInteger() == 0)
                    {
                        return true;
                    }
                }
                catch (System.Exception)
                {
                }
            }
            return false;
        }
        /// <summary>
        /// Compares the displayed value string, so the result depends on how Revit formats this
        /// yes/no parameter in the current UI language.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool method_2(Element element_0)
        {
            if (!(element_0 is Wall))
            {
                return false;
            }
            Parameter parameter1 = element_0.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
            if (parameter1 == null)
            {
                return false;
            }
            return parameter1.AsValueString().Equals("是");
        }
        /// <summary>
        /// A null display string gives false, so such walls fall into neither wall kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool method_3(Element element_0)
        {
            if (!(element_0 is Wall))
            {
                return false;
            }
            Parameter parameter1 = element_0.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
            if (parameter1 == null)
            {
                return false;
            }
            string str = parameter1.AsValueString();
            if (str == null)
            {
                return false;
            }
            return !str.Equals("是");
        }
        /// <summary>
        /// Exact type test used on candidate lists. method_5 is the coarse collector version of the
        /// same rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool method_4(Element element_0, EleType eleType_0)
        {
            switch (eleType_0)
            {
                case EleType.Ele_Wall:
                    {
                        return element_0 is Wall;
                    }
                // Compared through the category id because foundations have no dedicated class
                // here.
                case EleType.Ele_StructuralFoundation:
                    {
                        return element_0.Category.Id.IntegerValue.Equals((int)BuiltInCategory.OST_StructuralFoundation);
                    }
                case EleType.Ele_Beam:
                    {
                        return this.logicalAndFilter_0.PassesFilter(element_0);
                    }
                case EleType.Ele_Floor:
                    {
                        return element_0 is Floor;
                    }
                case EleType.Ele_StructuralFloor:
                    {
                        return this.method_0(element_0);
                    }
                case EleType.Ele_NoStructuralFloor:
                    {
                        return this.method_1(element_0);
                    }
                case EleType.Ele_Column:
                    {
                        return this.logicalOrFilter_0.PassesFilter(element_0);
                    }
                case EleType.Ele_StructuralWall:
                    {
                        return this.method_2(element_0);
                    }
                case EleType.Ele_NoStructuralWall:
                    {
                        return this.method_3(element_0);
                    }
                case EleType.Ele_StructuralColumn:
                    {
                        return this.logicalAndFilter_1.PassesFilter(element_0);
                    }
                case EleType.Ele_NoStructuralColumn:
                    {
                        return this.logicalAndFilter_2.PassesFilter(element_0);
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Narrows a collector to the class or category of the EleType. An unlisted type leaves the
        /// collector unfiltered. The ref is not reassigned, since the collector methods change the
        /// same instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void method_5(ref FilteredElementCollector filteredElementCollector_0, EleType eleType_0)
        {
            switch (eleType_0)
            {
                case EleType.Ele_Wall:
                case EleType.Ele_StructuralWall:
                case EleType.Ele_NoStructuralWall:
                    {
                        filteredElementCollector_0.OfClass(typeof(Wall));
                        return;
                    }
                case EleType.Ele_StructuralFoundation:
                    {
                        filteredElementCollector_0.OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_StructuralFoundation);
                        return;
                    }
                case EleType.Ele_Beam:
                    {
                        filteredElementCollector_0.WherePasses(this.logicalAndFilter_0);
                        return;
                    }
                case EleType.Ele_Floor:
                case EleType.Ele_StructuralFloor:
                case EleType.Ele_NoStructuralFloor:
                    {
                        filteredElementCollector_0.OfClass(typeof(Floor));
                        return;
                    }
                case EleType.Ele_Column:
                    {
                        filteredElementCollector_0.WherePasses(this.logicalOrFilter_0);
                        return;
                    }
                case EleType.Ele_StructuralColumn:
                    {
                        filteredElementCollector_0.WherePasses(this.logicalAndFilter_1);
                        return;
                    }
                case EleType.Ele_NoStructuralColumn:
                    {
                        filteredElementCollector_0.WherePasses(this.logicalAndFilter_2);
                        return;
                    }
            }
        }
        /// <summary>
        /// Decides whether beam element_0 should cut beam element_1. It reads the first of "b", "h"
        /// that each type has; the two types may resolve to different names. Returns true when
        /// element_0's value is larger, e.g. 300 mm against 250 mm. When the values are equal
        /// within 0.001 mm, "bf"/"hf" breaks the tie: 600 against 500 gives true, 500 against 600
        /// gives false, and equal gives true. A smaller first value gives false. A missing value on
        /// either type also gives false, so beams of families without these parameters never join
        /// each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool method_7(Element element_0, Element element_1)
        {
            double num = MathTool.mmToRevit(0.001);
            FamilyInstance familyInstance = element_0 as FamilyInstance;
            FamilySymbol symbol = null;
            FamilyInstance familyInstance1 = element_1 as FamilyInstance;
            FamilySymbol familySymbol = null;
            if (familyInstance == null || (symbol = familyInstance.Symbol) == null || familyInstance1 == null || (familySymbol = familyInstance1.Symbol) == null)
            {
                return false;
            }
            string[] str = new string[] { "b", "h" };
            object elementParamterValue = null;
            object obj = null;
            string[] strArrays = str;
            for (int i = 0; i < strArrays.Length; i++)
            {
                string str1 = strArrays[i];
                elementParamterValue = elementParamterValue ?? RevitParameterOperator.GetElementParamterValue(symbol, str1);
                obj = obj ?? RevitParameterOperator.GetElementParamterValue(familySymbol, str1);
            }
            if (elementParamterValue == null || obj == null)
            {
                return false;
            }
            // The casts assume GetElementParamterValue returns a boxed double for these
            // parameters.
            double num1 = (double)elementParamterValue;
            double num2 = (double)obj;
            if (num1 <= num2)
            {
                string[] strArrays1 = new string[] { "bf", "hf" };
                elementParamterValue = null;
                obj = null;
                string[] strArrays2 = strArrays1;
                for (int j = 0; j < strArrays2.Length; j++)
                {
                    string str2 = strArrays2[j];
                    elementParamterValue = elementParamterValue ?? RevitParameterOperator.GetElementParamterValue(symbol, str2);
                    obj = obj ?? RevitParameterOperator.GetElementParamterValue(familySymbol, str2);
                }
                if (elementParamterValue == null || obj == null)
                {
                    return false;
                }
                double num3 = (double)elementParamterValue;
                double num4 = (double)obj;
                // The tolerance is 0.001 mm converted to internal units, so "equal" here means
                // practically identical.
                if (Math.Abs(num1 - num2) >= num || num3 <= num4 && Math.Abs(num3 - num4) >= num)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

/*
 * Joins the geometry of structural and architectural members in a Revit document so that each
 * chosen kind of element cuts the members it touches. The constructor builds the category filters
 * and fixes the search scope: a given candidate list, a box spanning the active level range, or a
 * dedicated 3D view that it looks up or tries to create. RunJoinPasses walks fixed source and
 * neighbour pairs. For each pair it gets the sources from CollectElements and hands them to
 * JoinToNeighbours, which asks FindNeighbours for nearby elements, joins them and switches the
 * order so the source cuts. IsOfType and ApplyTypeFilter apply the same type rules, to single
 * elements and to collectors, and the wall and floor parameter checks narrow what the collector's
 * class filter lets through.
 */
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
    /// <summary>
    /// Holds one document, one search scope and one set of filters, all set by the constructor and
    /// read by the collection, search and join methods.
    /// </summary>
    class BusiElementFilter
    {
        public int int_0;

        public int int_1;

        /// <summary>
        /// When true and candidates is empty, searches cover the whole document narrowed by
        /// levelRangeFilter instead of the elements of view3D.
        /// </summary>
        private bool limitToLevelRange;

        /// <summary>
        /// Box filter from the active level's extent up to the upper level. It is built only when
        /// limitToLevelRange is true, and it stays unset if building it throws.
        /// </summary>
        private BoundingBoxIntersectsFilter levelRangeFilter;

        private Document document;

        private double boxPadding;

        /// <summary>
        /// Set only in level-range mode. upperLevel may be null or the same level as activeLevel,
        /// and the outline's top rule handles both cases.
        /// </summary>
        private Level activeLevel;

        private Level upperLevel;

        /// <summary>
        /// The constructor stores the caller's list reference, not a copy, so changes the caller
        /// makes later show up in CollectElements and FindNeighbours.
        /// </summary>
        private List<Element> candidates;

        /// <summary>
        /// Structural framing that is a family instance. It serves both as a collector filter and
        /// as a per-element test through PassesFilter.
        /// </summary>
        private LogicalAndFilter beamFilter;

        /// <summary>
        /// Structural columns that are family instances. This is the source kind for the
        /// column-to-beam and column-to-floor passes.
        /// </summary>
        private LogicalAndFilter structuralColumnFilter;

        /// <summary>
        /// Architectural columns, the OST_Columns category, that are family instances.
        /// </summary>
        private LogicalAndFilter nonStructuralColumnFilter;

        private LogicalOrFilter columnFilter;

        /// <summary>
        /// Named 3D view whose elements form the search scope when there are no candidates and the
        /// level range is off.
        /// </summary>
        private View3D view3D;

        /// <summary>
        /// candidates fixes the candidate set when it is non-empty. limitToLevelRange limits document searches to
        /// the active level range instead of the 3D view.
        /// </summary>
        public BusiElementFilter(UIApplication uiApplication, List<Element> candidates, bool limitToLevelRange)
        {
            Outline outline;
            // 1 mm in internal units, used to pad bounding boxes in FindNeighbours.
            this.boxPadding = MathTool.mmToRevit(1);
            // The three category filters share this one class filter, so beams and both kinds of
            // column must be family instances to match.
            ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(FamilyInstance));
            this.beamFilter = new LogicalAndFilter(new ElementFilter[] { new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming), elementClassFilter });
            this.structuralColumnFilter = new LogicalAndFilter(new ElementFilter[] { new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns), elementClassFilter });
            this.nonStructuralColumnFilter = new LogicalAndFilter(new ElementFilter[] { new ElementCategoryFilter(BuiltInCategory.OST_Columns), elementClassFilter });
            // Ele_Column matches either kind of column, through this OR of the two AND filters.
            this.columnFilter = new LogicalOrFilter(this.structuralColumnFilter, this.nonStructuralColumnFilter);
            this.limitToLevelRange = limitToLevelRange;
            this.document = uiApplication.ActiveUIDocument.Document;
            this.candidates = candidates;
            // Looks up the view by name first. A transaction to create it opens only when the
            // lookup returns null.
            this.view3D = ShowElementsIn3DView.GetView3D(this.document, "NW_welnedex_ALL");
            if (this.view3D == null)
            {
                // If creation throws, the transaction is rolled back so the document is left
                // unchanged. It is disposed on both paths.
                Transaction transaction = new Transaction(this.document);
                try
                {
                    transaction.Start("创建视图_NW_welnedex_ALL");
                    this.view3D = ShowElementsIn3DView.CreateView3D(uiApplication.ActiveUIDocument, "NW_welnedex_ALL");
                    transaction.Commit();
                }
                catch (System.Exception)
                {
                    transaction.RollBack();
                }
                transaction.Dispose();
            }
            if (limitToLevelRange)
            {
                // The 100 mm value passed to GetUpLevel is converted to internal units before the
                // call.
                this.activeLevel = DataConverter.Instance().GetLevelOfActiveView(this.document);
                this.upperLevel = LevelTool.GetUpLevel(this.document, this.activeLevel, MathTool.mmToRevit(100));
                // A failure while reading the level box or the elevations is caught here, so
                // construction still finishes, with levelRangeFilter unset.
                try
                {
                    BoundingBoxXYZ boundingBoxXYZ = this.activeLevel.get_BoundingBox(this.document.ActiveView);
                    // The box spans the active level's XY extent. Its top is the upper level's
                    // elevation, or 3000 mm above the active level when there is no distinct upper level.
                    outline = new Outline(boundingBoxXYZ.Min, new XYZ((boundingBoxXYZ.Max).X, (boundingBoxXYZ.Max).Y, (this.upperLevel == null || (this.upperLevel).Id == (this.activeLevel).Id ? this.activeLevel.Elevation + MathTool.mmToRevit(3000) : this.upperLevel.Elevation)));
                    // For example, an active level at 0 mm and the next level at 3600 mm give a
                    // box top of 3600 mm. With no distinct upper level the top is 3000 mm. The box
                    // bottom is always the level box's own Min.
                    this.levelRangeFilter = new BoundingBoxIntersectsFilter(outline);
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Runs up to nine join passes in a fixed order, each turned on by its flag; the defaults
        /// run them all. Each pass collects its sources again, so a join made by an earlier pass is
        /// seen as already joined later. Where two passes touch the same pair of elements, the
        /// later pass decides which one cuts, because JoinToNeighbours always switches the order
        /// toward its source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunJoinPasses(bool columnToWall = true, bool structuralColumnToBeam = true, bool floorAndBeamToNonStructuralWall = true, bool floorAndBeamToNonStructuralColumn = true, bool structuralWallAndBeamToFloor = true, bool structuralColumnToFloor = true, bool structuralWallToBeam = true, bool structuralWallToNonStructuralWall = true, bool beamToBeam = true)
        {
            // An exception that escapes a pass ends the run here, and the passes after it do not
            // execute.
            try
            {
                if (columnToWall)
                {
                    // Ele_Column covers structural and architectural columns, and Ele_Wall covers
                    // every wall, structural or not.
                    List<Element> list = this.CollectElements(EleType.Ele_Column);
                    this.JoinToNeighbours(list, EleType.Ele_Column, EleType.Ele_Wall, false);
                    list.Clear();
                }
                if (structuralColumnToBeam)
                {
                    List<Element> list1 = this.CollectElements(EleType.Ele_StructuralColumn);
                    this.JoinToNeighbours(list1, EleType.Ele_StructuralColumn, EleType.Ele_Beam, false);
                    list1.Clear();
                }
                // Ele_Floor and Ele_Beam take all floors and structural-framing beams with no
                // structural flag check, so every floor and beam cuts the non-structural walls it
                // meets.
                if (floorAndBeamToNonStructuralWall)
                {
                    List<Element> list2 = this.CollectElements(EleType.Ele_Floor);
                    this.JoinToNeighbours(list2, EleType.Ele_Floor, EleType.Ele_NoStructuralWall, false);
                    list2.Clear();
                    List<Element> list3 = this.CollectElements(EleType.Ele_Beam);
                    this.JoinToNeighbours(list3, EleType.Ele_Beam, EleType.Ele_NoStructuralWall, false);
                    list3.Clear();
                }
                if (floorAndBeamToNonStructuralColumn)
                {
                    List<Element> list4 = this.CollectElements(EleType.Ele_Floor);
                    this.JoinToNeighbours(list4, EleType.Ele_Floor, EleType.Ele_NoStructuralColumn, false);
                    list4.Clear();
                    List<Element> list5 = this.CollectElements(EleType.Ele_Beam);
                    this.JoinToNeighbours(list5, EleType.Ele_Beam, EleType.Ele_NoStructuralColumn, false);
                    list5.Clear();
                }
                // Only structural walls act as sources here, while the floor neighbours are all
                // floors, so structural walls and beams end up cutting floors.
                if (structuralWallAndBeamToFloor)
                {
                    List<Element> list6 = this.CollectElements(EleType.Ele_StructuralWall);
                    this.JoinToNeighbours(list6, EleType.Ele_StructuralWall, EleType.Ele_Floor, false);
                    list6.Clear();
                    List<Element> list7 = this.CollectElements(EleType.Ele_Beam);
                    this.JoinToNeighbours(list7, EleType.Ele_Beam, EleType.Ele_Floor, false);
                    list7.Clear();
                }
                if (structuralColumnToFloor)
                {
                    List<Element> list8 = this.CollectElements(EleType.Ele_StructuralColumn);
                    this.JoinToNeighbours(list8, EleType.Ele_StructuralColumn, EleType.Ele_Floor, false);
                    list8.Clear();
                }
                if (structuralWallToBeam)
                {
                    List<Element> list9 = this.CollectElements(EleType.Ele_StructuralWall);
                    this.JoinToNeighbours(list9, EleType.Ele_StructuralWall, EleType.Ele_Beam, false);
                    list9.Clear();
                }
                if (structuralWallToNonStructuralWall)
                {
                    List<Element> list10 = this.CollectElements(EleType.Ele_StructuralWall);
                    this.JoinToNeighbours(list10, EleType.Ele_StructuralWall, EleType.Ele_NoStructuralWall, false);
                    list10.Clear();
                }
                // Beam-to-beam joins depend on BeamCutsOtherBeam, so only the larger beam of a pair cuts.
                if (beamToBeam)
                {
                    List<Element> list11 = this.CollectElements(EleType.Ele_Beam);
                    // Each beam takes its turn as source, so both directions of a pair are tried.
                    // When both sizes tie, both directions pass BeamCutsOtherBeam and the pair
                    // processed later ends as the cutter.
                    this.JoinToNeighbours(list11, EleType.Ele_Beam, EleType.Ele_Beam, false);
                    list11.Clear();
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Collects all elements of one EleType. A non-empty candidates list overrides document collection.
        /// Otherwise limitToLevelRange picks the level-range box filter, and when it is false the dedicated 3D
        /// view is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Element> CollectElements(EleType eleType)
        {
            List<Element> elements = new List<Element>();
            // When candidates are given, only IsOfType is applied, with no geometric scope.
            if (this.candidates.Count > 0)
            {
                foreach (Element candidate in this.candidates)
                {
                    if (!this.IsOfType(candidate, eleType))
                    {
                        continue;
                    }
                    elements.Add(candidate);
                }
                return elements;
            }
            // Level mode scans the whole document through the level box. Otherwise only the
            // elements of view3D are collected.
            FilteredElementCollector filteredElementCollector = null;
            if (this.limitToLevelRange)
            {
                filteredElementCollector = new FilteredElementCollector(this.document);
                filteredElementCollector.WherePasses(this.levelRangeFilter);
            }
            else
            {
                filteredElementCollector = new FilteredElementCollector(this.document, this.view3D.Id);
            }
            // The collector starts on the unfiltered scope, so this call is where elements are
            // narrowed by class or category.
            this.ApplyTypeFilter(ref filteredElementCollector, eleType);
            IList<Element> elements1 = filteredElementCollector.ToElements();
            if (elements1 != null)
            {
                // Walls and floors of the structural or non-structural kind need a parameter check
                // after the class filter. The other kinds are already exact after ApplyTypeFilter.
                if (eleType != EleType.Ele_StructuralWall && eleType != EleType.Ele_NoStructuralWall)
                {
                    if (eleType != EleType.Ele_NoStructuralFloor && eleType != EleType.Ele_StructuralFloor)
                    {
                        // Ele_Wall and Ele_Floor land in this branch too, so they keep every wall
                        // or floor whatever its structural flag says.
                        elements.AddRange(elements1);
                    }
                    else
                    {
                        foreach (Element element in elements1)
                        {
                            // A floor whose flag parameter is missing or unreadable matches
                            // neither floor kind and is dropped.
                            if (eleType == EleType.Ele_StructuralFloor && this.IsStructuralFloor(element))
                            {
                                elements.Add(element);
                            }
                            else
                            {
                                if (eleType != EleType.Ele_NoStructuralFloor || !this.IsNonStructuralFloor(element))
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
                        // A wall with no WALL_STRUCTURAL_SIGNIFICANT parameter matches neither
                        // wall kind and is dropped.
                        if (eleType == EleType.Ele_StructuralWall && this.IsStructuralWall(element1))
                        {
                            elements.Add(element1);
                        }
                        else
                        {
                            if (eleType != EleType.Ele_NoStructuralWall || !this.IsNonStructuralWall(element1))
                            {
                                continue;
                            }
                            elements.Add(element1);
                        }
                    }
                }
            }
            // Disposing is safe at this point, since the results have already been copied into
            // elements.
            filteredElementCollector.Dispose();
            return elements;
        }
        /// <summary>
        /// Finds neighbourType elements near source, never source itself. Its box grows by 1 mm
        /// on every side so members that only touch still qualify. For example, a box from (0,0,0)
        /// to (300,300,3000) mm is searched from (-1,-1,-1) to (301,301,3001) mm. For beam-to-beam
        /// the neighbour must also pass BeamCutsOtherBeam.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Element> FindNeighbours(Element source, EleType sourceType, EleType neighbourType)
        {
            List<Element> elements = new List<Element>();
            // The box is read in the active view, so the padded outline follows the source's
            // extent as that view reports it.
            BoundingBoxXYZ boundingBoxXYZ = source.get_BoundingBox(this.document.ActiveView);
            XYZ xYZ = new XYZ(this.boxPadding, this.boxPadding, this.boxPadding);
            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(new Outline((boundingBoxXYZ.Min) - xYZ, (boundingBoxXYZ.Max) + xYZ));
            // Candidate mode tests each candidate against the padded box in memory, with
            // PassesFilter, instead of going through a collector. Neighbours never come from
            // outside the candidate list.
            if (this.candidates != null && this.candidates.Count > 0)
            {
                foreach (Element candidate in this.candidates)
                {
                    if ((candidate.Id).Equals((source.Id)))
                    {
                        continue;
                    }
                    // The beam size test runs only when source and neighbour are both beams. Every
                    // other pairing goes straight to the type and box checks.
                    if (sourceType != EleType.Ele_Beam || neighbourType != EleType.Ele_Beam || this.BeamCutsOtherBeam(source, candidate))
                    {
                        if (!this.IsOfType(candidate, neighbourType) || !boundingBoxIntersectsFilter.PassesFilter(candidate))
                        {
                            continue;
                        }
                        elements.Add(candidate);
                    }
                }
                return elements;
            }
            FilteredElementCollector filteredElementCollector = null;
            if (this.limitToLevelRange)
            {
                filteredElementCollector = new FilteredElementCollector(this.document);
                filteredElementCollector.WherePasses(this.levelRangeFilter);
            }
            else
            {
                filteredElementCollector = new FilteredElementCollector(this.document, this.view3D.Id);
            }
            // On top of the scope, the collector keeps only elements whose boxes meet the padded
            // outline around the source.
            filteredElementCollector.WherePasses(boundingBoxIntersectsFilter);
            List<ElementId> elementIds = new List<ElementId>()
            {
                (source.Id)
            };
            // Excluding drops the source by its id before any type filtering, so the source is
            // never returned.
            filteredElementCollector.Excluding(elementIds);
            this.ApplyTypeFilter(ref filteredElementCollector, neighbourType);
            IList<Element> elements1 = filteredElementCollector.ToElements();
            if (elements1 != null && elements1.Count != 0)
            {
                foreach (Element element in elements1)
                {
                    // Within a beam-to-beam pass this is the same size rule as in candidate mode,
                    // applied to the elements the collector returns.
                    if (sourceType != EleType.Ele_Beam || neighbourType != EleType.Ele_Beam || this.BeamCutsOtherBeam(source, element))
                    {
                        if (!this.IsOfType(element, neighbourType))
                        {
                            continue;
                        }
                        // OfClass(Wall) and OfClass(Floor) in ApplyTypeFilter cannot tell structural from
                        // non-structural, so these checks narrow the result.
                        if ((neighbourType != EleType.Ele_StructuralWall ? false : !this.IsStructuralWall(element)))
                        {
                            continue;
                        }
                        if ((neighbourType != EleType.Ele_NoStructuralWall ? false : !this.IsNonStructuralWall(element)))
                        {
                            continue;
                        }
                        if ((neighbourType != EleType.Ele_StructuralFloor ? false : !this.IsStructuralFloor(element)))
                        {
                            continue;
                        }
                        if ((neighbourType != EleType.Ele_NoStructuralFloor ? false : !this.IsNonStructuralFloor(element)))
                        {
                            continue;
                        }
                        elements.Add(element);
                    }
                }
                // The collector is disposed here only when it returned elements.
                filteredElementCollector.Dispose();
            }
            return elements;
        }
        /// <summary>
        /// Joins each element of sources to the nearby neighbourType elements and leaves the source
        /// element as the cutting one. For example, a pass with (Floor, NoStructuralWall) makes
        /// each floor cut the walls it touches. All changes run in one silent transaction. A
        /// failure on one pair is swallowed, so the loop goes on with the next pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void JoinToNeighbours(List<Element> sources, EleType sourceType, EleType neighbourType, bool joinOnBoxOverlap = false)
        {
            // The whole loop runs as one call given to ProcessSilently, under the transaction name
            // shown.
            HMTransaction.ProcessSilently(this.document, "结构构件搭接", () =>
            {
                for (int i = 0; i < sources.Count; i++)
                {
                    Element item = sources[i];
                    // The intersection filter is built once for each source and reused for all of
                    // that source's neighbours.
                    ElementIntersectsElementFilter elementIntersectsElementFilter = new ElementIntersectsElementFilter(item);
                    List<Element> elements = this.FindNeighbours(item, sourceType, neighbourType);
                    if (elements != null && elements.Count != 0)
                    {
                        // Neighbours are walked from last to first. The list is not changed inside
                        // the loop, so the direction only sets which neighbour is joined first.
                        for (int j = elements.Count - 1; j >= 0; j--)
                        {
                            Element element = elements[j];
                            // A pair that is already joined skips the join step but still goes
                            // through the order check below.
                            if (!JoinGeometryUtils.AreElementsJoined(this.document, element, item))
                            {
                                // Unless joinOnBoxOverlap is set, a bounding-box overlap is not enough and
                                // the solids must really intersect. This stops joins between
                                // members that only sit in each other's boxes.
                                if (!joinOnBoxOverlap && !elementIntersectsElementFilter.PassesFilter(element))
                                {
                                    continue;
                                }
                                try
                                {
                                    // Regenerating after each join lets the following order check
                                    // and the later intersection tests see the updated geometry.
                                    JoinGeometryUtils.JoinGeometry(this.document, item, element);
                                    this.document.Regenerate();
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            // IsCuttingElementInJoin(element, item) is true when the neighbour
                            // cuts the source, and switching then makes the source the cutter. For
                            // example, if wall W cuts floor F, the switch leaves F cutting W.
                            if (JoinGeometryUtils.IsCuttingElementInJoin(this.document, element, item))
                            {
                                try
                                {
                                    JoinGeometryUtils.SwitchJoinOrder(this.document, element, item);
                                }
                                catch (System.Exception)
                                {
                                    // Fallback when the switch throws. The source is unjoined from
                                    // every element it is joined to, rejoined only to this
                                    // neighbour, and the switch is tried again. This drops the
                                    // source's other joins, including joins made earlier in this
                                    // pass or in earlier passes.
                                    try
                                    {
                                        foreach (ElementId joinedElement in JoinGeometryUtils.GetJoinedElements(this.document, item))
                                        {
                                            JoinGeometryUtils.UnjoinGeometry(this.document, this.document.GetElement(joinedElement), item);
                                        }
                                        this.document.Regenerate();
                                        JoinGeometryUtils.JoinGeometry(this.document, item, element);
                                        this.document.Regenerate();
                                        // The order of the fresh join is checked again and
                                        // switched once more if the neighbour still cuts.
                                        if (JoinGeometryUtils.IsCuttingElementInJoin(this.document, element, item))
                                        {
                                            JoinGeometryUtils.SwitchJoinOrder(this.document, element, item);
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
        /// True only for a Floor whose FLOOR_PARAM_IS_STRUCTURAL reads 1. A non-floor, a missing
        /// parameter, any other value or a read error gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsStructuralFloor(Element element)
        {
            if (element is Floor)
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL);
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
        /// Same as IsStructuralFloor but for the value 0, so a floor with a missing or unreadable
        /// flag is neither structural nor non-structural.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNonStructuralFloor(Element element)
        {
            if (element is Floor)
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL);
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
        /// Reads the display text of WALL_STRUCTURAL_SIGNIFICANT, not its integer value, so the
        /// wall counts as structural only when that text equals the fixed literal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsStructuralWall(Element element)
        {
            if (!(element is Wall))
            {
                return false;
            }
            Parameter parameter1 = element.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
            if (parameter1 == null)
            {
                return false;
            }
            return parameter1.AsValueString().Equals("是");
        }
        /// <summary>
        /// True for any wall whose display text exists and differs from the literal. A missing
        /// parameter or null text gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNonStructuralWall(Element element)
        {
            if (!(element is Wall))
            {
                return false;
            }
            Parameter parameter1 = element.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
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
        /// Exact type test used on candidate lists. ApplyTypeFilter is the coarse collector version of the
        /// same rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsOfType(Element element, EleType eleType)
        {
            // Candidate lists never pass through ApplyTypeFilter, so this switch alone decides the
            // type in candidate mode, the structural flags included.
            switch (eleType)
            {
                case EleType.Ele_Wall:
                    {
                        return element is Wall;
                    }
                // Foundations are matched by category only here, while ApplyTypeFilter also
                // requires a FamilyInstance.
                case EleType.Ele_StructuralFoundation:
                    {
                        return element.Category.Id.IntegerValue.Equals((int)BuiltInCategory.OST_StructuralFoundation);
                    }
                case EleType.Ele_Beam:
                    {
                        return this.beamFilter.PassesFilter(element);
                    }
                // Ele_Floor, like Ele_Wall, accepts every floor whatever its structural flag.
                case EleType.Ele_Floor:
                    {
                        return element is Floor;
                    }
                case EleType.Ele_StructuralFloor:
                    {
                        return this.IsStructuralFloor(element);
                    }
                case EleType.Ele_NoStructuralFloor:
                    {
                        return this.IsNonStructuralFloor(element);
                    }
                case EleType.Ele_Column:
                    {
                        return this.columnFilter.PassesFilter(element);
                    }
                case EleType.Ele_StructuralWall:
                    {
                        return this.IsStructuralWall(element);
                    }
                case EleType.Ele_NoStructuralWall:
                    {
                        return this.IsNonStructuralWall(element);
                    }
                case EleType.Ele_StructuralColumn:
                    {
                        return this.structuralColumnFilter.PassesFilter(element);
                    }
                case EleType.Ele_NoStructuralColumn:
                    {
                        return this.nonStructuralColumnFilter.PassesFilter(element);
                    }
                // An EleType with no case here returns false, so a kind that is not listed never
                // matches a candidate.
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Adds the coarse collector filter for a kind. No branch reassigns the ref parameter,
        /// since the collector methods narrow the same collector object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyTypeFilter(ref FilteredElementCollector collector, EleType eleType)
        {
            // A kind with no case adds no filter and leaves the collector's scope as it was.
            switch (eleType)
            {
                case EleType.Ele_Wall:
                case EleType.Ele_StructuralWall:
                case EleType.Ele_NoStructuralWall:
                    {
                        collector.OfClass(typeof(Wall));
                        return;
                    }
                case EleType.Ele_StructuralFoundation:
                    {
                        collector.OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_StructuralFoundation);
                        return;
                    }
                case EleType.Ele_Beam:
                    {
                        collector.WherePasses(this.beamFilter);
                        return;
                    }
                case EleType.Ele_Floor:
                case EleType.Ele_StructuralFloor:
                case EleType.Ele_NoStructuralFloor:
                    {
                        collector.OfClass(typeof(Floor));
                        return;
                    }
                case EleType.Ele_Column:
                    {
                        collector.WherePasses(this.columnFilter);
                        return;
                    }
                case EleType.Ele_StructuralColumn:
                    {
                        collector.WherePasses(this.structuralColumnFilter);
                        return;
                    }
                case EleType.Ele_NoStructuralColumn:
                    {
                        collector.WherePasses(this.nonStructuralColumnFilter);
                        return;
                    }
            }
        }
        /// <summary>
        /// Decides whether beam should cut otherBeam. It reads the first of "b", "h"
        /// that each type has; the two types may resolve to different names. Returns true when
        /// beam's value is larger, e.g. 300 mm against 250 mm. When the values are equal
        /// within 0.001 mm, "bf"/"hf" breaks the tie: 600 against 500 gives true, 500 against 600
        /// gives false, and equal gives true. A smaller first value gives false. A missing value on
        /// either type also gives false, so beams of families without these parameters never join
        /// each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool BeamCutsOtherBeam(Element beam, Element otherBeam)
        {
            double num = MathTool.mmToRevit(0.001);
            FamilyInstance familyInstance = beam as FamilyInstance;
            FamilySymbol symbol = null;
            FamilyInstance familyInstance1 = otherBeam as FamilyInstance;
            FamilySymbol familySymbol = null;
            // Both beams must be family instances that have a type, or the answer is false before
            // any size is read.
            if (familyInstance == null || (symbol = familyInstance.Symbol) == null || familyInstance1 == null || (familySymbol = familyInstance1.Symbol) == null)
            {
                return false;
            }
            string[] str = new string[] { "b", "h" };
            object elementParamterValue = null;
            object obj = null;
            string[] strArrays = str;
            // The ?? keeps the first non-null value for each type, so "b" wins over "h" when a
            // type has both, and each type settles on its own name.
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
            // The casts expect boxed doubles, so a value of any other type makes them throw.
            double num1 = (double)elementParamterValue;
            double num2 = (double)obj;
            // When beam's first value is already larger, true is returned without reading "bf" or
            // "hf".
            if (num1 <= num2)
            {
                string[] strArrays1 = new string[] { "bf", "hf" };
                elementParamterValue = null;
                obj = null;
                string[] strArrays2 = strArrays1;
                for (int j = 0; j < strArrays2.Length; j++)
                {
                    string str2 = strArrays2[j];
                    // The second names are read even when the first values clearly differ, and a
                    // missing one then gives false, the same result the smaller first value gives.
                    elementParamterValue = elementParamterValue ?? RevitParameterOperator.GetElementParamterValue(symbol, str2);
                    obj = obj ?? RevitParameterOperator.GetElementParamterValue(familySymbol, str2);
                }
                if (elementParamterValue == null || obj == null)
                {
                    return false;
                }
                double num3 = (double)elementParamterValue;
                double num4 = (double)obj;
                // False when the first values differ by at least the tolerance, meaning beam is
                // smaller, or when beam's second value is smaller by at least the tolerance.
                // Example: b 250 against 300 gives false. With b 250 against 250, bf 499.9995
                // against 500 lies within tolerance and gives true.
                if (Math.Abs(num1 - num2) >= num || num3 <= num4 && Math.Abs(num3 - num4) >= num)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

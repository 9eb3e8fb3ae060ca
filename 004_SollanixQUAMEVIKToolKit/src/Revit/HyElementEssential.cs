/*
 * Static helpers that read common facts from Revit elements: every non-type element of a document,
 * the category name, numeric parameter values, the element type, the level, a family label,
 * visibility in a view, and several membership tests used to filter elements. Parameter lookups go
 * through GetParameterFromElementByParameterName and GetParameterFromElementBuiltInParameter,
 * which share the GetParameterByIterating switch to choose between a direct API lookup and a
 * linear scan of element.Parameters. GetParameter falls back from instance parameters to type
 * parameters through GetElementType. GetElementFamilyName combines the parameter helpers with type
 * and category checks to build a family label. Its fallbacks go from the element's class, to its
 * type, and then to its category.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// Helper class for Element.
    /// </summary>
    public static class HyElementEssential
    {
        /// <summary>
        /// Label returned by GetElementFamilyName for ducts classed as round, which includes ducts
        /// whose size or area could not be read.
        /// </summary>
        private const string DuctRoundFamilyName = "DUCT_ROUND_FAMILY_NAME";

        private const string DuctRectangularFamilyName = "DUCT_RECTANGULAR_FAMILY_NAME";

        private const string DuctOvalFamilyName = "DUCT_OVAL_FAMILY_NAME";

        /// <summary>
        /// Substrings searched for in upper-cased type names by CheckIsStructurePillar; any one
        /// match is enough.
        /// </summary>
        private static readonly string[] StructurePillarSymbolArr = { "框架柱", "柱子" };

        /// <summary>
        /// Substrings searched for in upper-cased type names by CheckIsWallGirder; any one match is
        /// enough.
        /// </summary>
        private static readonly string[] WallGirderSymbolArr = { "砖墙圈梁", "素混凝土构造柱" };

        /// <summary>
        /// Char for splitting symbol in RVT parameters value.
        /// </summary>
        public const char RvtParamSplitSymbol = ',';

        /// <summary>
        /// Switch shared by both parameter lookup helpers: false makes them call get_Parameter or
        /// LookupParameter directly, and true makes them scan element.Parameters and return the
        /// first match.
        /// </summary>
        private static bool _getParameterByIterating = false;
        private static bool GetParameterByIterating
        {
            get { return _getParameterByIterating; }
        }

        /// <summary>
        /// Gets the all elements from the specified document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>List&lt;Element&gt;.</returns>
        public static List<Element> GetAllElements(Document document)
        {
            // The list is created before the null check, so a null document yields an empty list
            // rather than null.
            List<Element> elements = new List<Element>();
            if (document != null)
            {
                // WhereElementIsNotElementType keeps instances only, so types such as FamilySymbol
                // or WallType are never part of the result.
                IList<Element> collectedElements = new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements();
                if (collectedElements != null && collectedElements.Count > 0)
                {
                    elements.AddRange(collectedElements);
                }
            }
            return elements;
        }

        /// <summary>
        /// Gets the name of the specified element's category.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>System.String.</returns>
        public static string GetCategoryName(Element element)
        {
            string categoryName = null;
            if (element != null)
            {
                Category category = element.Category;
                if (category != null)
                {
                    categoryName = category.Name;
                }
            }
            return categoryName;
        }

        /// <summary>
        /// Get double value from element parameter.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <returns>Double value.</returns>
        public static HyDoubleValue GetDoubleValueFromElementParameter(Parameter parameter)
        {
            // Stays at the default HyDoubleValue when the parameter or its definition is null, or
            // when the storage type is neither Double nor Integer, for example String or
            // ElementId.
            HyDoubleValue doubleValue = default;
            if (parameter != null && parameter.Definition != null)
            {
                if (parameter.StorageType == StorageType.Double)
                {
                    // UNDEFINED is kept when HyBuiltInUnitType.Parse throws, so a unit that cannot
                    // be mapped still yields a value with its raw number and display string.
                    HyDisplayUnitType doubleParam = HyDisplayUnitType.UNDEFINED;
                    try
                    {
                        doubleParam = HyBuiltInUnitType.Parse(parameter.DisplayUnitType);
                    }
                    catch
                    {
                    }
                    // AsDouble gives the stored number in Revit internal units, while
                    // AsValueString gives the text formatted for display; both are kept so callers
                    // can choose.
                    doubleValue = new HyDoubleValue(parameter.AsDouble(), parameter.AsValueString(), doubleParam);
                }
                else if (parameter.StorageType == StorageType.Integer)
                {
                    HyDisplayUnitType intParam = HyDisplayUnitType.UNDEFINED;
                    try
                    {
                        intParam = HyBuiltInUnitType.Parse(parameter.DisplayUnitType);
                    }
                    catch
                    {
                    }
                    // Integer parameters are widened to double, so a stored 3 becomes 3.0, and
                    // they are wrapped like double parameters with the same unit fallback.
                    doubleValue = new HyDoubleValue((double)parameter.AsInteger(), parameter.AsValueString(), intParam);
                }
            }
            return doubleValue;
        }

        /// <summary>
        /// Gets the element by the specified element id.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="elementId">The element identifier.</param>
        /// <returns>Element.</returns>
        public static Element GetElement(Document document, ElementId elementId)
        {
            Element element = null;
            // InvalidElementId is filtered out before the document lookup; any other id that
            // matches no element still yields null from document.GetElement.
            if (document != null && elementId != ElementId.InvalidElementId)
            {
                element = document.GetElement(elementId);
            }
            return element;
        }

        /// <summary>
        /// Gets the element family name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="elementType">Type of the element.</param>
        /// <returns>System.String.</returns>
        public static string GetElementFamilyName(Element element, ElementType elementType)
        {
            // Resolved in three stages, and each stage runs only while familyName is still null or
            // empty: first the element's own class, then the ElementType passed in, and last the
            // element's category.
            string familyName = null;
            if (element != null)
            {
                // Only HostObject subclasses and the Railing, Rebar, Room and Area classes get a
                // label in this first stage; any other element continues to the type-based stage
                // below.
                if (element is HostObject)
                {
                    if (element is MEPCurve)
                    {
                        if (element is Duct)
                        {
                            Duct duct = element as Duct;
                            if (duct != null)
                            {
                                // Round is the starting value, so a duct stays Round when either
                                // parameter is invalid, or when reading a size or a parameter
                                // throws.
                                DuctShape ductShape = DuctShape.Round;
                                try
                                {
                                    // Width and Height are read before the area check, so a duct
                                    // whose size cannot be read leaves through the catch as Round.
                                    double width = duct.Width;
                                    double height = duct.Height;
                                    HyDoubleValue surfaceArea = GetDoubleValueFromElementParameter(GetParameterFromElementBuiltInParameter(element, BuiltInParameter.RBS_CURVE_SURFACE_AREA));
                                    HyDoubleValue length = GetDoubleValueFromElementParameter(GetParameterFromElementBuiltInParameter(element, BuiltInParameter.CURVE_ELEM_LENGTH));
                                    // Both the surface area and the length must be valid before
                                    // any comparison; otherwise the shape stays Round.
                                    if (surfaceArea.Valid && length.Valid)
                                    {
                                        // Compares the rectangular perimeter times the length with
                                        // the reported surface area, in internal units. Example:
                                        // width 2, height 1 and length 10 give (2 + 1) * 2 * 10 =
                                        // 60, so a surface area of 60 gives Rectangular, and any
                                        // area more than 1e-06 away from it gives Oval.
                                        if (Math.Abs((width + height) * 2d * length.Value - surfaceArea.Value) < 1e-06)
                                        {
                                            ductShape = DuctShape.Rectangular;
                                        }
                                        else
                                        {
                                            ductShape = DuctShape.Oval;
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any exception during the size or area reads forces Round,
                                    // even when an earlier assignment had set another shape.
                                    ductShape = DuctShape.Round;
                                }
                                switch (ductShape)
                                {
                                    case DuctShape.Round:
                                        familyName = DuctRoundFamilyName;
                                        break;
                                    case DuctShape.Rectangular:
                                        familyName = DuctRectangularFamilyName;
                                        break;
                                    case DuctShape.Oval:
                                        familyName = DuctOvalFamilyName;
                                        break;
                                }
                            }
                        }
                        else if (element is FlexDuct)
                        {
                            FlexDuct flexDuct = element as FlexDuct;
                            if (flexDuct != null)
                            {
                                // Flexible ducts are only split into round and rectangular; no
                                // oval case is produced here.
                                DuctShape flexDuctShape = DuctShape.Round;
                                try
                                {
                                    double width = flexDuct.Width;
                                    // Reaching this line means reading Width did not throw, and
                                    // that alone marks the flexible duct as rectangular; the value
                                    // read is not used.
                                    flexDuctShape = DuctShape.Rectangular;
                                }
                                catch
                                {
                                    flexDuctShape = DuctShape.Round;
                                }
                                switch (flexDuctShape)
                                {
                                    case DuctShape.Round:
                                        familyName = FamilyName.FlexDuctRound;
                                        break;
                                    case DuctShape.Rectangular:
                                        familyName = FamilyName.FlexDuctRectangular;
                                        break;
                                }
                            }
                        }
                        else if (element is DuctInsulation)
                        {
                            familyName = FamilyName.DuctInsulation;
                        }
                        else if (element is DuctLining)
                        {
                            familyName = FamilyName.DuctLining;
                        }
                        else if (element is Pipe)
                        {
                            familyName = FamilyName.Pipe;
                        }
                        else if (element is FlexPipe)
                        {
                            familyName = FamilyName.FlexPipeRound;
                        }
                        else if (element is PipeInsulation)
                        {
                            familyName = FamilyName.PipeInsulation;
                        }
                        else if (element is CableTray)
                        {
                            CableTray cableTray = element as CableTray;
                            if (cableTray != null)
                            {
                                // The label depends only on whether the cable tray is the kind
                                // with fittings, as IsWithFitting reports; conduits on the next
                                // branch are handled the same way.
                                familyName = cableTray.IsWithFitting() ? FamilyName.CableTrayWithFittings : FamilyName.CableTrayWithoutFittings;
                            }
                        }
                        else if (element is Conduit)
                        {
                            Conduit conduit = element as Conduit;
                            if (conduit != null)
                            {
                                familyName = conduit.IsWithFitting() ? FamilyName.ConduitWithFittings : FamilyName.ConduitWithoutFittings;
                            }
                        }
                        else if (element is Wire)
                        {
                            familyName = FamilyName.Wire;
                        }
                    }
                    else if (element is WallFoundation)
                    {
                        familyName = FamilyName.ContFooting;
                    }
                    else if (element is CurtainGridLine)
                    {
                        familyName = FamilyName.CurtainGridLine;
                    }
                    else if (element is CurtainSystem)
                    {
                        familyName = FamilyName.CurtainSystem;
                    }
                    else if (element is Fascia)
                    {
                        familyName = FamilyName.Fascia;
                    }
                    else if (element is Gutter)
                    {
                        familyName = FamilyName.Gutter;
                    }
                    else if (element is SlabEdge)
                    {
                        familyName = FamilyName.SlabEdge;
                    }
                    else if (element is WallSweep)
                    {
                        WallSweep wallSweep = element as WallSweep;
                        if (wallSweep != null)
                        {
                            // A sweep whose info is null, or whose type is neither Sweep nor
                            // Reveal, leaves familyName empty for the fallbacks below.
                            WallSweepInfo wallSweepInfo = wallSweep.GetWallSweepInfo();
                            if (wallSweepInfo != null)
                            {
                                if (wallSweepInfo.WallSweepType == WallSweepType.Sweep)
                                {
                                    familyName = FamilyName.WallSweep;
                                }
                                else if (wallSweepInfo.WallSweepType == WallSweepType.Reveal)
                                {
                                    familyName = FamilyName.WallReveal;
                                }
                            }
                        }
                    }
                    else if (element is Wire)
                    {
                        familyName = FamilyName.Wire;
                    }
                }
                else if (element is Railing)
                {
                    familyName = FamilyName.Railing;
                }
                else if (element is Rebar)
                {
                    familyName = FamilyName.Rebar;
                }
                else if (element is Room)
                {
                    familyName = FamilyName.Room;
                }
                else if (element is Area)
                {
                    familyName = FamilyName.Area;
                }
            }

            // The type-based stage runs only when the element's class gave no label, including
            // when element is null but a type is passed.
            if (string.IsNullOrEmpty(familyName))
            {
                if (elementType != null)
                {
                    // HostObjAttributes covers system types such as walls, ceilings, floors and
                    // roofs. FamilySymbol, StairsType and StairsPathType are tested after it, and
                    // any other type adds nothing here.
                    if (elementType is HostObjAttributes)
                    {
                        if (elementType is WallType)
                        {
                            WallType wallType = elementType as WallType;
                            if (wallType != null)
                            {
                                // Only the Basic, Curtain and Stacked wall kinds give a label; any
                                // other kind falls through to the category fallback.
                                switch (wallType.Kind)
                                {
                                    case WallKind.Basic:
                                        familyName = FamilyName.WallBasic;
                                        break;
                                    case WallKind.Curtain:
                                        familyName = FamilyName.WallCurtain;
                                        break;
                                    case WallKind.Stacked:
                                        familyName = FamilyName.WallStacked;
                                        break;
                                }
                            }
                        }
                        else if (elementType is CeilingType)
                        {
                            CeilingType ceilingType = elementType as CeilingType;
                            if (ceilingType != null)
                            {
                                // A ceiling type is split by the category of the element itself,
                                // not of the type, so a null element gives no label at this point.
                                Category category = element?.Category;
                                if (category != null)
                                {
                                    BuiltInCategory builtInCategory = (BuiltInCategory)category.Id.IntegerValue;
                                    if (builtInCategory == BuiltInCategory.OST_Ceilings)
                                    {
                                        // A ceiling type that has a compound structure is labelled
                                        // as compound, and one without it is labelled as basic.
                                        if (ceilingType.GetCompoundStructure() != null)
                                        {
                                            familyName = FamilyName.CeilingCompound;
                                        }
                                        else
                                        {
                                            familyName = FamilyName.CeilingBasic;
                                        }
                                    }
                                    else if (builtInCategory == BuiltInCategory.OST_RoofSoffit)
                                    {
                                        familyName = FamilyName.RoofSoffit;
                                    }
                                }
                            }
                        }
                        else if (elementType is FloorType)
                        {
                            FloorType floorType = elementType as FloorType;
                            if (floorType != null)
                            {
                                if (floorType.IsFoundationSlab)
                                {
                                    familyName = FamilyName.FloorFoundationSlab;
                                }
                                else
                                {
                                    familyName = FamilyName.Floor;
                                }
                            }
                        }
                        else if (elementType is RoofType)
                        {
                            RoofType roofType = elementType as RoofType;
                            if (roofType != null)
                            {
                                // A roof type with a compound structure is labelled as basic, and
                                // one without it as sloped glazing.
                                if (roofType.GetCompoundStructure() != null)
                                {
                                    familyName = FamilyName.RoofBasic;
                                }
                                else
                                {
                                    familyName = FamilyName.RoofSlopedGlazing;
                                }
                            }
                        }
                    }
                    else if (elementType is FamilySymbol)
                    {
                        FamilySymbol familySymbol = elementType as FamilySymbol;
                        if (familySymbol != null)
                        {
                            Family family = familySymbol.Family;
                            if (family != null)
                            {
                                // For loadable families the real family name from the document is
                                // returned rather than a fixed label.
                                familyName = family.Name;
                            }
                        }
                    }
                    else if (elementType is StairsType)
                    {
                        StairsType stairsType = elementType as StairsType;
                        if (stairsType != null)
                        {
                            StairsConstructionMethod constructionMethod = stairsType.ConstructionMethod;
                            // Only Assembled, CastInPlace and Precast give a label; any other
                            // construction method falls through to the category fallback.
                            if (constructionMethod == StairsConstructionMethod.Assembled)
                            {
                                familyName = FamilyName.StairsAssembled;
                            }
                            else if (constructionMethod == StairsConstructionMethod.CastInPlace)
                            {
                                familyName = FamilyName.StairsCastInPlace;
                            }
                            else if (constructionMethod == StairsConstructionMethod.Precast)
                            {
                                familyName = FamilyName.StairsPrecast;
                            }
                        }
                    }
                    else if (elementType is StairsPathType)
                    {
                        StairsPathType stairsPathType = elementType as StairsPathType;
                        if (stairsPathType != null)
                        {
                            StairsPathDirection pathDirection = stairsPathType.StairsPathDirection;
                            // Only the AutomaticUpDown and AlwaysUp path directions give a label;
                            // anything else falls through to the category fallback.
                            if (pathDirection == StairsPathDirection.AutomaticUpDown)
                            {
                                familyName = FamilyName.StairsPathAutomaticUpDown;
                            }
                            else if (pathDirection == StairsPathDirection.AlwaysUp)
                            {
                                familyName = FamilyName.StairsPathAlwaysUp;
                            }
                        }
                    }
                }

                // Last fallback: ramps get the fixed Ramp label, and any other element with a
                // category gets the category name. The result stays null only when no stage
                // matched and the element has no category.
                if (string.IsNullOrEmpty(familyName))
                {
                    Category elementCategory = element?.Category;
                    if (elementCategory != null)
                    {
                        if (elementCategory.Id.IntegerValue == (int)BuiltInCategory.OST_Ramps)
                        {
                            familyName = FamilyName.Ramp;
                        }
                        else
                        {
                            familyName = elementCategory.Name;
                        }
                    }
                }
            }
            return familyName;
        }

        /// <summary>
        /// Gets the element type of an element.
        /// </summary>
        /// <param name="element">The element of which to check the element type.</param>
        /// <returns>ElementType.</returns>
        public static ElementType GetElementType(Element element)
        {
            ElementType elementType = null;
            if (element != null)
            {
                // An element that is already a type is returned as it is instead of looking up its
                // type id.
                if (element is ElementType)
                {
                    elementType = element as ElementType;
                }
                else
                {
                    // Elements without a type, such as many annotations, return InvalidElementId
                    // here, and the method then returns null.
                    ElementId typeId = element.GetTypeId();
                    if (typeId != ElementId.InvalidElementId)
                    {
                        Element typeElement = GetElement(element.Document, typeId);
                        if (typeElement != null)
                        {
                            elementType = typeElement as ElementType;
                        }
                    }
                }
            }
            return elementType;
        }

        /// <summary>
        /// Get the Level of element.
        /// </summary>
        /// <param name="element">Revit API Element.</param>
        /// <returns>Hm_Level.</returns>
        public static Level GetLevel(this Element element)
        {
            Level level = null;
            Document document = element?.Document;
            if (document != null)
            {
                Parameter levelParameter = null;
                // Rebar, then WallFoundation, then a valid LevelId, then parameters: this order
                // matters, because each branch excludes the later ones, and a Rebar whose host has
                // no level parameter returns null without trying the other branches.
                if (element is Rebar)
                {
                    ElementId hostId = (element as Rebar).GetHostId();
                    Element host = document.GetElement(hostId);
                    if (host != null)
                    {
                        // A rebar takes the level from its host's LEVEL_PARAM, not from its own
                        // parameters.
                        levelParameter = host.get_Parameter(BuiltInParameter.LEVEL_PARAM);
                        if (levelParameter != null)
                        {
                            ElementId levelId = levelParameter.AsElementId();
                            level = document.GetElement(levelId) as Level;
                        }
                    }
                }
                else if (element is WallFoundation)
                {
                    // A wall foundation takes the level of the wall it belongs to; if that wall is
                    // not found, the result is null.
                    WallFoundation wallFoundation = element as WallFoundation;
                    Element wall = document.GetElement(wallFoundation.WallId);
                    if (wall != null)
                    {
                        level = document.GetElement(wall.LevelId) as Level;
                    }
                }
                else if (element.LevelId.IntegerValue > 0)
                {
                    // The check before this line requires a positive LevelId integer, so
                    // InvalidElementId, which is -1, skips this branch and goes to the parameter
                    // search.
                    level = document.GetElement(element.LevelId) as Level;
                }
                else
                {
                    // Level parameters are tried in this fixed order, and the first one whose
                    // element id resolves to a Level wins. For example, an element with only
                    // SCHEDULE_LEVEL_PARAM set resolves through the fourth entry.
                    List<BuiltInParameter> levelParameters = new List<BuiltInParameter>();
                    levelParameters.Add(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                    levelParameters.Add(BuiltInParameter.FAMILY_LEVEL_PARAM);
                    levelParameters.Add(BuiltInParameter.RBS_START_LEVEL_PARAM);
                    levelParameters.Add(BuiltInParameter.SCHEDULE_LEVEL_PARAM);
                    levelParameters.Add(BuiltInParameter.STAIRS_BASE_LEVEL_PARAM);
                    // A parameter that exists but points to something other than a Level is
                    // skipped, and the loop goes on to the next parameter.
                    foreach (BuiltInParameter builtInParameter in levelParameters)
                    {
                        levelParameter = element.get_Parameter(builtInParameter);
                        if (levelParameter != null)
                        {
                            ElementId levelId = levelParameter.AsElementId();
                            level = document.GetElement(levelId) as Level;
                            if (level != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return level;
        }

        /// <summary>
        /// Gets the element level identifier.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>System.String.</returns>
        public static string GetLevelId(Element element)
        {
            // Returns an empty string, not null, for a null element or when no level is found, so
            // callers can test the result with string.IsNullOrEmpty.
            if (element == null)
            {
                return string.Empty;
            }
            string levelUniqueId = string.Empty;
            Document document = element.Document;
            if (document != null)
            {
                Level level = null;
                Parameter levelParameter = null;
                // Resolves fewer cases than GetLevel: there is no special wall-foundation branch
                // and only INSTANCE_REFERENCE_LEVEL_PARAM is tried as a fallback, so the two
                // methods can disagree for the same element.
                if (element is Rebar)
                {
                    ElementId hostId = (element as Rebar).GetHostId();
                    Element host = document.GetElement(hostId);
                    if (host != null)
                    {
                        levelParameter = host.get_Parameter(BuiltInParameter.LEVEL_PARAM);
                        if (levelParameter != null)
                        {
                            ElementId levelId = levelParameter.AsElementId();
                            level = element.Document.GetElement(levelId) as Level;
                        }
                    }
                }
                else
                {
                    // document.GetElement with InvalidElementId yields no Level here, so an
                    // element without its own level goes on to the reference level parameter.
                    level = document.GetElement(element.LevelId) as Level;
                    if (level == null)
                    {
                        levelParameter = element.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                        if (levelParameter != null)
                        {
                            ElementId levelId = levelParameter.AsElementId();
                            level = element.Document.GetElement(levelId) as Level;
                        }
                    }
                }
                if (level != null)
                {
                    // The UniqueId string is returned, not the integer ElementId; GetLevelIntId
                    // gives the integer form.
                    levelUniqueId = level.UniqueId;
                }
            }
            return levelUniqueId;
        }

        /// <summary>
        /// Gets the element level integer identifier.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>System.Int32.</returns>
        public static int GetLevelIntId(Element element)
        {
            if (element == null)
            {
                return -1;
            }
            // -1 means there is no level, both for a null element and when GetLevel finds nothing.
            int levelIntId = -1;
            // Delegates to GetLevel, so the rebar, wall-foundation and parameter-list rules there
            // all apply to this result.
            Level level = GetLevel(element);
            if (level != null)
            {
                levelIntId = level.Id.IntegerValue;
            }
            return levelIntId;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>Parameter.</returns>
        public static Parameter GetParameter(this Element element, string parameterName)
        {
            // Instance parameters take priority; the type is searched only when the element has no
            // parameter of this name.
            Parameter parameter = GetParameterFromElementByParameterName(element, parameterName);
            if (parameter == null)
            {
                // GetElementType returns the element itself when the element is a type, so in that
                // case the same parameter set is searched a second time.
                ElementType elementType = GetElementType(element);
                if (elementType != null)
                {
                    foreach (Parameter typeParameter in elementType.Parameters)
                    {
                        // The match is an exact, case-sensitive comparison of Definition.Name, and
                        // the first matching type parameter wins.
                        if (typeParameter != null && typeParameter.Definition.Name == parameterName)
                        {
                            parameter = typeParameter;
                            break;
                        }
                    }
                }
            }
            return parameter;
        }

        /// <summary>
        /// Gets the parameter from element built in parameter.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The built in parameter.</param>
        /// <returns>Parameter.</returns>
        public static Parameter GetParameterFromElementBuiltInParameter(this Element element, BuiltInParameter builtInParameter)
        {
            Parameter parameter = default;
            // In iterating mode each element parameter is mapped back through
            // HyBuiltInParameter.GetBuiltInParameter, and the first one equal to the request is
            // returned.
            if (GetParameterByIterating)
            {
                // A null element, a null parameter set or INVALID as the request yields null
                // without scanning.
                if (element == null || element.Parameters == null || builtInParameter == BuiltInParameter.INVALID)
                {
                    return parameter;
                }
                foreach (Parameter elementParameter in element.Parameters)
                {
                    BuiltInParameter elementBuiltInParameter = HyBuiltInParameter.GetBuiltInParameter(elementParameter);
                    // Parameters that map to INVALID, such as shared or project parameters, can
                    // never match.
                    if (elementBuiltInParameter != BuiltInParameter.INVALID && elementBuiltInParameter == builtInParameter)
                    {
                        parameter = elementParameter;
                        break;
                    }
                }
                return parameter;
            }
            // In direct mode get_Parameter is used, and INVALID is rejected first, so it is never
            // passed to the API.
            if (element != null && builtInParameter != BuiltInParameter.INVALID)
            {
                parameter = element.get_Parameter(builtInParameter);
            }
            return parameter;
        }

        /// <summary>
        /// Get the parameter value on the element, usually the parameter name is chinese.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="parameterName">ParameterName.</param>
        /// <returns>Parameter.</returns>
        public static Parameter GetParameterFromElementByParameterName(Element element, string parameterName)
        {
            Parameter parameter = default;
            if (GetParameterByIterating)
            {
                // A null element, a null parameter set or an empty name yields null without
                // scanning.
                if (element == null || element.Parameters == null || string.IsNullOrEmpty(parameterName))
                {
                    return parameter;
                }
                foreach (Parameter elementParameter in element.Parameters)
                {
                    // Iterating mode compares names exactly and returns the first match, skipping
                    // parameters whose definition is null.
                    if (elementParameter != null && elementParameter.Definition != null && parameterName == elementParameter.Definition.Name)
                    {
                        parameter = elementParameter;
                        break;
                    }
                }
                return parameter;
            }
            if (element != null && !string.IsNullOrEmpty(parameterName))
            {
                // Direct mode hands the name to LookupParameter, which returns null when the
                // element has no parameter of that name.
                parameter = element.LookupParameter(parameterName);
            }
            return parameter;
        }

        /// <summary>
        /// Get the parameter value on the element, usually the parameter name is chinese.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="parameterName">ParameterName.</param>
        /// <returns>Value.</returns>
        public static double GetParameterValue(this Element element, string parameterName)
        {
            // Zero is returned both when no instance or type parameter has this name and when
            // AsDouble throws, so callers cannot tell a missing parameter from a real zero.
            double value = 0.0;
            Parameter parameter = GetParameter(element, parameterName);
            if (parameter != null)
            {
                try
                {
                    // AsDouble gives the raw stored value in Revit internal units, not the
                    // formatted display text.
                    value = parameter.AsDouble();
                }
                catch (Exception)
                {
                    return value;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the parameter value string.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>System.String.</returns>
        public static string GetParameterValueString(Element element, string parameterName)
        {
            string value = string.Empty;
            Parameter parameter = GetParameter(element, parameterName);
            if (parameter != null)
            {
                // AsValueString gives the value formatted with the document's display units; the
                // empty-string default holds only when no parameter was found.
                value = parameter.AsValueString();
            }
            return value;
        }

        /// <summary>
        /// 判断元素是否被隐藏.
        /// </summary>
        /// <param name="e">元素对象.</param>
        /// <param name="v">视图对象.</param>
        /// <returns>是否被隐藏.</returns>
        public static bool IsElementHiddenInView(Element e, View v)
        {
            // A missing element or view counts as hidden, so callers that skip hidden elements
            // also skip null input.
            if (e == null || v == null)
            {
                return true;
            }

            // IsHidden covers elements hidden one by one in the view; category visibility is
            // checked next only if this returns false.
            bool isHidden = e.IsHidden(v);
            if (!isHidden)
            {
                try
                {
                    // Walks from the element's category up through each parent category, and stops
                    // at the first category that is not visible in the view.
                    for (Category c = e.Category; c != null && !isHidden; c = c.Parent)
                    {
                        isHidden |= !c.get_Visible(v);
                    }
                }
                catch
                {
                    // Any exception while reading category visibility counts as hidden, so the
                    // result leans toward excluding the element.
                    isHidden = true;
                }
            }

            return isHidden;
        }

        /// <summary>
        /// 判断是否模型元素.
        /// </summary>
        /// <param name="e">元素.</param>
        /// <returns>是否模型.</returns>
        public static bool IsPhysicalElement(Element e)
        {
            // Elements without a category can never count as physical.
            if (e == null || e.Category == null)
            {
                return false;
            }

            // some exceptions...
            if (e.ViewSpecific || (e is Zone) || (e is View))
            {
                return false;
            }
            // Only model categories that can take subcategories are accepted. View-specific
            // elements, zones and views have already been excluded before this line.
            return e.Category.CategoryType == CategoryType.Model && e.Category.CanAddSubcategory;
        }

        /// <summary>
        /// Determines whether [is TJ spec element] [the specified e].
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns><c>true</c> if [is TJ spec element] [the specified e]; otherwise, <c>false</c>.</returns>
        public static bool ISTJSpecElement(Element e)
        {
            // Precondition: e and e.Category must not be null, because the category id is read
            // with no check.
            BuiltInCategory bic = (BuiltInCategory)e.Category.Id.IntegerValue;
            // Mixes class tests, such as Wall, Floor and WallSweep, with built-in category tests;
            // matching either kind is enough. A FootPrintRoof counts only when its category name
            // differs from the literal in this condition.
            if (bic == BuiltInCategory.OST_Columns || bic == BuiltInCategory.OST_StructuralColumns || bic == BuiltInCategory.OST_StructuralFraming
                || e is Wall || e is Floor || (e is FootPrintRoof && e.Category.Name != "柱子") || bic == BuiltInCategory.OST_RoofSoffit
                || e is WallFoundation || bic == BuiltInCategory.OST_StructuralFoundation || e is CurtainGridLine || e is CurtainSystem
                || bic == BuiltInCategory.OST_CurtainWallMullions || e is Fascia || e is Gutter || e is SlabEdge
                || e is WallSweep || e is Railing || e is StairsType || bic == BuiltInCategory.OST_Ramps
                || bic == BuiltInCategory.OST_Doors || bic == BuiltInCategory.OST_Windows || bic == BuiltInCategory.OST_Areas
                || bic == BuiltInCategory.OST_Ceilings || bic == BuiltInCategory.OST_Stairs || bic == BuiltInCategory.OST_Mass
                || bic == BuiltInCategory.OST_Roofs || bic == BuiltInCategory.OST_Rebar || bic == BuiltInCategory.OST_Site)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Valids the element.
        /// </summary>
        /// <param name="allRevitElements">The all revit elements.</param>
        /// <returns>List&lt;Element&gt;.</returns>
        public static List<Element> ValidElement(IList<Element> allRevitElements)
        {
            // An empty input gives an empty list. The input list itself must not be null, and its
            // items must not be null either, because each item is dereferenced.
            List<Element> validElements = new List<Element>();
            foreach (Element item in allRevitElements)
            {
                // IsValidObject is checked first, so deleted or invalid elements are dropped
                // before anything else is read from them. The final test keeps only family
                // instances and host objects.
                if (item.IsValidObject && item.Category != null && !(item is FamilySymbol) && IsValidElement(item)
                    && (item is FamilyInstance || item is HostObject))
                {
                    validElements.Add(item);
                }
            }
            return validElements;
        }

        /// <summary>
        /// Determines whether [is valid element] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns><c>true</c> if [is valid element] [the specified element]; otherwise, <c>false</c>.</returns>
        public static bool IsValidElement(Element element)
        {
            bool isValid = false;
            // Null elements, invalid objects and elements without a category are rejected before
            // the category id is read.
            if (element == null || !element.IsValidObject || element.Category == null)
            {
                return isValid;
            }
            // The category's integer id is cast to BuiltInCategory; user-defined categories then
            // match none of the excluded values and so pass.
            BuiltInCategory categoryId = (BuiltInCategory)element.Category.Id.IntegerValue;
            // Rejects the listed non-geometric categories and RebarHookType. Any category not on
            // this list counts as valid.
            isValid = categoryId != BuiltInCategory.OST_SunStudy && categoryId != BuiltInCategory.OST_SunPath
                && categoryId != BuiltInCategory.OST_ProjectInformation && categoryId != BuiltInCategory.OST_Views
                && categoryId != BuiltInCategory.OST_GenericAnnotation && categoryId != BuiltInCategory.OST_Lines
                && categoryId != BuiltInCategory.OST_Levels && categoryId != BuiltInCategory.OST_Grids
                && categoryId != BuiltInCategory.OST_Entourage && categoryId != BuiltInCategory.OST_Materials
                && categoryId != BuiltInCategory.OST_ElectricalLoadClassifications && categoryId != BuiltInCategory.OST_ElectricalDemandFactorDefinitions && !(element is RebarHookType);
            return isValid;
        }

        /// <summary>
        /// Checks if structure pillar.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns><c>true</c>if is condition true, <c>false</c> otherwise.</returns>
        private static bool CheckIsStructurePillar(Element element)
        {
            bool isStructurePillar = false;
            if (element != null)
            {
                // Precondition: the element must resolve to a type, because the type's Name is
                // read with no null check; the upper-cased name is then matched by substring
                // against each entry.
                string typeName = GetElementType(element).Name.ToUpper();
                for (int i = 0; i < StructurePillarSymbolArr.Length; ++i)
                {
                    string structureSymbol = StructurePillarSymbolArr[i];
                    // Contains is an ordinal, case-sensitive substring test, so a match anywhere
                    // in the type name is enough, and the loop stops at the first hit.
                    if (typeName.Contains(structureSymbol))
                    {
                        isStructurePillar = true;
                        break;
                    }
                }
            }
            return isStructurePillar;
        }

        /// <summary>
        /// Checks if wall girder.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns><c>true</c>if is condition true, <c>false</c> otherwise.</returns>
        private static bool CheckIsWallGirder(Element element)
        {
            bool isWallGirder = false;
            if (element != null)
            {
                // Uses the same type-name substring rule as CheckIsStructurePillar, but against
                // WallGirderSymbolArr, with the same precondition that the element resolves to a
                // type.
                string typeName = GetElementType(element).Name.ToUpper();
                for (int i = 0; i < WallGirderSymbolArr.Length; ++i)
                {
                    string girderSymbol = WallGirderSymbolArr[i];
                    if (typeName.Contains(girderSymbol))
                    {
                        isWallGirder = true;
                        break;
                    }
                }
            }
            return isWallGirder;
        }
    }
}

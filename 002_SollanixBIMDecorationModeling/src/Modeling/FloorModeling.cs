/*
 * Creates Revit floors from closed curve loops. CreateFloors first asks GetFloorType for a floor
 * type whose name, default thickness and single core material match the request; when none exists,
 * GetFloorType duplicates and restructures one. That lookup may run its own transaction, so it
 * happens before CreateFloors starts its own, since Revit allows only one open transaction per
 * document. Each loop then becomes one floor with the given height offset, an optional structural
 * core offset and room bounding cancelled, and the number of floors made is returned.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FamilyTool = Sollanix.ModBIM.CivilModel.Utils.FamilyTool;

namespace Sollanix.BIM.Decoration.Modeling.Modeling
{
    public class FloorModeling
    {
        /// <summary>
        /// Returns how many floors were created. That is 0 when no floor type can be found or made,
        /// and otherwise one per profile loop whose NewFloor call succeeds and returns a floor.
        /// offset and coreWidth are in Revit internal units; the callers in TechnologyModeling
        /// convert from millimetres first.
        /// </summary>
        public static int CreateFloors(Autodesk.Revit.UI.UIApplication uiapp, List<CurveArray> profile,
                                       string symbolname, Level level, ElementId materialId,
                                       double offset, double coreWidth, bool isStructure)
        {
            FloorType floorType;
            // The type lookup runs before this method's transaction starts because it may start
            // and commit its own; any exception there ends the call with 0 and no floors.
            try
            {
                floorType = GetFloorType(uiapp.ActiveUIDocument.Document, symbolname, materialId, coreWidth);
            }
            catch (Exception)
            {
                return 0;
            }
            if (floorType == null)
            {
                return 0;
            }
            int count = 0;
            // One transaction covers every loop, so all floors made here are committed together;
            // the failure handling options attach the toolkit preprocessor and ask Revit to clear
            // failures after a rollback.
            Transaction trans = new Transaction(uiapp.ActiveUIDocument.Document, "板生成");
            FailureHandlingOptions fho = trans.GetFailureHandlingOptions();
            fho.SetFailuresPreprocessor(new Sollanix.QUAMEVIK.ToolKit.Revit.WarningDiscard());
            fho.SetClearAfterRollback(true);
            trans.SetFailureHandlingOptions(fho);
            trans.Start();
            for (int i = 0; i < profile.Count; i++)
            {
                // Each loop is tried on its own: a loop that throws is skipped and not counted,
                // and the remaining loops still get floors.
                try
                {
                    CurveArray curve = profile[i];
                    // The last NewFloor argument is the structural flag and is always false here;
                    // isStructure only decides whether the core offset parameter is set below.
                    Floor floor = uiapp.ActiveUIDocument.Document.Create.NewFloor(curve, floorType, level, false);
                    if (floor != null)
                    {

                        // Height above level takes offset as given, so 0 leaves the floor on the
                        // level.
                        Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.SetElementParameterValue(floor,
                            BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM,
                            offset);

                        if (isStructure)
                        {
                            Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.SetElementParameterValue(floor,
                                BuiltInParameter.STRUCTURAL_FLOOR_CORE_OFFSET,
                                1);
                        }
                        Sollanix.QUAMEVIK.ToolKit.Revit.HyRoomUtils.CancelRoomBounding(floor);
                        count++;
                    }
                }
                catch (Exception)
                { }
            }
            // The commit happens even when every loop failed, in which case 0 is returned.
            trans.Commit();
            return count;
        }

        /// <summary>
        /// Replaces any text after " - " with the value in millimetres, not rounded. Example:
        /// "Slab - 50mm" with 0.5 ft gives "Slab - 152.4mm".
        /// </summary>
        private static string FillValueWithUnit(string origin, double value)
        {
            // Empty input gives an empty string rather than a bare value; null is not checked and
            // would throw on Length.
            if (origin.Length == 0)
            {
                return string.Empty;
            }
            int index = origin.IndexOf(" - ");
            string mid = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm(value).ToString();
            if (index != -1)
            {
                // index + 3 keeps the separator itself, so only the text after the first " - " is
                // replaced.
                return origin.Substring(0, index + 3) + mid + "mm";
            }
            return origin + " - " + mid + "mm";
        }

        /// <summary>
        /// Returns an existing type of the filtered category if its name equals floorTypeName, its
        /// default thickness is within 0.001 internal units of coreWidth, and its core has exactly
        /// one material equal to materialId. Failing that, it duplicates the first such type seen
        /// and rebuilds its compound structure. Returns null when the name is invalid or
        /// restructuring throws.
        /// </summary>
        public static FloorType GetFloorType(Document document, string floorTypeName,
                                             ElementId materialId, double coreWidth)
        {
            IList<Element> floors = new FilteredElementCollector(document)
                .OfClass(typeof(FloorType)).ToElements();
            FloorType protoType = null;
            FloorType result = null;
            foreach (Element floor in floors)
            {
                FloorType floorType = floor as FloorType;
                // Only types whose category name equals the fixed literal are considered; types
                // with no category are skipped.
                if (floorType == null || floorType.Category == null
                   || !floorType.Category.Name.Equals("楼板"))
                {
                    continue;
                }
                // result tracks the last type that passed the category filter and protoType the
                // first, so the fallback below has a type to work with even when nothing matches.
                result = floorType;
                if (protoType == null)
                {
                    protoType = floorType;
                }

                // A name match alone is not enough: thickness and the single core material must
                // also agree, otherwise the scan goes on and a new type is made under the same or
                // a derived name.
                if (floorType.Name.Equals(floorTypeName)
                    && Math.Abs(floorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).AsDouble() - coreWidth) < 0.001)
                {
                    var mtList = FamilyTool.GetCoreMaterial(result);
                    if (mtList.Count == 1 && mtList[0].IntegerValue == materialId.IntegerValue)
                    {
                        return result;
                    }
                }
            }

            // tmpDigit counts renaming attempts, and each is appended to the already extended
            // name. With "Slab" and "Slab-1" taken, the names tried are "Slab", "Slab-1", then
            // "Slab-1-2".
            int tmpDigit = 0;
            using (Transaction ts = new Transaction(document, "获取楼板类型"))
            {
                try
                {
                    ts.Start();
                    while (true)
                    {
                        try
                        {
                            // With no type in the category nothing is duplicated, the loop ends at
                            // once and result stays null.
                            if (protoType != null)
                            {
                                result = protoType.Duplicate(floorTypeName) as FloorType;

                            }
                            break;
                        }
                        catch (Autodesk.Revit.Exceptions.ArgumentException)
                        {
                            // When Duplicate rejects the name and the name itself is invalid,
                            // adding suffixes cannot help, so null is returned from inside the
                            // using block without a commit.
                            if (!NamingUtils.IsValidName(floorTypeName))
                            {
                                return null;
                            }
                            tmpDigit++;
                            floorTypeName += "-" + tmpDigit.ToString();
                        }
                        catch (Exception ex)
                        {
                            // Any other error ends the loop, leaving result as the last type seen
                            // in the scan.
                            Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
                            break;
                        }
                    }
                    ts.Commit();
                }
                catch (Exception ex) 
                {
                    // Commits whatever was done before the error if the transaction had been
                    // started.
                    if (ts.HasStarted())
                    {
                        ts.Commit();
                    }
                    Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
                }
            }

            // If duplicating failed with another error, result is still the last floor type seen,
            // and that type gets its structure changed. With no floor type at all, result is null
            // and null is returned.
            try
            {
                FamilyTool.SetCompoundStructure(result, coreWidth, materialId);
                return result;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
                return null;
            }
        }
    }
}

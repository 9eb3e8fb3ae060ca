/*
 * Supports CAD-recognition commands in a Revit add-in: the user picks a point on a DWG import
 * instance, the layer under that point is hidden in the active view and its GraphicsStyle is
 * returned, while the instance, its transform and, for linked files, its absolute path are stored
 * in static fields of InstanceBuilder for later steps. ShowHiddenLayers takes the collected styles
 * back and makes those layers visible again, so it is meant to run after one or more picks. Level
 * helpers find the nearest level above or below, and the wall checks use such a pair to test
 * whether a wall spans the current storey. Other helpers hide other import categories, find linked
 * instances by file path, extract bottom-face outlines, sort named items by trailing number,
 * rewrite wall names and list type names by keyword.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media.Media3D;
using Sollanix.ModBIM.MEPModel.Utils;
using DevExpress.Xpf.Bars;
using Autodesk.Revit.DB.Mechanical;
using PipingSystemType = Autodesk.Revit.DB.Plumbing.PipingSystemType;
using PipeType = Autodesk.Revit.DB.Plumbing.PipeType;
using Autodesk.Revit.DB.Electrical;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    /// <summary>
    /// Stateless static helpers; the only state they touch outside their arguments is the set of
    /// InstanceBuilder static fields written by the two SelectCadLines overloads.
    /// </summary>
    public static class CadRecognitionHelper
    {
        /// <summary>
        /// Prompts once for a point on an ImportInstance and returns a new list holding at most one
        /// GraphicsStyle, the layer of the geometry under the picked point. As side effects it
        /// overwrites the InstanceBuilder DWG fields and hides that layer in the active view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<GraphicsStyle> SelectCadLines(string hintString, UIApplication uiApplication)
        {
            var uiDoc = uiApplication.ActiveUIDocument;
            var doc = uiDoc.Document;
            var selection = uiDoc.Selection;
            List<GraphicsStyle> Graphslist = new List<GraphicsStyle>();
            // PickObject does not return on cancel; it throws, and nothing here catches it, so an
            // Esc from the user reaches the caller.
            Reference reference = selection.PickObject(ObjectType.PointOnElement,
                        SelFilter.GetElementFilter(typeof(ImportInstance)), hintString);

            if (reference != null)
            {
                Element element = doc.GetElement(reference);
                ImportInstance dwgInstance = element as ImportInstance;
                //保存dwg文件的路径
                if (dwgInstance != null)
                {
                    // The path is only recorded for a linked DWG that has an external file
                    // reference; for an imported, non-linked DWG _DwgFullPath keeps whatever value
                    // an earlier pick left there.
                    ExternalFileReference status = ExternalFileUtils.GetExternalFileReference(doc, dwgInstance.GetTypeId());

                    if (dwgInstance.IsLinked && status != null)
                    {
                        //保存路径
                        InstanceBuilder._DwgFullPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(status.GetAbsolutePath());
                    }
                }
                //transform保存
                GeometryObject geoObject = element.GetGeometryObjectFromReference(reference);
                // The graphics style of the picked geometry object identifies its CAD layer. If
                // the object carries no style, the cast yields null, nothing is hidden and an
                // empty list is returned.
                GraphicsStyle graphics = doc.GetElement(geoObject.GraphicsStyleId) as GraphicsStyle;
                ImportInstance dwg = element as ImportInstance;
                if (dwg != null)
                {
                    InstanceBuilder._DwgImportInstance = dwg;
                    // The instance transform maps DWG coordinates into model coordinates; it is
                    // stored so later steps can place elements from CAD geometry.
                    InstanceBuilder._DwgTrans = dwg.GetTransform();
                }
                if (graphics != null)
                {
                    // The style is added before the transaction runs, so it is returned even when
                    // hiding it fails and the transaction rolls back.
                    Graphslist.Add(graphics);
                    // Changing category visibility needs an open transaction. Regenerate makes the
                    // view reflect the hidden layer before the transaction ends, so the next pick
                    // no longer lands on it.
                    Transaction t = new Transaction(doc, Constant.CTrans);
                    try
                    {
                        t.Start();
                        // GraphicsStyleCategory is the category for this one layer, so only that
                        // layer is hidden, and only in the active view.
                        graphics.GraphicsStyleCategory.set_Visible(uiDoc.ActiveView, false);
                        doc.Regenerate();
                        t.Commit();
                    }
                    catch (Exception e)
                    {
                        t.RollBack();
                    }
                }
            }
            return Graphslist;
        }

        /// <summary>
        /// 选择图形线
        /// </summary>
        /// <param name="pointList">选择线的点的信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<GraphicsStyle> SelectCadLines(string hintString, UIApplication uiApplication,ref List<XYZ> pointList)
        {
            // Works like the overload without points, and additionally appends the picked point to
            // pointList. pointList must not be null. A point is added only together with a style,
            // so a caller collecting styles and points over repeated calls keeps the two sequences
            // aligned.
            var uiDoc = uiApplication.ActiveUIDocument;
            var doc = uiDoc.Document;
            var selection = uiDoc.Selection;
            List<GraphicsStyle> Graphslist = new List<GraphicsStyle>();
            Reference reference = selection.PickObject(ObjectType.PointOnElement,
                        SelFilter.GetElementFilter(typeof(ImportInstance)), hintString);
            if (reference != null)
            {
                Element element = doc.GetElement(reference);
                ImportInstance dwgInstance = element as ImportInstance;
                //保存dwg文件的路径
                if (dwgInstance != null)
                {
                    ExternalFileReference status = ExternalFileUtils.GetExternalFileReference(doc, dwgInstance.GetTypeId());

                    if (dwgInstance.IsLinked && status != null)
                    {
                        //保存路径
                        InstanceBuilder._DwgFullPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(status.GetAbsolutePath());
                    }
                }
                //transform保存
                GeometryObject geoObject = element.GetGeometryObjectFromReference(reference);
                GraphicsStyle graphics = doc.GetElement(geoObject.GraphicsStyleId) as GraphicsStyle;
                ImportInstance dwg = element as ImportInstance;
                if (dwg != null)
                {
                    InstanceBuilder._DwgImportInstance = dwg;
                    InstanceBuilder._DwgTrans = dwg.GetTransform();
                }
                if (graphics != null)
                {
                    Graphslist.Add(graphics);
                    // GlobalPoint is the picked location in model coordinates, on the CAD geometry
                    // itself.
                    pointList.Add(reference.GlobalPoint);
                    Transaction t = new Transaction(doc, Constant.CTrans);
                    try
                    {
                        t.Start();
                        graphics.GraphicsStyleCategory.set_Visible(uiDoc.ActiveView, false);
                        doc.Regenerate();
                        t.Commit();
                    }
                    catch (Exception e)
                    {
                        t.RollBack();
                    }
                }
            }
            return Graphslist;
        }

        /// <summary>
        /// 拾取一个点ff
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Tuple<string, string>> SelectCadPoint(List<Tuple<string, string>> list, string hintString, UIApplication uiApplication)
        {
            // Appends one labelled entry per picked point and returns the same list it was given.
            // The label is "点" followed by the 1-based position, and the value is "X;Y" in
            // internal units formatted with the current culture; Z is dropped. For example, with
            // two entries already present, picking (10.5, 3) adds ("点3", "10.5;3"). A cancelled
            // pick throws rather than returning null.
            var uiDoc = uiApplication.ActiveUIDocument;

            XYZ point = uiDoc.Selection.PickPoint(hintString);
            if (point != null)
            {
                int count = list.Count;
                list.Add(new Tuple<string, string>("点" + (count + 1).ToString(), point.X.ToString() + ";" + (point.Y.ToString())));
            }

            return list;
        }
        /// <summary>
        /// 显示之前隐藏的图层
        /// </summary>
        /// <param name="layerGraphList">要显示的图层集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowHiddenLayers(UIApplication uiapplication, List<GraphicsStyle> layerGraphList)
        {
            // A null or empty list does nothing and opens no transaction.
            if (layerGraphList != null && layerGraphList.Count > 0)
            {
                var failOptions = new Transaction(uiapplication.ActiveUIDocument.Document, "ShowLayer");
                // The preprocessor is attached to this transaction's failure handling before
                // Start, so it takes part when Commit processes failures.
                MyFailuresPreprocessor failPreprocessor = new MyFailuresPreprocessor();
                failOptions.GetFailureHandlingOptions().SetFailuresPreprocessor(failPreprocessor);
                failOptions.Start();
                foreach (GraphicsStyle gs in layerGraphList)
                {
                    // Each layer is shown on its own inside the single transaction; an exception
                    // on one layer is swallowed and the remaining layers are still processed
                    // before the one Commit.
                    try
                    {
                        gs.GraphicsStyleCategory.set_Visible(uiapplication.ActiveUIDocument.ActiveView, true);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                failOptions.Commit();
            }
        }

        /// <summary>
        /// 取得CURRENTLEVEL的上一楼层
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetUpLevel(Autodesk.Revit.DB.Document document, Level currentLevel)
        {
            // Collects every level in the document, including currentLevel itself, whose offset is
            // 0.
            FilteredElementCollector levelCollector = new FilteredElementCollector(document);
            IList<Element> levels =
                levelCollector
                    .WherePasses(new ElementClassFilter(typeof(Level)))
                    .ToElements();
            // Keyed by elevation offset, so levels at exactly the same height collapse to
            // whichever one was collected first.
            Hashtable ht = new Hashtable();
            foreach (Element e in levels)
            {
                Level level = e as Level;
                double heightOff = level.Elevation - currentLevel.Elevation;
                if (!ht.Contains(heightOff))
                    ht.Add(heightOff, level);
            }

            ArrayList array = new ArrayList(ht.Keys);
            // Worked example: with levels at -3, 0, 3 and 6 relative to currentLevel, the sorted
            // offsets are -3, 0, 3, 6. The first positive offset is 3, so that level is returned.
            // Offset 0 is currentLevel itself or a level at the same height, and is skipped.
            array.Sort();

            // Scans the ascending offsets for the first one above zero, which is the nearest
            // higher level.
            int n = 0;
            for (; n < array.Count; n++)
            {
                if (double.Parse(array[n].ToString()) > 0.0)
                    break;
            }
            // When no level lies above, currentLevel itself is returned instead of null, so
            // callers see "same level" for the top storey.
            if (n == array.Count)
            {
                return currentLevel;
            }
            return ht[array[n]] as Level;
        }

        /// <summary>
        /// 取得CURRENTLEVEL的下一楼层
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetDownLevel(Autodesk.Revit.DB.Document document, Level currentLevel)
        {
            // Mirror of GetUpLevel. Offsets are sorted and then reversed into descending order, so
            // the first negative one is the nearest lower level. Example: offsets -3, 0, 3 become
            // 3, 0, -3, and the level at -3 is returned. With nothing below, currentLevel is
            // returned.
            FilteredElementCollector levelCollector = new FilteredElementCollector(document);
            IList<Element> levels =
                levelCollector
                    .WherePasses(new ElementClassFilter(typeof(Level)))
                    .ToElements();
            Hashtable ht = new Hashtable();
            foreach (Element e in levels)
            {
                Level level = e as Level;
                double heightOff = level.Elevation - currentLevel.Elevation;
                if (!ht.Contains(heightOff))
                    ht.Add(heightOff, level);
            }

            ArrayList array = new ArrayList(ht.Keys);
            array.Sort();
            array.Reverse();

            int n = 0;
            for (; n < array.Count; n++)
            {
                if (double.Parse(array[n].ToString()) < 0.0)
                    break;
            }
            if (n == array.Count)
            {
                return currentLevel;
            }
            return ht[array[n]] as Level;
        }



        /// <summary>
        /// 取得CURRENTLEVEL
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetCurrentLevel(Autodesk.Revit.DB.Document document)
        {
            // Returns the level matching the active view's GenLevel. Views without an associated
            // level, such as 3D views, have a null GenLevel, so the result is null for them.
            FilteredElementCollector levelCollector = new FilteredElementCollector(document);
            IList<Element> levels =
                levelCollector
                    .WherePasses(new ElementClassFilter(typeof(Level)))
                    .ToElements();

            Level curLevel = null;
            foreach (Element e in levels)
            {
                Level level = e as Level;
                if ((document.ActiveView.GenLevel != null) &&
                     (document.ActiveView.GenLevel.Id == level.Id))
                {
                    curLevel = level;
                    break;
                }
            }
            return curLevel;
        }


        /// <summary>
        /// 判断墙是否是TOP Level
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsTopLevel(Autodesk.Revit.DB.Document document, Wall wall, Level level_current, Level level_up)
        {
            // True when the wall's base sits at or below the current level and its top reaches the
            // upper level, within a small tolerance. The wall must have a base constraint level,
            // because its elevation is read without a null check.
            double currentLevelElevation = level_current.Elevation;
            double upLevelElevation = level_up.Elevation;
            ElementId currentLevelId = level_current.Id;
            ElementId upLevelId = level_up.Id;

            Level baseLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
            double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

            Level topLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
            double topOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
            double unConnetHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();

            // The tolerance is given in millimetres and converted to internal units by MathTool.
            double deviation = MathTool.mmToRevit(0.000001);

            var upresult = false;
            // When the upper level equals the current one, as GetUpLevel returns for the top
            // storey, the top condition counts as met.
            if (currentLevelId == upLevelId)
            {
                upresult = true; //判断为上层墙体
            }
            else if (topLevel == null)
            {
                // For an unconnected top, the wall top is taken as base level elevation plus
                // base offset plus unconnected height. It must reach the upper level by at least
                // 0.001 internal units.
                upresult = unConnetHeight + baseLevel.Elevation + baseOffset - upLevelElevation >= 0.001;  //判断为上层墙体
            }
            else
            {
                // For an attached top, the top elevation is the top level plus top offset.
                // Example: current 0, up 10 ft, base at level 0 with offset 0, top at level 10
                // with offset 0 gives 10 >= 10 - tolerance, and the base check 0 <= 0 + tolerance,
                // so the result is true.
                upresult = (topLevel.Elevation + topOffset >= upLevelElevation - deviation);   //判断为上层墙体
            }


            // The base must not start above the current level by more than the tolerance.
            var downresult =  baseLevel.Elevation + baseOffset <= currentLevelElevation + deviation;     //判断为当前层或者下
            return upresult && downresult;
        }


       
        /// <summary>
        /// 判断墙是否是BotToom Level
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsBaseLevel(Autodesk.Revit.DB.Document document, Wall wall, Level level_current, Level level_down)
        {
            // Same structure as CheckIsTopLevel, but the top of the wall is compared with the
            // lower level instead of the upper one: the wall passes when its top reaches at least
            // the lower level and its base is at or below the current level. Example: current 10,
            // down 0, wall from 0 to 10 gives 10 >= 0 and 0 <= 10, so the result is true.
            double currentLevelElevation = level_current.Elevation;
            double downLevelElevation = level_down.Elevation;

            ElementId currentLevelId = level_current.Id;
            ElementId downLevelId = level_down.Id;

            Level baseLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
            double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

            Level topLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
            double topOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
            double unConnetHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();

            double deviation = MathTool.mmToRevit(0.000001);
            var upresult = false;
            // When the lower level equals the current one, as GetDownLevel returns for the lowest
            // storey, the top condition counts as met.
            if (currentLevelId == downLevelId)
            {
                upresult = true; //判断为上层墙体
            }
            else if (topLevel == null)
            {
                // An unconnected top is compared with the lower level using the fixed 0.001
                // internal-unit margin rather than the millimetre tolerance.
                upresult =  unConnetHeight + baseLevel.Elevation + baseOffset - downLevelElevation >= 0.001;  //判断为上层墙体
            }
            else
            {
                upresult =  topLevel.Elevation + topOffset >= downLevelElevation - deviation;   //判断为上层墙体
            }


            var downresult = baseLevel.Elevation + baseOffset <= currentLevelElevation + deviation;     //判断为当前层或者下
            return upresult && downresult;
        }


        /// <summary>
        /// 隐藏可隐藏且和导入实例相同view category图元
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnlyShowCurrentImportIntance(UIDocument uiDocument, ElementId importInsId)
        {
            // Hides, in the active view, the category of every import instance except the one
            // whose id is given. Hiding works by category, so any element sharing one of those
            // categories is hidden too.
            Document doc = uiDocument.Document;
            var activeView = doc.ActiveView;
            //选出导入实例集合
            FilteredElementCollector importInstanceCollector = new FilteredElementCollector(doc);
            IList<Element> importInstanceList =
                importInstanceCollector
                    .WherePasses(new ElementClassFilter(typeof(ImportInstance)))
                    .ToElements();

            if (importInstanceList.Count > 0)
            {
                // Keeps only instances that have a category, are not the instance to keep
                // (compared by integer id), and whose category the view allows to be overridden;
                // the others would fail in SetVisibility.
                importInstanceList = importInstanceList.Where((item) => item.Category != null && item.Id.IntegerValue != importInsId.IntegerValue && activeView.IsCategoryOverridable(item.Category.Id)).ToList();
            }

            if (importInstanceList.Count > 0)
            {
                // All categories are hidden in one transaction; any exception rolls back every
                // change and is swallowed, leaving the view as it was.
                Transaction hideTran = new Transaction(doc, "Only Show One Import Instance");
                try
                {
                    hideTran.Start();
                    foreach (Element e in importInstanceList)
                    {
                        activeView.SetVisibility(e.Category, false);
                    }
                    hideTran.Commit();
                }
                catch
                {
                    hideTran.RollBack();
                }
            }
        }

        /// <summary>
        /// 该文件已链接且其图层在当前视图中被隐藏时，重新显示该链接实例并返回它；否则返回null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportInstance ShowLinkedImportInstance(Document doc, string filePath)
        {
            // Scans the instances linked from filePath. The first one whose category is hidden in
            // the active view gets that category shown in its own transaction and is returned. If
            // every match is already visible, or none match, nothing changes and null is returned.
            Autodesk.Revit.DB.View activeView = doc.ActiveView;
            foreach (ImportInstance instance in GetLinkedImportInstances(doc, filePath))
            {
                if (instance.Category != null && !activeView.GetVisibility(instance.Category))
                {
                    Transaction showTran = new Transaction(doc, "显示链接CAD");
                    showTran.Start();
                    activeView.SetVisibility(instance.Category, true);
                    showTran.Commit();
                    return instance;
                }
            }

            return null;
        }

        /// <summary>
        /// 文档中链接自该文件的导入实例
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ICollection<ElementId> CheckLinkedImportInstanceExistInfo(Document doc, string filePath)
        {
            // Materialises the lazy sequence, so the collector runs once; an empty list means no
            // linked instance uses that file.
            return GetLinkedImportInstances(doc, filePath).Select(instance => instance.Id).ToList();
        }

        private static IEnumerable<ImportInstance> GetLinkedImportInstances(Document doc, string filePath)
        {
            // Lazily yields linked import instances whose external file resolves to filePath. The
            // path is resolved the same way SelectCadLines stores _DwgFullPath, and compared
            // case-insensitively, so a stored path matches here.
            foreach (ImportInstance instance in new FilteredElementCollector(doc).OfClass(typeof(ImportInstance)))
            {
                // Instances that are imported rather than linked get no reference and are skipped.
                ExternalFileReference reference = instance.IsLinked ? ExternalFileUtils.GetExternalFileReference(doc, instance.GetTypeId()) : null;
                if (reference != null && string.Equals(ModelPathUtils.ConvertModelPathToUserVisiblePath(reference.GetAbsolutePath()), filePath, StringComparison.OrdinalIgnoreCase))
                {
                    yield return instance;
                }
            }
        }

        /// <summary>
        /// 取得图元的截面曲线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CurveArray> GetElementCurveArray(Element element)
        {
            // Builds one CurveArray per downward-facing planar face found in the element's solids,
            // taking solids directly in the geometry and solids inside geometry instances.
            // Geometry is read at Medium detail without references. An element with no such face
            // gives an empty list.
            List<CurveArray> faceCAList = new List<CurveArray>();

            Options geomOption = new Options();
            geomOption.ComputeReferences = false;
            geomOption.DetailLevel = ViewDetailLevel.Medium;

            GeometryElement geomElem = element.get_Geometry(geomOption);
            Face curFace = null;
            List<Face> cflist = new List<Face>();

            var geoCount = geomElem.Count();

            foreach (var geoObj in geomElem)
            {
                // The list is reset for each top-level geometry object, so faces of one object are
                // not converted again for the next.
                cflist = new List<Face>();
                if (geoObj is Solid)
                {
                    cflist = GetSolidFaces(geoObj as Solid);
                }
                else if (geoObj is GeometryInstance)
                {
                    // GetInstanceGeometry returns the nested solids already transformed into model
                    // coordinates, so all faces share one coordinate system.
                    foreach (var geoObj2 in (geoObj as GeometryInstance).GetInstanceGeometry())
                    {
                        if (geoObj2 is Solid)
                        {
                            Solid solid = geoObj2 as Solid;
                            // Solids without faces are skipped.
                            if (solid.Faces.Size > 0)
                            {
                                cflist.AddRange(GetSolidFaces(solid));
                                if (curFace != null) break;
                            }
                        }
                    }
                }

                if (cflist.Count != 0)
                {
                    foreach (Face cf in cflist)
                    {
                        CurveArray faceCA = new CurveArray();
                        faceCA = GetFaceCurveArray(cf);
                        faceCAList.Add(faceCA);
                    }
                }
            }

            return faceCAList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Face> GetSolidFaces(Solid solid)
        {
            // Keeps planar faces whose normal is nearly vertical and points down, meaning X and Y
            // below 0.01 in magnitude and Z negative. Example: (0, 0, -1) and (0.005, 0, -0.99)
            // are kept, while (0, 0, 1) and any curved face are dropped.
            List<PlanarFace> planeFaceList = new List<PlanarFace>();
            foreach (Face cf in solid.Faces)
            {
                PlanarFace pf = cf as PlanarFace;
                if (null != pf)
                {
                    if (Math.Abs(pf.FaceNormal.X) < 0.01 && Math.Abs(pf.FaceNormal.Y) < 0.01 && pf.FaceNormal.Z < 0.0)
                    {
                        planeFaceList.Add(pf);
                    }
                }
            }

            return planeFaceList.Cast<Face>().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static CurveArray GetFaceCurveArray(Face face)
        {
            // Appends the edges of every loop of the face, outer and inner, into one flat array in
            // loop order, so holes are not separated from the outline. A null face gives an empty
            // array.
            CurveArray boundaryCA = new CurveArray();
            if (face != null)
            {
                foreach (EdgeArray loop in face.EdgeLoops)
                {
                    foreach (Edge edge in loop)
                    {
                        boundaryCA.Append(edge.AsCurve());
                    }
                }
            }
            return boundaryCA;
        }


        /// <summary>
        /// 按名字整列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SortByName<T>(T[] items)
        {
            // Sorts the array in place in ascending order by its public Name property, read
            // through reflection. T must expose Name with a non-null value. Each pair (i, j > i)
            // is swapped whenever the comparison says items[i] comes after items[j], using
            // n·(n-1)/2 comparisons.
            int count = items.Length;

            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    var pi = typeof(T).GetProperty("Name");
                    string x = pi.GetValue(items[i], null).ToString();//得到第一个值
                    string y = pi.GetValue(items[j], null).ToString();//得到第二个值
                    if (ComareFirstNumInStr(x, y, false, System.Globalization.CultureInfo.InvariantCulture) > 0)
                    {
                        var temp = items[i];
                        items[i] = items[j];
                        items[j] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// 先比较末尾数字之前的字符，相同时再比较末尾的数字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int ComareFirstNumInStr(string former, string latter, bool ignoreCase, System.Globalization.CultureInfo culture)
        {
            // Every "DWG-" occurrence is removed and whitespace trimmed before comparing, so
            // "DWG-A2" and "A2" compare equal.
            former = former.Replace("DWG-", "");
            latter = latter.Replace("DWG-", "");
            former = former.Trim();
            latter = latter.Trim();

            int lenFormerOutSideNumStr = former.Length;
            int lenLatterOutSideNumStr = latter.Length;

            int firstFromLastWithNoNumberCount = 0;
            // Counts the run of trailing numeric characters; char.IsNumber also accepts non-ASCII
            // digits.
            for (int i = former.Count() - 1; i >= 0; i--)
            {
                if (!char.IsNumber(former.ElementAt(i)))
                {
                    break;
                }
                firstFromLastWithNoNumberCount = firstFromLastWithNoNumberCount + 1;
            }
            int secondFromLastWithNoNumberCount = 0;
            for (int i = latter.Count() - 1; i >= 0; i--)
            {
                if (!char.IsNumber(latter.ElementAt(i)))
                {
                    break;
                }
                secondFromLastWithNoNumberCount = secondFromLastWithNoNumberCount + 1;
            }

            // When both names consist only of digits, including both being empty, they are
            // compared as invariant-culture text, so "10" sorts before "9".
            if (lenFormerOutSideNumStr == firstFromLastWithNoNumberCount && lenLatterOutSideNumStr == secondFromLastWithNoNumberCount)
            {
                return String.Compare(former, latter, false, System.Globalization.CultureInfo.InvariantCulture);
            }

            // A name made only of digits sorts before any name that has a non-digit part, and the
            // next check gives the reverse case.
            if (lenFormerOutSideNumStr == firstFromLastWithNoNumberCount && lenLatterOutSideNumStr > secondFromLastWithNoNumberCount)
            {
                return -1;
            }
            if (lenLatterOutSideNumStr == secondFromLastWithNoNumberCount && lenFormerOutSideNumStr > firstFromLastWithNoNumberCount)
            {
                return 1;
            }

            // The parts before the trailing digits are compared first, with invariant culture and
            // case-sensitively.
            string formerStrLeft = former.Substring(0, lenFormerOutSideNumStr - firstFromLastWithNoNumberCount);
            string latterStrLeft = latter.Substring(0, lenLatterOutSideNumStr - secondFromLastWithNoNumberCount);

            int comareValue = String.Compare(formerStrLeft, latterStrLeft, false, System.Globalization.CultureInfo.InvariantCulture);
            if (comareValue < 0)
            {
                return -1;
            }
            else if (comareValue > 0)
            {
                return 1;
            }

            //这里已经表明前面的比较都相等
            string outSideNumStrFormer = former.Substring(lenFormerOutSideNumStr - firstFromLastWithNoNumberCount, firstFromLastWithNoNumberCount);
            string outSideNumStrLatter = latter.Substring(lenLatterOutSideNumStr - secondFromLastWithNoNumberCount, secondFromLastWithNoNumberCount);

            if (outSideNumStrFormer == "")
                outSideNumStrFormer = "0";

            if (outSideNumStrLatter == "")
                outSideNumStrLatter = "0";
            // A digit run too long for Int32, or made of characters Convert.ToInt32 rejects,
            // throws and is treated as equal (0).
            try
            {
                int comareValueInt = Convert.ToInt32(outSideNumStrFormer);
                int comareValueLat = Convert.ToInt32(outSideNumStrLatter);
                if (comareValueInt > comareValueLat)
                {
                    return 1;
                }
                else if (comareValueInt < comareValueLat)
                {
                    return -1;
                }
                else if (comareValueInt == comareValueLat)
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// 替换字符名称
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceWallNameWithNewWidth(string oldName, string newWitdh)
        {
            // Result used when the name has no hyphen, or has no digits right before its first
            // hyphen: "Wall200" with "240" gives "Wall200_240".
            string newName = oldName + "_" + newWitdh;

            if (!oldName.Contains("-"))
            {
                return newName;
            }
            else
            {
                int totleLen = oldName.Length;

                // Only the first hyphen counts; the text before it is scanned for trailing digits,
                // which are replaced by the new width.
                int index = oldName.IndexOf("-");

                string tempstr1 = oldName.Substring(0, index);

                string tempstr2 = oldName.Substring(index, totleLen - index);

                int tempstr1Len = tempstr1.Length;

                int lastCount = 0;
                // Counts trailing characters that int.Parse accepts as a single digit and stops at
                // the first one that throws. Example: "WALL200-Concrete" with "240" gives
                // "WALL240-Concrete", while "Wall-X" has none and gives "Wall-X_240".
                for (int i = tempstr1Len - 1; i >= 0; i--)
                {
                    char ch = tempstr1[i];
                    try
                    {
                        int.Parse(ch.ToString());
                        lastCount = lastCount + 1;
                    }
                    catch (Exception e)
                    {
                        break;
                    }
                }

                if (lastCount != 0)
                {
                    return tempstr1.Substring(0, tempstr1Len - lastCount) + newWitdh + tempstr2;
                }
                else
                    return newName;
            }
        }

        /// <summary>
        /// 获取类型列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFamilyTypeList(Document document, string typeString)
        {
            // Returns display names of types chosen by a fixed keyword; an unrecognised keyword
            // gives an empty list. Some branches call FamilyTool.LoadFamilyFromFamilyName before
            // collecting, so the listed types reflect the document after that call. Category and
            // parameter names are matched as exact strings.
            List<string> familyTypeList = new List<string>();
            if (typeString.Equals("卫浴设施"))
            {
                List<string> want = new List<string>() { "MEP_卫浴设施常规", "外部线", "主线系统类型", "线位置" };
                FamilyTool.LoadFamilyFromFamilyName(document, @"风管管件", true, "", want);

                FilteredElementCollector pipeTypeCollector = new FilteredElementCollector(document);
                pipeTypeCollector.OfClass(typeof(PipeType));
                foreach (PipeType type in pipeTypeCollector)
                {
                    if (type.Category.Name.Equals("管线"))
                    {
                        familyTypeList.Add(type.Name);
                    }
                }
            }
            else if (typeString.Equals("系统类型"))
            {
                FilteredElementCollector pipeSystemTypeCollector = new FilteredElementCollector(document);
                pipeSystemTypeCollector.OfClass(typeof(PipingSystemType));
                foreach (PipingSystemType type in pipeSystemTypeCollector)
                {
                    if (type.Category.Name.Equals("系统类型"))
                    {
                        familyTypeList.Add(type.Name);
                    }
                }
            }
            else if (typeString.Equals("管件类型"))
            {
                //载入管件族和管道附件
                FamilyTool.LoadFamilyFromFamilyName(document, @"管件", true, "", null);
                // Both families are loaded before the collector runs, so symbols from either call
                // are seen.
                FamilyTool.LoadFamilyFromFamilyName(document, @"管道附件", true, "", null);

                FilteredElementCollector pipeFittingSelector = new FilteredElementCollector(document);
                pipeFittingSelector.OfClass(typeof(FamilySymbol));
                foreach (Element e in pipeFittingSelector)
                {
                    FamilySymbol symbol = e as FamilySymbol;
                    if (symbol.Category.Name.Equals("管道附件"))
                    {
                        // Family symbols are listed as "family-type" so that types of different
                        // families with the same type name stay distinct.
                        string name = symbol.Family.Name + "-" + symbol.Name;
                        familyTypeList.Add(name);
                    }
                }
            }
            else if (typeString.Equals("上升带"))
            {
                //载入管件族
                FamilyTool.LoadFamilyFromFamilyName(document, @"管件", true, "", null);

                FilteredElementCollector pipeFittingSelector = new FilteredElementCollector(document);
                pipeFittingSelector.OfClass(typeof(FamilySymbol));
                foreach (Element e in pipeFittingSelector)
                {
                    FamilySymbol symbol = e as FamilySymbol;
                    if (symbol.Category.Name.Equals("管道附件"))
                    {
                        // Only families whose name contains this text are kept, and the output
                        // uses a fixed prefix plus the type name; the family name itself is
                        // dropped.
                        if (symbol.Family.Name.Contains(@"上行"))
                        {
                            familyTypeList.Add(@"上行-" + symbol.Name);
                        }
                    }
                }
            }
            else if (typeString.Equals("下降带"))
            {
                //载入管道附件
                FamilyTool.LoadFamilyFromFamilyName(document, @"管道附件", true, "", null);

                FilteredElementCollector pipeFittingSelector = new FilteredElementCollector(document);
                pipeFittingSelector.OfClass(typeof(FamilySymbol));
                foreach (Element e in pipeFittingSelector)
                {
                    FamilySymbol symbol = e as FamilySymbol;
                    if (symbol.Category.Name.Equals("管道附件"))
                    {
                        if (symbol.Family.Name.Contains(@"下行"))
                        {
                            familyTypeList.Add(@"下行-" + symbol.Name);
                        }
                    }
                }
            }
            else if (typeString.Equals("喷头"))
            {
                FilteredElementCollector sprinklerSelector = new FilteredElementCollector(document);
                sprinklerSelector.OfClass(typeof(FamilySymbol));
                foreach (Element e in sprinklerSelector)
                {
                    FamilySymbol symbol = e as FamilySymbol;
                    if (symbol.Category.Name.Equals("喷头"))
                    {
                        familyTypeList.Add(symbol.Family.Name + "-" + symbol.Name);
                    }
                }
            }
            else if (typeString.Equals("设备类型"))
            {
                FilteredElementCollector equipmentSelector = new FilteredElementCollector(document);
                equipmentSelector.OfClass(typeof(FamilySymbol));
                foreach (Element e in equipmentSelector)
                {
                    FamilySymbol symbol = e as FamilySymbol;
                    if (symbol.Category.Name.Equals("机械设备"))
                    {
                        string name = symbol.Family.Name + "-" + symbol.Name;
                        familyTypeList.Add(name);
                    }
                }
            }

            // A separate if-chain, but the keywords are all distinct, so at most one branch in
            // either chain runs for a given typeString.
            if (typeString.Equals("风管类型"))
            {
                FamilyTool.LoadFamilyFromFamilyName(document, @"MEP_风管常规", true, "", null);
                FilteredElementCollector ductTypeCollector = new FilteredElementCollector(document);
                ductTypeCollector.OfClass(typeof(DuctType));
                foreach (DuctType type in ductTypeCollector)
                {
                    if (type.Category.Name.Equals("管道类型"))
                    {
                        string s = type.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).AsString();
                        familyTypeList.Add(s + "-" + type.Name);
                    }
                }
            }
            else if (typeString.Equals("风系统类型"))
            {
                FilteredElementCollector ductSystemTypeCollector = new FilteredElementCollector(document);
                ductSystemTypeCollector.OfClass(typeof(MechanicalSystemType));
                foreach (MechanicalSystemType type in ductSystemTypeCollector)
                {
                    // Mechanical system types are filtered by their SYMBOL_NAME_PARAM value rather
                    // than by category name.
                    if (type.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).AsString().Equals("风系统类型"))
                    {
                        familyTypeList.Add(type.Name);
                    }
                }
            }
            else if (typeString.Equals("桥架类型"))
            {
                FamilyTool.LoadFamilyFromFamilyName(document, @"MEP_电缆桥架常规", true, "", null);
                FilteredElementCollector cableTrayTypeCollector = new FilteredElementCollector(document);
                cableTrayTypeCollector.OfClass(typeof(CableTrayType));
                foreach (CableTrayType type in cableTrayTypeCollector)
                {
                    if (type.Category.Name.Equals("线缆桥架类型"))
                    {
                        string s = type.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).AsString();
                        familyTypeList.Add(s + "-" + type.Name);
                    }
                }
            }

            return familyTypeList;
        }


        /// <summary>
        /// Extension method: returns the first entry containing "2---", or else the first entry.
        /// The first entry is read before the scan, so an empty list throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTypeName(this List<string> typeList)
        {
            string typeName = typeList[0];
            foreach (string str in typeList)
            {
                if (str.Contains("2---"))
                {
                    typeName = str;
                    break;
                }
            }

            return typeName;
        }

        /// <summary>
        /// Prefers the entry containing the family name MEP_卫浴设施常规, or else the first entry. An empty
        /// list throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NeedPipeLineType(this List<string> pipeLineList)
        {
            foreach (string str in pipeLineList)
            {
                if (str.Contains("MEP_卫浴设施常规"))
                {
                    return str;
                }
            }

            return pipeLineList[0];
        }

        /// <summary>
        /// Returns the first entry containing either marker text, or else the first entry; an empty
        /// list throws. Unlike GetTypeName, this is not an extension method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NeedUpSpreadType(List<string> upSpreadList)
        {
            foreach (string str in upSpreadList)
            {
                if (str.Contains("上行") || str.Contains("上升"))
                {
                    return str;
                }
            }

            return upSpreadList[0];
        }

        /// <summary>
        /// Same rule as NeedUpSpreadType with the downward marker texts; an empty list throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NeedDownSpreadType(List<string> downSpreadList)
        {
            foreach (string str in downSpreadList)
            {
                if (str.Contains("下行") || str.Contains("下降"))
                {
                    return str;
                }
            }

            return downSpreadList[0];
        }


        /// <summary>
        /// Floor height of the active view's level in millimetres, rounded up to a whole number.
        /// For example, 3000.2 mm gives 3001, while 4000 mm, which comes back from feet a hair
        /// above, stays 4000. When there is no current level, or no higher level,
        /// 4000 mm is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLevelHeight(Document document)
        {
            // Uses LevelTool here rather than the level helpers in this class.
            var currentLevel = LevelTool.GetCurrentLevel(document);
            var upLevel = LevelTool.GetUpLevel(document, currentLevel, 0d);
            double Height;
            if (currentLevel == null || upLevel == null || currentLevel.Equals(upLevel))
            {
                Height = MathTool.mmToRevit(4000d);
            }
            else
            {
                // The difference is in internal units; it is converted to millimetres, rounded to
                // six decimals to remove conversion noise and only then rounded up, and the
                // whole-number result is returned as a double.
                Height = upLevel.Elevation - currentLevel.Elevation;
            }
            //数值向上取整
            return (int)Math.Ceiling(Math.Round(MathTool.RevitTomm(Height), 6));
        }

    }
}

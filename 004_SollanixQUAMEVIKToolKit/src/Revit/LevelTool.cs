/*
 * Reads the levels of a Revit document in ascending order of elevation and answers questions about
 * them: the level of the active view, the level above or below a given level, the level nearest a
 * height, and the levels around a height. Most queries call GetAllLevels again and use its
 * ascending order, so the list entries just before and after a level are the next lower and next
 * higher levels. Each of these calls collects the document's levels afresh. The class also checks
 * whether a view counts as a plan view, optionally allowing sections, elevations or locked 3D
 * views and showing a message box when it refuses. It also creates levels with a given name and
 * type.
 */
using Autodesk.Revit.DB;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 楼层工具
    /// </summary>
    public static class LevelTool
    {
        /// <summary>
        /// 获得当前文档所有楼层
        /// </summary>
        /// <param name="curDoc"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Level> GetAllLevels(this Document curDoc)
        {
            // The collector is filtered to Level elements, so the cast at the add step yields a
            // Level for each collected item.
            FilteredElementCollector levelCollect = new FilteredElementCollector(curDoc);
            levelCollect.OfClass(typeof(Level));
            List<Level> levels = new List<Level>();
            foreach (Element item in levelCollect.ToElements())
            {
                levels.Add(item as Level);
            }
            //按照所有楼层高程对楼层进行排序
            levels.Sort(LevelElevaComparison);
            // The returned list is in ascending order of elevation, which GetDownLevel, GetUpLevel
            // and GetCurLevelHeight rely on. A document with no levels gives an empty list, not
            // null. List.Sort is not stable, so levels with equal elevation end up in no fixed
            // relative order.
            return levels;
        }

        /// <summary>
        /// 获得所有楼层类型
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<LevelType> GetAllLevelTypes(Document document)
        {
            // Unlike GetAllLevels, the level types are returned in collector order without
            // sorting, and this method is not an extension method.
            FilteredElementCollector levelTypeCollect = new FilteredElementCollector(document);
            levelTypeCollect.OfClass(typeof(LevelType));
            List<LevelType> levelTypes = new List<LevelType>();
            foreach (Element item in levelTypeCollect.ToElements())
            {
                levelTypes.Add(item as LevelType);
            }
            return levelTypes;
        }

        /// <summary>
        /// 获得指定楼层的层高
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="curLevel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetCurLevelHeight(Document curDoc, Level curLevel)
        {
            // GetUpLevel is called with the default filterHeight of 0, so any next higher level
            // counts, even one at the same elevation.
            var upLevel = GetUpLevel(curDoc, curLevel);
            if (upLevel == null)
            {
                // When there is no level above (curLevel is the top level, or its id is not found
                // among the document's levels), a fixed height of MathTool.mmToRevit(4000) is
                // returned instead.
                return MathTool.mmToRevit(4000);
            }
            else
            {
                // The height is the elevation gap to the next level. For example, levels at
                // elevations 10 and 13.5 give 3.5, in the same units as Elevation.
                return (upLevel.Elevation - curLevel.Elevation);
            }
        }

        /// <summary>
        /// 获得活动视图当前所在的楼层
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetCurrentLevel(Document document)
        {
            // The method walks the sorted list and compares each level's Id.IntegerValue with that
            // of the active view's GenLevel. A view whose GenLevel is null never matches, so it
            // gets null.
            IList<Level> allLevels = GetAllLevels(document);
            if (allLevels != null && allLevels.Count > 0)
            {
                foreach (Level item in allLevels)
                {
                    if (document.ActiveView.GenLevel != null && document.ActiveView.GenLevel.Id.IntegerValue == item.Id.IntegerValue)
                    {
                        return item;
                    }
                }
            }
            // Also reached when the document has no levels at all.
            return null;
        }

        /// <summary>
        /// 获取当前平面楼层（平面视图对应的楼层）（应用于单层计算）
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetCurrentPlanViewLevel(Document document)
        {
            try
            {
                // When the active view has no GenLevel, the property access throws, and the catch
                // turns that, or any other exception, into null. Otherwise the level is fetched
                // directly by its id, without collecting all the levels.
                return document.GetElement(document.ActiveView.GenLevel.Id) as Level;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获得指定楼层的下一个楼层
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="curLevel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetDownLevel(Document curDoc, Level curLevel)
        {
            // Relies on the ascending sort from GetAllLevels, so the entry just before curLevel is
            // the next lower level by elevation.
            List<Level> allLevels = GetAllLevels(curDoc);
            for (int i = 0; i < allLevels.Count; i++)
            {
                if (allLevels[i].Id.IntegerValue == curLevel.Id.IntegerValue)
                {
                    // The lowest level has no level below it.
                    if (i == 0)
                    {
                        return null;
                    }
                    return allLevels[i - 1];
                }
            }
            // Reached when curLevel's id is not among the document's levels.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetLevelByName(Document curDoc, string levelName)
        {
            var allLevels = GetAllLevels(curDoc);
            // Returns the first level, in ascending order of elevation, whose Name equals
            // levelName under ordinal, case-sensitive comparison. Returns null when no level
            // matches, including when levelName is null.
            return allLevels.Find(level => level.Name.Equals(levelName));
        }

        /// <summary>
        /// 初始化找到距离计算高度最近的楼层 2018-03-08
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="dZ"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetMinDistLevel(Document curDoc, double dZ)
        {
            FilteredElementCollector levelCollect = new FilteredElementCollector(curDoc);
            levelCollect.OfClass(typeof(Level));
            // The search starts from a threshold of 1000000, so a level whose elevation differs
            // from dZ by that much or more is never chosen. With no levels, or none within the
            // threshold, the result is null.
            double minApartHght = 1000000;
            Level minApartLevel = null;
            // Levels are visited in collector order, not sorted order, and on a tie the strict
            // less-than keeps the first level found. For example, dZ = 5 with levels at 0, 4 and 9
            // gives distances 5, 1 and 4, so the level at 4 is returned.
            foreach (Level item in levelCollect.ToElements())
            {
                double curApartHght = Math.Abs(dZ - item.Elevation);
                if (curApartHght < minApartHght)
                {
                    minApartHght = curApartHght;
                    minApartLevel = item;
                }
            }
            return minApartLevel;
        }

        /// <summary>
        /// 获得指定高度所在的下方楼层和上方楼层
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="dZ"></param>
        /// <param name="downLevel"></param>
        /// <param name="upLevel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetUpDownLevel(Document curDoc, double dZ, out Level downLevel, out Level upLevel)
        {
            List<Level> allLevels = GetAllLevels(curDoc);
            allLevels.Sort(LevelElevaComparison);
            downLevel = null;
            upLevel = null;
            for (int i = 0; i < allLevels.Count; i++)
            {
                Level level = allLevels[i];
                // A level counts as above dZ when dZ is below its elevation plus a tolerance of
                // MathTool.mmToRevit(1). So a height lying on a level, or within that tolerance
                // above it, takes that level as upLevel. For example, levels at 0, 3 and 6 with dZ
                // = 3 give downLevel at 0 and upLevel at 3.
                if (dZ >= level.Elevation + MathTool.mmToRevit(1))
                {
                    continue;
                }
                else
                {
                    // If dZ is below the lowest level plus the tolerance, there is nothing
                    // underneath, so downLevel is null.
                    if (i == 0)
                    {
                        downLevel = null;
                        upLevel = level;
                        break;
                    }
                    downLevel = allLevels[i - 1];
                    upLevel = level;
                    break;
                }
            }
            // No level lies above dZ, so the highest level becomes downLevel and upLevel stays
            // null.
            if (upLevel == null)
            {
                downLevel = allLevels[allLevels.Count - 1];
                upLevel = null;
            }
        }

        /// <summary>
        /// 获得指定高度下方的所有楼层和上方的所有楼层
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="dZ"></param>
        /// <param name="downLevels"></param>
        /// <param name="upLevels"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetUpDownLevels(Document curDoc, double dZ, out List<Level> downLevels, out List<Level> upLevels)
        {
            List<Level> allLevels = GetAllLevels(curDoc);
            allLevels.Sort(LevelElevaComparison);
            downLevels = new List<Level>();
            upLevels = new List<Level>();
            for (int i = 0; i < allLevels.Count; i++)
            {
                Level level = allLevels[i];
                // Uses the same tolerance test as GetUpDownLevel but places every level in one of
                // the two lists. Both lists keep ascending order, so downLevels ends with the
                // nearest level below and upLevels starts with the nearest level above. For
                // example, levels 0, 3 and 6 with dZ = 3 give downLevels [0] and upLevels [3, 6].
                if (dZ < level.Elevation + MathTool.mmToRevit(1))
                {
                    upLevels.Add(level);
                }
                else
                {
                    downLevels.Add(level);
                }
            }
        }

        /// <summary>
        /// 获得项目管理器下的指定楼层的上一个楼层
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="curLevel"></param>
        /// <param name="filterHeight"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level GetUpLevel(Document curDoc, Level curLevel, double filterHeight = 0)
        {
            List<Level> allLevels = GetAllLevels(curDoc);
            for (int i = 0; i < allLevels.Count; i++)
            {
                if (allLevels[i].Id.IntegerValue == curLevel.Id.IntegerValue)
                {
                    if (i == allLevels.Count - 1)
                    {
                        return null;
                    }
                    // The next level is returned only if it lies at least filterHeight above
                    // curLevel. Otherwise no later entry has curLevel's id, so the method ends
                    // with null rather than moving on to a higher level. For example, levels at 0
                    // and 0.5 with filterHeight 1 give null for the level at 0.
                    if (allLevels[i + 1].Elevation - curLevel.Elevation >= filterHeight)
                    {
                        return allLevels[i + 1];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 目前是否在三维或者平面视图
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="bIsSectionOrElevation">是否允许剖面或立面视图</param>
        /// <param name="bPrompt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPlanView(this Document _doc, bool bIsSectionOrElevation = false, bool bPrompt = true)
        {
            // Passes the active view to the Document, View overload, which refuses 3D views
            // outright. Use the View-only overload to accept locked 3D views.
            return IsPlanView(_doc, _doc.ActiveView, bIsSectionOrElevation, bPrompt);
        }

        /// <summary>
        /// 目前是否在三维或者平面视图
        /// </summary>
        /// <param name="view"></param>
        /// <param name="bIsSectionOrElevation">是否允许剖面或立面视图</param>
        /// <param name="bView3DLock"></param>
        /// <param name="bPrompt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPlanView(View view, bool bIsSectionOrElevation = false, bool bView3DLock = true, bool bPrompt = true)
        {
            // This overload accepts floor, structural, ceiling and area plan views, and other
            // views only as allowed below.
            if (view.ViewType == ViewType.Schedule)
            {
                // Schedules are refused even when sections and elevations are allowed, and no
                // prompt is shown for them.
                return false;
            }
            if (view.ViewType != ViewType.FloorPlan && view.ViewType != ViewType.EngineeringPlan && view.ViewType != ViewType.CeilingPlan && view.ViewType != ViewType.AreaPlan)
            {
                // Section, detail and elevation views pass only when bIsSectionOrElevation is set.
                if (bIsSectionOrElevation)
                {
                    if (view.ViewType == ViewType.Section || view.ViewType == ViewType.Detail || view.ViewType == ViewType.Elevation)
                    {
                        return true;
                    }
                }
                // With bView3DLock false, every remaining view type, 3D views included, is refused
                // with the plan-or-3D prompt.
                if (!bView3DLock)
                {
                    if (bPrompt)
                    {
                        DXMessageBox.Show("提示信息", "请在平面视图或三维视图下执行此功能");
                    }
                    return false;
                }
                // With bView3DLock true, only a 3D view whose orientation is locked passes. An
                // unlocked 3D view, or any other view type, gets the lock prompt instead.
                Autodesk.Revit.DB.View3D view3d = view as Autodesk.Revit.DB.View3D;
                if (view3d != null && view3d.IsLocked)
                {
                    return true;
                }
                if (bPrompt)
                {
                    DXMessageBox.Show("提示信息", "请在锁定视角后执行此功能");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断目前是否在三维或者平面视图
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="view"></param>
        /// <param name="bIsSectionOrElevation">是否允许剖面或立面视图</param>
        /// <param name="bPrompt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPlanView(Document _doc, View view, bool bIsSectionOrElevation = false, bool bPrompt = true)
        {
            if (view.ViewType == ViewType.Schedule)
            {
                return false;
            }
            // Same checks as the View-only overload but with no 3D branch. Any non-plan view
            // outside the allowed section types is refused, with the plan-or-3D prompt when
            // bPrompt is set.
            if (view.ViewType != ViewType.FloorPlan && view.ViewType != ViewType.CeilingPlan && view.ViewType != ViewType.EngineeringPlan && view.ViewType != ViewType.AreaPlan)
            {
                if (bIsSectionOrElevation)
                {
                    if (view.ViewType == ViewType.Section || view.ViewType == ViewType.Detail || view.ViewType == ViewType.Elevation)
                    {
                        return true;
                    }
                }
                if (bPrompt)
                {
                    DXMessageBox.Show("提示信息", "请在平面视图或三维视图下执行此功能");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 用于楼层高程的排序
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int LevelElevaComparison(Level first, Level second)
        {
            // Orders levels by ascending Elevation using double.CompareTo. It serves as the
            // Comparison for List.Sort in GetAllLevels and in the up/down lookups.
            return first.Elevation.CompareTo(second.Elevation);
        }

        /// <summary>
        /// Creates a level at the given elevation and then, when given, sets its name through the
        /// DATUM_TEXT parameter and its type through ELEM_FAMILY_AND_TYPE_PARAM. Level.Create
        /// changes the document, so the caller needs an open transaction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Level CreateLevel(Document document, string name, double elevation, ElementId levelTypeId)
        {
            Level result = null;
            try
            {
                // A null document returns null without creating anything.
                if (document != null)
                {
                    result = Level.Create(document, elevation);
                    if (result != null)
                    {
                        // A null or empty name keeps the level's default name, and a null
                        // levelTypeId keeps its default type.
                        if (!string.IsNullOrEmpty(name))
                        {
                            Parameter parameter = result.get_Parameter(BuiltInParameter.DATUM_TEXT);
                            if (parameter != null)
                            {
                                parameter.Set(name);
                            }
                        }
                        if (levelTypeId != null)
                        {
                            Parameter parameter = result.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM);
                            if (parameter != null)
                            {
                                parameter.Set(levelTypeId);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
            // Any exception during creation or while setting a parameter is swallowed. The result
            // may then be null, or a created level whose name or type was not applied.
            return result;
        }
    }
}

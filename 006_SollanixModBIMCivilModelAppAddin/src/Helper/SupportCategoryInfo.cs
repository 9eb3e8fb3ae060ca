/*
 * Maps each discipline shown in the UI to the family categories it supports and to the placement
 * modes offered for it. It then turns a chosen mode into the element types and direction used to
 * search for a host. The static table _supportCategorys is the only shared state; lookups search
 * it by UI name or by category name and return null when nothing matches. GetBestFzTypeBySymbol
 * proposes a default mode, IsSelectSymbolFit checks a hosted symbol against a mode, and
 * GetSearchTypes and CanHeightBeEdit work on the mode text alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
    public class SupportCategoryInfo
    {
        /// <summary>
        /// Lookups stop at the first matching entry, so table order decides ties. Each entry lists
        /// categories first and modes second; 风专业 also appears in its own category list.
        /// </summary>
        public static List<SupportCategoryInfo> _supportCategorys = new List<SupportCategoryInfo>()
        {
            new SupportCategoryInfo("建筑专业",
                new List<string>() {"结构基础", "族选载体", "支持体族1", "支持体族2" },
                new List<string>() { "支持体族架底", "楼板侧位置", "楼板侧上表面", "墙板侧位置", "任意"}),
            new SupportCategoryInfo("水专业",
                new List<string>() { "水管"},
                new List<string>() { "风管架侧", "支持体族侧", "风管架面", "任意" }),
            new SupportCategoryInfo("风专业",
                new List<string>() {"风专业", "风管架", "风管一体型流量计" },
                new List<string>() { "管内" }),
            new SupportCategoryInfo("电专业",
                new List<string>() { "电气设备(线盒类)", "电气类别2", "电气类别3", "电气类别4", "电气类别5", "电气类别6", "电气类别7", "电气类别8", "电气类别9"},
                new List<string>() { "支持体族架底", "楼板侧位置", "楼板侧上表面", "墙板侧位置", "任意"}),
        };

        public List<string> _FzTypes = null;
        public List<string> _supportCats = null;
        public string _uiName = null;

        /// <summary>
        /// The second list becomes _supportCats and the third _FzTypes; both lists are stored as
        /// given, not copied.
        /// </summary>
        public SupportCategoryInfo(string name, List<string> supportCategorys, List<string> FzTypes)
        {
            _uiName = name;
            _supportCats = supportCategorys;
            _FzTypes = FzTypes;
        }

        /// <summary>
        /// True for exactly four modes: 墙板侧位置, 风管架面, 支持体族侧 and 任意. Every other value, including
        /// null, empty or unlisted text such as 管内, gives false. For example, 风管架侧 passes the first
        /// four tests, fails the 墙板侧位置 test and then fails the test against 风管架侧.
        /// </summary>
        public static bool CanHeightBeEdit(string strFzType)
        {
            return strFzType != "底面" &&
                    strFzType != "楼板侧上表面" &&
                    strFzType != "楼板侧位置" &&
                    strFzType != "支持体族架底" &&
                    (strFzType == "墙板侧位置" || (strFzType != "风管架底" && strFzType != "风管架侧" &&
                    (strFzType == "风管架面" || strFzType == "支持体族侧" || strFzType == "任意")));
        }

        /// <summary>
        /// Returns empty for a null or empty discipline or a null symbol. 建筑专业, 水专业 and 电专业 get a
        /// fixed mode without the symbol being read. Any other name uses the symbol's placement
        /// info. One-level-based gives 任意, and hosted with host type 1, 2 or 3 gives 墙板侧位置, 楼板侧上表面
        /// or 支持体族架底. Anything else falls through to empty; for example, 风专业 with host type 2 gives
        /// 楼板侧上表面.
        /// </summary>
        public static string GetBestFzTypeBySymbol(string curSelectCat, FamilySymbol familySymbol)
        {
            if (string.IsNullOrEmpty(curSelectCat) || familySymbol == null)
            {
                return string.Empty;
            }
            if (curSelectCat.Equals("建筑专业"))
            {
                return "底面";
            }
            else if (curSelectCat.Equals("水专业"))
            {
                return "风管架侧";
            }
            else if (curSelectCat.Equals("电专业"))
            {
                return "墙板侧位置";
            }
            FamilyPlaceInfo symbolPlaceInfo = TranCadBlock.GetSelectFamilySymbolPlaceInfo(familySymbol);
            if (symbolPlaceInfo._placeType == FamilyPlacementType.OneLevelBased)
            {
                return "任意";
            }
            else if (symbolPlaceInfo._placeType == FamilyPlacementType.OneLevelBasedHosted)
            {
                if (symbolPlaceInfo._iHostType == 1)
                {
                    return "墙板侧位置";
                }
                else if (symbolPlaceInfo._iHostType == 2)
                {
                    return "楼板侧上表面";
                }
                else if (symbolPlaceInfo._iHostType == 3)
                {
                    return "支持体族架底";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Matches the exact UI name with case-sensitive Equals and returns the stored list itself,
        /// so changes the caller makes alter the table. A null or unknown name gives null.
        /// </summary>
        public static List<string> GetSupportCategorys(string catUIName)
        {
            int findIndex = _supportCategorys.FindIndex(categoryInfo => categoryInfo._uiName.Equals(catUIName));
            if (findIndex >= 0)
            {
                return _supportCategorys[findIndex]._supportCats;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetSupportCategorys, returning the entry's mode list instead.
        /// </summary>
        public static List<string> GetFzTypes(string catUIName)
        {
            int findIndex = _supportCategorys.FindIndex(categoryInfo => categoryInfo._uiName.Equals(catUIName));
            if (findIndex >= 0)
            {
                return _supportCategorys[findIndex]._FzTypes;
            }
            return null;
        }

        /// <summary>
        /// 返回放置族时可以放置到的构件类型
        /// </summary>
        /// <param name="strFzType"></param>
        /// <param name="searchVector">搜索方向,默认为Z轴向上</param>
        /// <param name="searchDistance">搜索距离</param>
        /// <returns>可以放置到的构件类型</returns>
        public static List<Type> GetSearchTypes(string strFzType, out XYZ searchVector, out double searchDistance)
        {
            // Defaults are an upward search along Z over 10000 mm. Modes with no branch below,
            // such as 任意 or 管内, keep these defaults and get an empty type list.
            searchVector = XYZ.BasisZ;
            searchDistance = MathTool.mmToRevit(10000);
            List<Type> returnTypes = new List<Type>();

            if (strFzType == "底面")
            {
                returnTypes.Add(typeof(TopographySurface));
                searchDistance = MathTool.mmToRevit(20000);
            }
            else if (strFzType == "楼板侧上表面")
            {
                returnTypes.Add(typeof(Floor));
                searchDistance = MathTool.mmToRevit(8000);
            }
            else if (strFzType == "楼板侧位置")
            {
                returnTypes.Add(typeof(Floor));
                // The only mode that searches downward, and the one with the shortest reach.
                searchVector = -XYZ.BasisZ;
                searchDistance = MathTool.mmToRevit(5000);
            }
            else if (strFzType == "支持体族架底")
            {
                returnTypes.Add(typeof(Ceiling));
                searchDistance = MathTool.mmToRevit(8000);
            }
            else if (strFzType == "墙板侧位置")
            {
                // A wall or any family instance can serve as the host for this mode.
                returnTypes.Add(typeof(Wall));
                returnTypes.Add(typeof(FamilyInstance));
                searchDistance = MathTool.mmToRevit(8000);
            }
            else if (strFzType == "风管架底")
            {
                // The only mode that accepts pipes as well as ducts.
                returnTypes.Add(typeof(Pipe));
                returnTypes.Add(typeof(Duct));
                searchDistance = MathTool.mmToRevit(20000);
            }
            else if (strFzType == "风管架侧")
            {
                returnTypes.Add(typeof(Duct));
                searchDistance = MathTool.mmToRevit(8000);
            }
            else if (strFzType == "风管架面")
            {
                returnTypes.Add(typeof(Duct));
                searchDistance = MathTool.mmToRevit(8000);
            }
            else if (strFzType == "支持体族侧")
            {
                returnTypes.Add(typeof(Duct));
                searchDistance = MathTool.mmToRevit(8000);
            }

            return returnTypes;
        }

        /// <summary>
        /// 返回支反分类的被支持分类
        /// </summary>
        /// <returns></returns>
        public static SupportCategoryInfo GetSupportCategoryInfo(string strFamilyCategoryName)
        {
            // Finds the first discipline whose category list holds the name, compared exactly. A
            // category listed under two disciplines would resolve to the earlier one, and a name
            // no discipline lists gives null.
            int findIndex = _supportCategorys.FindIndex(categoryInfo => categoryInfo._supportCats.Contains(strFamilyCategoryName));
            if (findIndex >= 0)
            {
                return _supportCategorys[findIndex];
            }
            return null;
        }

        /// <summary>
        /// Symbols that are not one-level-based hosted fit every mode. For hosted symbols the host
        /// type must match the mode: 1 needs 墙板侧位置, 2 takes 楼板侧上表面 or 楼板侧位置, 3 needs 支持体族架底, and
        /// any other host type never fits. A mismatch returns false with errorMsg naming _strHost;
        /// host type 2 with 任意, for instance, fails. With host type 1 to 3, a null mode throws,
        /// since Equals is called on it.
        /// </summary>
        public static bool IsSelectSymbolFit(FamilyPlaceInfo symbolPlaceInfo, string strFzType, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (symbolPlaceInfo._placeType != FamilyPlacementType.OneLevelBasedHosted)
            {
                return true;
            }
            bool returnFlag = false;
            if (symbolPlaceInfo._iHostType == 1)
            {
                if (!strFzType.Equals("墙板侧位置"))
                {
                    returnFlag = true;
                }
            }
            else if (symbolPlaceInfo._iHostType == 2)
            {
                if (!strFzType.Equals("楼板侧上表面") && !strFzType.Equals("楼板侧位置"))
                {
                    returnFlag = true;
                }
            }
            else if (symbolPlaceInfo._iHostType == 3)
            {
                if (!strFzType.Equals("支持体族架底"))
                {
                    returnFlag = true;
                }
            }
            else
            {
                returnFlag = true;
            }
            if (returnFlag)
            {
                errorMsg = "请选择【以" + symbolPlaceInfo._strHost + "】为主体的族，否则无法完成支反定位，请选择";
                return false;
            }
            return true;
        }
    }
}

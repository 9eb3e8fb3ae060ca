/*
 * Turns doors and windows recognised from a CAD drawing into editable rows, and then into Revit
 * instances. Init merges incoming parameters that share a name and kind, keeps the merged array in
 * sourceParams, and builds one row per entry in the same order, with sizes read from the name and
 * default bottom heights. BatchChanges edits the selected rows through a dialog. CreateModeling
 * copies each row back into the sourceParams entry at the same index, passing sizes through
 * MathTool.mmToRevit, then creates every entry inside one transaction group. That index pairing
 * holds only while Items still matches what Init built.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Sollanix.QUAMEVIK.ToolKit.Revit;
    using Sollanix.ModBIM.CivilModel.AppAddin.View;
    using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
    using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
    using Sollanix.ModBIM.CivilModel.Utils;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    using DevExpress.Mvvm.DataAnnotations;

    /// <summary>
    /// 门洞窗洞识别视图模型
    /// </summary>
    public class DoorWindowRecognitionViewModel : CadRecognitionBaseViewModel
    {
        /// <summary>
        /// Default door family names. FamilyTool fills this list in Init, and every row shares it
        /// by reference.
        /// </summary>
        private List<string> doorFamilyList;

        /// <summary>
        /// Merged recognition parameters; entry idx belongs to row idx in Items.
        /// </summary>
        private DoorWindowsParam[] sourceParams;

        private List<string> winFamilyList;

        public DoorWindowRecognitionViewModel(Document document, UIApplication uiApplication) : base(document, uiApplication)
        {
            this.doorFamilyList = new List<string>();
            this.winFamilyList = new List<string>();
            this.TitleName = "门窗识别";
        }

        public override bool CreateModeling()
        {
            // Rows are matched to sourceParams by position. A row of another type is skipped,
            // which leaves its entry as recognised.
            for (var idx = 0; idx < this.Items.Count; idx++)
            {
                var item = this.Items[idx] as DoorWinRecognitionViewModelItem;
                if (item == null)
                {
                    continue;
                }

                var param = this.sourceParams[idx];
                param._IsInOrOut = true;
                param._Name = item.Name;
                param._CategoryName = item.Category;
                // isMen follows the row's category text, so a row whose category was switched to 门
                // is built as a door.
                param.isMen = item.Category == "门";
                param._Size._X = MathTool.mmToRevit(item.Width);
                param._Size._Y = MathTool.mmToRevit(item.Height);
                param._Heigth = MathTool.mmToRevit(item.BottomHeight);
                param._SymbolName = item.Family;
                param._bUseSameNameFamilySymbol = true;
            }

            // All doors and windows go into one transaction group, which Assimilate merges into a
            // single undo step. On an exception the group is rolled back and the method returns
            // false.
            var transGroup = new TransactionGroup(this.doc);
            try
            {
                transGroup.Start("建立门窗");

                foreach (var param in this.sourceParams)
                {
                    // An exception from any entry aborts the whole group, so either all entries
                    // are created as one undo step or none are.
                    InstanceBuilder.CreateDoorWindows(this.uiApp, param);
                }

                transGroup.Assimilate();
            }
            catch
            {
                // Only a group that is still open is rolled back; if Start itself failed, there is
                // nothing to undo.
                if (transGroup.GetStatus() == TransactionStatus.Started)
                {
                    transGroup.RollBack();
                }

                return false;
            }

            return true;
        }

        [Command]
        public void BatchChanges(object param)
        {
            // Does nothing unless at least one row is selected, and the height changes below apply
            // only to selected rows.
            if (this.SelectItems.Count > 0)
            {
                var win = new BaseBatchChanges("BaseWindow");
                var vm = new DoorWinBottomViewModel();
                win.DataContext = vm;
                var isok = win.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true applies changes.
                // Prefix, postfix and replace run before the heights, in that order.
                if (isok.HasValue && isok.Value)
                {
                    this.AddPrefix(vm.PrefixData);
                    this.AddPostfix(vm.PostfixData);
                    this.Replace(vm.OriginalData, vm.ReplaceData);
                    this.BatchSetBtmHeight(vm.DoorBtmHeight, vm.WindowSillHeight);
                }
            }
        }

        /// <summary>
        /// 修改门洞或者窗洞底高程
        /// </summary>
        /// <param name="doorBtmHeightStr">门底标高</param>
        /// <param name="winBtmHeightStr">窗底标高</param>
        private void BatchSetBtmHeight(string doorBtmHeightStr, string winBtmHeightStr)
        {
            int doorBtmHeightInt, winBtmHeightInt;
            // Blank text leaves door heights untouched, and text that is not an integer, such as
            // "9.5", is ignored too.
            if (!string.IsNullOrEmpty(doorBtmHeightStr))
            {
                if (int.TryParse(doorBtmHeightStr, out doorBtmHeightInt))
                {
                    foreach (var selectItem in this.SelectItems)
                    {
                        var item = selectItem as DoorWinRecognitionViewModelItem;
                        // Only selected rows whose category is 门 take the door value; rows marked
                        // 窗 take the sill value below.
                        if (item != null && item.Category == "门")
                        {
                            item.BottomHeight = doorBtmHeightInt;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(winBtmHeightStr))
            {
                if (int.TryParse(winBtmHeightStr, out winBtmHeightInt))
                {
                    foreach (var selectItem in this.SelectItems)
                    {
                        var item = selectItem as DoorWinRecognitionViewModelItem;
                        if (item != null && item.Category == "窗")
                        {
                            item.BottomHeight = winBtmHeightInt;
                        }
                    }
                }
            }
        }

        public void Init(DoorWindowsParam[] paramArray)
        {
            // Both collections are cleared first, so calling Init again replaces the previous
            // recognition result.
            this.Items.Clear();
            this.SelectItems.Clear();
            this.sourceParams = this.MergeSameParam(paramArray);
            this.doorFamilyList.Clear();
            this.winFamilyList.Clear();
            // The family lists are cleared and refilled through ref before the empty check, so
            // they refresh even when no rows are built.
            FamilyTool.GetDefaultDoorWinFamilyNames(ref this.doorFamilyList, ref this.winFamilyList);
            if (this.sourceParams == null || this.sourceParams.Length == 0)
            {
                return;
            }

            for (var idx = 0; idx < this.sourceParams.Length; idx++)
            {
                var temp = this.sourceParams[idx];
                var model = new DoorWinRecognitionViewModelItem(this.IdGenerator);
                model.Name = temp.Name;
                int width, height;
                this.GetHwightAndWidthFromName(temp.Name, out width, out height, temp.isMen);
                // A parsed size of 0 is raised to 1. For example, the door name M0021 gives width
                // 0, which becomes 1, and height 2100.
                model.Width = width == 0 ? 1 : width;
                model.Height = height == 0 ? 1 : height;
                // Default bottom height is 10 for doors and 800 for windows; BatchChanges can
                // overwrite it.
                if (temp.isMen)
                {
                    model.BottomHeight = 10;
                }
                else
                {
                    model.BottomHeight = 800;
                }

                model.DoorFamilyList = this.doorFamilyList;
                model.WindowFamilyList = this.winFamilyList;
                model.Category = temp.isMen ? "门" : "窗";
                // Count is the number of locations MergeSameParam gathered under this entry.
                model.Count = temp._Location.Length;
                this.Items.Add(model);
            }
        }

        /// <summary>
        /// 合并名字，门洞位置，门洞方向以及是门还是窗户
        /// </summary>
        /// <param name="initParams">识别的门洞参数</param>
        /// <returns>合并相同名称的门窗洞参数</returns>
        private DoorWindowsParam[] MergeSameParam(DoorWindowsParam[] initParams)
        {
            // Entries merge when both Name (ordinal) and isMen match. The first entry of each
            // group is kept, in order of first appearance, and later matches append their arrays
            // to it. Example: door A with 2 locations, window B, then door A with 1 location gives
            // [A with 3 locations, B].
            var tempList = new List<DoorWindowsParam>();
            foreach (var tempParam in initParams)
            {
                if (tempList.Count == 0)
                {
                    tempList.Add(tempParam);
                    continue;
                }

                var haveFind = false;
                for (var idx = 0; idx < tempList.Count; idx++)
                {
                    var item = tempList[idx];
                    if (!item.Name.Equals(tempParam.Name) || item.isMen != tempParam.isMen)
                    {
                        continue;
                    }

                    // Each of the four arrays is concatenated with the kept entry's values first.
                    var clist = new List<XYZ>();
                    clist.AddRange(item._Location);
                    clist.AddRange(tempParam._Location);
                    item._Location = clist.ToArray();

                    var intlist = new List<int>();
                    intlist.AddRange(item._nDoorDirs);
                    intlist.AddRange(tempParam._nDoorDirs);
                    item._nDoorDirs = intlist.ToArray();
                    intlist.Clear();
                    intlist.AddRange(item._nDoorType);
                    intlist.AddRange(tempParam._nDoorType);
                    item._nDoorType = intlist.ToArray();
                    intlist.Clear();
                    intlist.AddRange(item._nIsDoor);
                    intlist.AddRange(tempParam._nIsDoor);
                    item._nIsDoor = intlist.ToArray();
                    haveFind = true;
                    break;
                }

                if (!haveFind)
                {
                    tempList.Add(tempParam);
                }
            }

            return tempList.ToArray();
        }

        private void GetHwightAndWidthFromName(string nameStr, out int width, out int height, bool isMen = true)
        {
            // These defaults apply when the name yields no size: 800 by 2100 for doors and 600 by
            // 1200 for windows.
            if (isMen)
            {
                width = 800;
                height = 2100;
            }
            else
            {
                width = 600;
                height = 1200;
            }
            // The scan leaves startpos at the start of the last run of consecutive digits and
            // digitCount at that run's length. cpos counts characters since the current run began,
            // and a digit arriving when cpos differs from digitCount starts a new run.
            var digitCount = 0;
            var cpos = 0;
            var startpos = 0;
            var i = 0;
            var isDigit = false;

            var charEnumerator = nameStr.GetEnumerator();
            while (charEnumerator.MoveNext())
            {
                if (isDigit)
                {
                    cpos++;
                }


                if (char.IsDigit(charEnumerator.Current))
                {
                    if (cpos != digitCount)
                    {
                        cpos = 0;
                        digitCount = 0;
                        startpos = i;
                    }

                    if (!isDigit)
                    {
                        startpos = i;
                    }

                    isDigit = true;
                    digitCount++;
                }

                i++;
            }

            // When the last run has fewer than four digits, the defaults stay. M1021a3 ends with
            // the one-digit run 3, so that door stays 800 by 2100.
            if (digitCount < 4)
            {
                return;
            }

            // The run's first two digits give the width and the next two the height, each in
            // hundreds. M1021 gives 1000 by 2100, and a longer run such as 102150 still uses only
            // 1021.
            var huWStr = nameStr.Substring(startpos, 4);
            // A failed parse writes 0 over the default. char.IsDigit also accepts non-ASCII
            // digits, which int.TryParse rejects.
            if (int.TryParse(huWStr.Substring(0,2), out width))
            {
                width *= 100;
            }

            if (int.TryParse(huWStr.Substring(2, 2), out height))
            {
                height *= 100;
            }
        }
    }
}

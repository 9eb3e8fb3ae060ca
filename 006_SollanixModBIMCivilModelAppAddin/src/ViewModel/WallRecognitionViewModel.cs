/*
 * Drives the wall step of turning recognized CAD data into a model. The constructor loads every
 * wall type in the document and a two-entry wall kind list. InitData turns recognized WallsParam
 * entries into editable rows, and CreateModeling writes the rows back into those parameter entries
 * and creates the walls inside one transaction group. Rows and WallsParamArray are matched by
 * position, so InitData must run before GenModelingDataParam or CreateModeling. BatchChanges lets
 * the user set one family type and top offset for all selected rows through a dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.ModelFixing;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class WallRecognitionViewModel : CadRecognitionBaseViewModel
    {
        //对应的参数
        private WallsParam[] WallsParamArray;

        /// <summary>
        /// Set to false by InitComboBox to match the first entry, 实体墙; it then follows the
        /// combo box once SelectedIndexChanged runs.
        /// </summary>
        private bool IsStructureWall = false;

        private List<string> _WallTypeList;

        public List<string> WallTypeList
        {
            get
            {
                return _WallTypeList;
            }
            set
            {
                if (_WallTypeList != value)
                {
                    _WallTypeList = value;
                    RaisePropertyChanged("WallTypeList");
                }
            }
        }

        private string _SelectWallType;
        public string SelectWallType
        {
            get
            {
                return _SelectWallType;
            }
            set
            {
                if (!string.Equals(_SelectWallType, value))
                {
                    _SelectWallType = value;
                    RaisePropertyChanged("SelectWallType");
                }
            }
        }

        /// <summary>
        /// Holds all WallType elements in the document, stored as object. Rows take their default
        /// family type from this list, and the batch dialog receives the same list.
        /// </summary>
        private List<object> _FamilyTypeList;

        public List<object> FamilyTypeList
        {
            get
            {
                return _FamilyTypeList;
            }
            set
            {
                if (_FamilyTypeList != value)
                {
                    _FamilyTypeList = value;
                    RaisePropertyChanged("FamilyTypeList");
                }
            }
        }

        public WallRecognitionViewModel(Document document, UIApplication uiApplication) :
            base(document, uiApplication)
        {
            TitleName = "墙体识别建模";

            WallTypeList = new List<string>();
            FamilyTypeList = new List<object>();
            InitComboBox();
        }

        private void InitComboBox()
        {
            // Both lists are cleared first, so calling this again rebuilds them instead of
            // appending duplicates.
            WallTypeList.Clear();
            FamilyTypeList.Clear();
            var wallList = new FilteredElementCollector(doc);
            // OfClass narrows the collector to WallType elements, so the as-cast below only guards
            // against null.
            wallList.OfClass(typeof(WallType));

            var iCount = 0;
            foreach (var element in wallList)
            {
                var wallType = element as WallType;
                if (wallType != null)
                {
                    FamilyTypeList.Add(wallType);
                    iCount++;
                }
            }

            // The order matters: SelectedIndexChanged treats the entry at index 1 as the
            // structural choice.
            WallTypeList.Add("实体墙");
            WallTypeList.Add("结构墙");
            if (WallTypeList.Count > 0)
            {
                SelectWallType = WallTypeList[0];
                IsStructureWall = false;
            }
        }

        [Command]
        public void BatchChanges(object param)
        {
            if (SelectItems.Count > 0)
            {
                var baseBatchChanges = new BaseBatchChanges("墙体批量修改");
                baseBatchChanges.SettingGrid.Visibility = Visibility.Collapsed;
                // The dialog's height is reduced by the height of row 1 before that row is
                // collapsed to zero, so the window shrinks by the space that row took.
                baseBatchChanges.Height -= baseBatchChanges.RootGrid.RowDefinitions[1].Height.Value;
                baseBatchChanges.RootGrid.RowDefinitions[1].Height = new GridLength(0);
                // The dialog view model gets the same family type list, so it offers every wall
                // type found at start.
                var wallViewModel = new WallTopOffsetViewModel(FamilyTypeList);
                baseBatchChanges.DataContext = wallViewModel;
                // Changes are applied only when the dialog returns true; cancelling leaves all
                // rows untouched.
                if (baseBatchChanges.ShowDialog() == true)
                {
                    ChangeWallParamForSelectItems(wallViewModel);
                }
            }
        }

        /// <summary>
        /// 将所选择的item统一修改为视图输入的值
        /// </summary>
        /// <param name="view"></param>
        public void ChangeWallParamForSelectItems(WallTopOffsetViewModel view)
        {
            foreach (var wall in SelectItems)
            {
                var wallItem = wall as WallRecognitionViewModelItem;
                if (wallItem != null)
                {
                    // A null family type in the dialog means the rows keep their current types.
                    if (view.SelectFamilyType != null)
                    {
                        wallItem.SelectFamilyType = view.SelectFamilyType;
                    }
                    double number = 0;
                    // If the top offset text fails to parse as a double, each row's offset stays
                    // unchanged. Otherwise the number is stored as is, in the same units as the
                    // row's TopMigration.
                    if (double.TryParse(view.TopOffsetData, out number))
                    {
                        wallItem.TopMigration = number;
                    }
                }
            }
        }

        [Command]
        public void SelectedIndexChanged(object param)
        {
            // Compares the selected text with the second list entry; any other selection yields a
            // non-structural wall.
            IsStructureWall = SelectWallType == WallTypeList[1];
        }

        /// <summary>
        /// 将WallsParam数组制作成界面数据
        /// </summary>
        /// <param name="paramArray"></param>
        public void InitData(WallsParam[] paramArray)
        {
            // Both collections are cleared even when paramArray is null or empty, which leaves an
            // empty grid.
            Items.Clear();
            SelectItems.Clear();
            WallsParamArray = paramArray;
            if (paramArray != null && paramArray.Length > 0)
            {
                var wallWidthList = FamilyTypeList;
                // The first Basic wall type becomes the default. If there is none, the first
                // listed type is used, and with no wall types at all, rows start with a null
                // family type.
                var selectWallType = wallWidthList.Find(elementTypeObj =>
                    elementTypeObj is WallType && (elementTypeObj as WallType).Kind == WallKind.Basic);
                for (var index = 0; index < paramArray.Length; index++)
                {
                    var param = paramArray[index];
                    var item = new WallRecognitionViewModelItem(IdGenerator)
                    {
                        CoreWidth = Math.Round(MathTool.RevitTomm(param._Width), 0),
                        SelectFamilyType = selectWallType != null
                            ? selectWallType as ElementType
                            : FamilyTypeList.Count > 0
                                ? FamilyTypeList[0] as ElementType
                                : null,
                        TopMigration = UnitUtils.ConvertFromInternalUnits(param._TopOffset, DisplayUnitType.DUT_METERS),
                        Count = param._Curve.Length,
                    };
                    Items.Add(item);
                }
            }
        }

        /// <summary>
        /// 通过视图生成的数据制作出建模参数，并返回
        /// </summary>
        public List<WallsParam> GenModelingDataParam()
        {
            var paramArray = new List<WallsParam>();
            for (var i = 0; i < Items.Count; i++)
            {
                var item = Items[i] as WallRecognitionViewModelItem;
                // Row i writes into parameter entry i. Items must therefore keep the order and
                // count produced by InitData, and each row needs a non-null SelectFamilyType.
                var newMode = WallsParamArray[i];
                newMode._Width = MathTool.mmToRevit(item.CoreWidth);
                newMode._TopOffset =
                    UnitUtils.ConvertToInternalUnits(item.TopMigration, DisplayUnitType.DUT_METERS);
                // The wall name is the chosen type's name with its width replaced by the row's
                // core width, via CadRecognitionHelper.
                newMode._Name =
                    CadRecognitionHelper.ReplaceWallNameWithNewWidth(item.SelectFamilyType.Name,
                        item.CoreWidth.ToString());
                newMode._SymbolName = item.SelectFamilyType.Name;
                // One combo box choice applies to every wall in the list.
                newMode._Structural = IsStructureWall;
                newMode._bUseSameNameFamilySymbol = true;
                paramArray.Add(newMode);
            }
            return paramArray;
        }

        public override bool CreateModeling()
        {
            var transaction = new TransactionGroup(doc);
            try
            {
                // Walls created by InstanceBuilder.CreateWalls run inside this group, so they are
                // committed or rolled back together.
                transaction.Start("CADToBimWallTransGroup");
                var paramList = GenModelingDataParam();
                foreach (var param in paramList)
                {
                    InstanceBuilder.CreateWalls(uiApp, param);
                }
                // Assimilate merges the group's inner transactions into a single undo step.
                transaction.Assimilate();
            }
            catch (Exception e)
            {
                // Any failure rolls back every wall created so far; the method then returns false.
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                return false;
            }
            // Returns true only when every parameter entry was built without throwing.
            return true;
        }
    }

    public class WallTopOffsetViewModel : TopOffsetViewModel
    {
        private ElementType _SelectFamilyType;

        public ElementType SelectFamilyType
        {
            get
            {
                return _SelectFamilyType;
            }
            set
            {
                if (_SelectFamilyType != value)
                {
                    _SelectFamilyType = value;
                    RaisePropertyChanged("SelectFamilyType");
                }
            }
        }

        private List<object> _FamilyTypeList;

        public List<object> FamilyTypeList
        {
            get
            {
                return _FamilyTypeList;
            }
            set
            {
                if (_FamilyTypeList != value)
                {
                    _FamilyTypeList = value;
                    RaisePropertyChanged("FamilyTypeList");
                }
            }
        }

        /// <summary>
        /// SelectFamilyType starts null, which ChangeWallParamForSelectItems treats as keeping each
        /// row's existing type.
        /// </summary>
        public WallTopOffsetViewModel(List<object> familytlist)
        {
            FamilyTypeList = familytlist;
            SelectFamilyType = null;
        }
    }
}

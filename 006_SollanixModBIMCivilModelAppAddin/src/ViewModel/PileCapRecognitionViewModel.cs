/*
 * Lists the pile caps found in a CAD drawing so they can be renamed, resized and offset, then
 * places them as Revit family instances. It has two modes, chosen by CapForeType. In 全部显示 the caps
 * come from CSharpToInstanceParam.GetCapData as CapsParam. In every other mode they come from
 * ChangeToPileCapsParam.GetPileCapData as PileCapsParam. Each refresh clears Items and rebuilds it
 * in source-array order, so Items[i] always pairs with sourceParams[i] or anotherSourceParams[i];
 * CreateModeling relies on that index pairing. InitData must run first, because both readers need
 * the line and label style names it stores.
 */
using Autodesk.Revit.DB;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.View.Control;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class PileCapRecognitionViewModel : CadRecognitionBaseViewModel
    {
        /// <summary>
        /// 承台数据
        /// </summary>
        private PileCapsParam[] anotherSourceParams;

        /// <summary>
        /// 承台类型
        /// </summary>
        private PileCapForeType capForeType;

        /// <summary>
        /// Label graphics-style names from InitData; both CAD readers receive them together with
        /// LineList.
        /// </summary>
        private string[] LableList;
        /// <summary>
        /// Level elevation from InitData; only the single-level reader GetCapData uses it.
        /// </summary>
        private double LevelElevation;
        private string[] LineList;
        /// <summary>
        /// Three-entry level list (top, mid, bottom), offered in the 承台上层及下层显示 mode and set by
        /// default in InitFormElement.
        /// </summary>
        private List<string> MulAllType1;
        /// <summary>
        /// Two-entry level list (top, mid), offered in the 承台上层及中层显示 mode.
        /// </summary>
        private List<string> MulAllType2;
        private bool namedWithSize;
        /// <summary>
        /// Single-level source data. GenOneModelingDataParam edits its entries in place by index,
        /// so a second CreateModeling call starts from the already edited values.
        /// </summary>
        private CapsParam[] sourceParams;
        private List<string> dl;

        public PileCapRecognitionViewModel(Document document, Autodesk.Revit.UI.UIApplication uiApplication) : base(document, uiApplication)
        {
            // The constructor writes capForeType directly rather than through CapForeType, so no
            // CAD read runs before InitData has supplied the style lists.
            MulAllType1 = new List<string>()
            {
                Settings._Default.LevelTop,
                Settings._Default.LevelMid,
                Settings._Default.LevelBottom
            };

            MulAllType2 = new List<string>()
            {
                Settings._Default.LevelTop,
                Settings._Default.LevelMid,
            };
            TitleName = Settings._Default.PileCapRecognition;

            //默认添加承台数据
            capForeType = PileCapForeType.全部显示;
        }

        /// <summary>
        /// True only in the 承台上层及下层显示 and 承台上层及中层显示 modes, the same two modes as LevelVisible.
        /// </summary>
        public bool BottomVisible => CapForeType == PileCapForeType.承台上层及下层显示 || CapForeType == PileCapForeType.承台上层及中层显示;

        /// <summary>
        /// 承台类型
        /// </summary>
        public PileCapForeType CapForeType
        {
            get
            {
                return capForeType;
            }
            set
            {
                // Returning early on an unchanged value also skips the data reload below.
                // InitFormElement therefore calls RefreshOneLevelData itself, since the
                // constructor has already set 全部显示.
                if (capForeType == value)
                {
                    return;
                }
                capForeType = value;
#region 属性变化
                // All five visibility flags are derived from the mode, so each is announced before
                // the mode itself is, which lets bound controls refresh.
                RaisePropertyChanged("BottomVisible");
                RaisePropertyChanged("HeightVisible");
                RaisePropertyChanged("LevelVisible");
                RaisePropertyChanged("SettingVisible");
                RaisePropertyChanged("TopVisible");
#endregion 属性变化
                RaisePropertyChanged("CapForeType");

                // Switching mode discards the current list and any edits, because each branch
                // clears Items and reads the drawing again.
                if (capForeType == PileCapForeType.全部显示)
                {
                    //从CAD文件中读取承台数据
                    RefreshOneLevelData();

#region 属性变化
                    RaisePropertiesChanged("HeightVisible");
#endregion 属性变化
                }
                else
                {
                    RefreshMoreLevelData();
                    RaisePropertiesChanged("LevelVisible");
                    RaisePropertiesChanged("SettingVisible");
                    RaisePropertiesChanged("BottomVisible");

                    //设置级别数据源
                    RefreshLevelNumstrs();
                }
                RaisePropertiesChanged("TopVisible");
            }
        }

        public bool HeightVisible => CapForeType == PileCapForeType.全部显示;

        /// <summary>
        /// 级别或分段数
        /// </summary>
        public List<string> LevelNumStrs
        {
            get { return dl; }
            set
            {
                if (dl == value)
                {
                    return;
                }

                dl = value;
                RaisePropertyChanged("LevelNumStrs");
            }
        }

        public bool LevelVisible => CapForeType == PileCapForeType.承台上层及下层显示 || CapForeType == PileCapForeType.承台上层及中层显示;

        /// <summary>
        /// 名字唯有尺寸
        /// </summary>
        public bool NamedWithSize
        {
            get
            {
                return namedWithSize;
            }
            set
            {
                if (namedWithSize != value)
                {
                    namedWithSize = value;
                    RaisePropertyChanged("NamedWithSize");
                    ResetItemName(value);
                }
            }
        }

        /// <summary>
        /// Extends the LevelVisible modes with 承台上层及下层均显示.
        /// </summary>
        public bool SettingVisible => CapForeType == PileCapForeType.承台上层及下层显示 || CapForeType == PileCapForeType.承台上层及中层显示 || CapForeType == PileCapForeType.承台上层及下层均显示;

        /// <summary>
        /// True in 全部显示 and 承台上层及下层均显示, the two modes whose modeling uses TopMigration as the
        /// offset.
        /// </summary>
        public bool TopVisible => CapForeType == PileCapForeType.全部显示 || CapForeType == PileCapForeType.承台上层及下层均显示;

        #region 命令

        [Command]
        public void BatchChanges(object param)
        {
            // With nothing selected no dialog opens. Every change below applies only to
            // SelectItems.
            if (SelectItems.Count > 0)
            {
                BaseBatchChanges win = new BaseBatchChanges(Settings._Default.BatchChanges);
                var contro = win.DataControl.Content as PileCapParamSettingControl;
                if (contro != null)
                {
                    if (CapForeType == PileCapForeType.全部显示)
                    {
                        // Rows 1 and 2 are shown and row 3 is hidden in 全部显示. The multi-level
                        // modes show only row 3, and 均显示 shows only row 2. These match which of
                        // TopMigration, BottomMigration and Height each mode's modeling actually
                        // reads.
                        contro.SetParamGrid.RowDefinitions[1].Height = new GridLength(30);
                        contro.SetParamGrid.RowDefinitions[2].Height = new GridLength(30);
                        contro.SetParamGrid.RowDefinitions[3].Height = new GridLength(0);
                    }
                    else if (CapForeType == PileCapForeType.承台上层及下层显示 || CapForeType == PileCapForeType.承台上层及中层显示)
                    {
                        contro.SetParamGrid.RowDefinitions[1].Height = new GridLength(0);
                        contro.SetParamGrid.RowDefinitions[2].Height = new GridLength(0);
                        contro.SetParamGrid.RowDefinitions[3].Height = new GridLength(30);
                    }
                    else if (CapForeType == PileCapForeType.承台上层及下层均显示)
                    {
                        contro.SetParamGrid.RowDefinitions[1].Height = new GridLength(0);
                        contro.SetParamGrid.RowDefinitions[2].Height = new GridLength(30);
                        contro.SetParamGrid.RowDefinitions[3].Height = new GridLength(0);
                    }
                }

                PileCapParamSettingViewModel vm = new PileCapParamSettingViewModel();
                win.DataContext = vm;

                // Edits are applied only when the dialog returns true. Cancel or close leaves the
                // items untouched.
                bool? dr = win.ShowDialog();

                if (dr.HasValue && dr.Value == true)
                {
                    // The name edits come first, then the three numeric setters. Each setter
                    // ignores an empty string, so fields left blank in the dialog keep their
                    // current values.
                    AddPrefix(vm.PrefixData);
                    AddPostfix(vm.PostfixData);
                    Replace(vm.OriginalData, vm.ReplaceData);
                    ChangeTopOffset(vm.TopOffsetData);
                    ChangeBottomOffset(vm.BottomOffsetData);
                    ChangeHeightOffset(vm.Heigh);
                }
            }
        }

        /// <summary>
        /// 修改底标高
        /// </summary>
        /// <param name="value"></param>
        public void ChangeBottomOffset(string value)
        {
            //空字符串
            if (string.IsNullOrEmpty(value))
            {
                // Empty input means "no change". Text that fails double.TryParse is also ignored,
                // so nothing is updated.
                return;
            }
            foreach (var item in SelectItems)
            {
                // Items that are not PileCapRecognitionViewModelItem are skipped. For example,
                // "1.5" sets BottomMigration to 1.5, which the multi-level path later reads as
                // meters.
                var itemData = item as PileCapRecognitionViewModelItem;
                if (itemData != null)
                {
                    double temp;
                    if (double.TryParse(value, out temp))
                    {
                        itemData.BottomMigration = temp;
                    }
                }
            }
        }

        /// <summary>
        /// 修改承台高度
        /// </summary>
        /// <param name="value"></param>
        public void ChangeHeightOffset(string value)
        {
            //空字符串
            if (string.IsNullOrEmpty(value))
            {
                // Same rules as ChangeBottomOffset. The parsed value becomes Height, which
                // GenOneModelingDataParam converts from millimetres with MathTool.mmToRevit.
                return;
            }
            foreach (var item in SelectItems)
            {
                var itemData = item as PileCapRecognitionViewModelItem;
                if (itemData != null)
                {
                    double temp;
                    if (double.TryParse(value, out temp))
                    {
                        itemData.Height = temp;
                    }
                }
            }
        }
#endregion 命令

        /// <summary>
        /// 生成模型
        /// </summary>
        /// <returns>返回成功</returns>
        public override bool CreateModeling()
        {
            // Every creation call runs inside one transaction group. Assimilate merges them into
            // one undo step, and any exception rolls back the caps already placed and returns
            // false.
            TransactionGroup tGroup = new TransactionGroup(doc);
            try
            {
                tGroup.Start("承台生成");
                if (CapForeType == PileCapForeType.全部显示)
                {
                    // Single-level caps all use the family named by
                    // Settings._Default.PileCapFamilyName.
                    var genDatas = GenOneModelingDataParam();
                    foreach (var item in genDatas)
                    {
                        InstanceBuilder.CreateCaps(uiApp, item, Settings._Default.PileCapFamilyName);
                    }
                }
                else
                {
                    // Multi-level caps each carry their own family name (RfaName) and
                    // PileCapParam, which GenMoreModelingDataParam fills from the item.
                    var createParam = new CreateFromPileCapsParam();

                    var genDatas = GenMoreModelingDataParam();
                    foreach (var item in genDatas)
                    {
                        createParam.CreateCaps(uiApp, item, item.PileCapParam, item.RfaName);
                    }
                }
                tGroup.Assimilate();
            }
            catch (Exception)
            {
                // The group is rolled back only if Start succeeded. If Start itself threw, there
                // is nothing to undo.
                if (tGroup.GetStatus() == TransactionStatus.Started)
                {
                    tGroup.RollBack();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取类型名称
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string GetRafName(PileCapRecognitionViewModelItem item)
        {
            // The result is template + level part + SplitStr + mode part, or an empty string if
            // either part is missing. For example, level LevelMid in 承台上层及中层显示 gives
            // PileCapTemplet + Doublepilecap_MiddleElevation + SplitStr +
            // Doublepilecap_TransverseReinforcement.
            StringBuilder sb = new StringBuilder();

            sb.Append(Settings._Default.PileCapTemplet);
            //类型

            string type1 = string.Empty;
            string type2 = string.Empty;

            if (item.SelectLevelType.Equals(Settings._Default.LevelTop))
            {
                type1 = Settings._Default.Doublepilecap_TopElevation;
            }
            else if (item.SelectLevelType.Equals(Settings._Default.LevelMid))
            {
                type1 = Settings._Default.Doublepilecap_MiddleElevation;
            }
            else if (item.SelectLevelType.Equals(Settings._Default.LevelBottom))
            {
                type1 = Settings._Default.Doublepilecap_BottomElevation;
            }
            // In 全部显示 no branch matches, so type2 stays empty and the method returns an empty
            // string.
            if (CapForeType == PileCapForeType.承台上层及下层显示)
            {
                type2 = Settings._Default.BottomHigh;
            }
            else if (CapForeType == PileCapForeType.承台上层及中层显示)
            {
                // Only this mode depends on the chosen level for the second part: mid gives the
                // transverse-reinforcement name, and top or bottom gives the membrane name.
                if (item.SelectLevelType.Equals(Settings._Default.LevelMid))
                {
                    type2 = Settings._Default.Doublepilecap_TransverseReinforcement;
                }
                else
                {
                    type2 = Settings._Default.Doublepilecap_Membrane;
                }
            }
            else if (CapForeType == PileCapForeType.承台上层及下层均显示)
            {
                type2 = Settings._Default.AllLayersOfPileCapShow;
            }
            if (!string.IsNullOrEmpty(type1) && !string.IsNullOrEmpty(type2))
            {
                return sb.ToString() + type1 + Settings._Default.SplitStr + type2;
            }
            return string.Empty;
        }

        /// <summary>
        /// Entry point that must run before any refresh. It stores the reader inputs, then loads
        /// the single-level list.
        /// </summary>
        public void InitData(string[] lineGraphicsStyles, string[] lableGraphicsStyles, double levelEvaluation)
        {
            LineList = lineGraphicsStyles;
            LableList = lableGraphicsStyles;
            LevelElevation = levelEvaluation;
            InitFormElement();
        }

        public void InitFormElement()
        {
            // The three-level list is set here, so LevelNumStrs is not null when
            // RefreshOneLevelData picks a default level.
            LevelNumStrs = MulAllType1;
            //默认添加承台数据
            CapForeType = PileCapForeType.全部显示;
            //从CAD文件中获取矩形承台并添加信息
            RefreshOneLevelData();
        }

        /// <summary>
        /// 更新承台参数
        /// </summary>
        public void RefreshMoreLevelData()
        {
            Items.Clear();
            SelectItems.Clear();
            // The mode's integer value tells the reader which layering to return. The last
            // argument is passed as it stands.
            anotherSourceParams = ChangeToPileCapsParam.GetPileCapData(InstanceBuilder._DwgFullPath, LineList, LableList, (int)CapForeType, -1e+09);
            if (anotherSourceParams != null && anotherSourceParams.Length != 0)
            {
                for (int i = 0; i < anotherSourceParams.Length; i++)
                {
                    PileCapsParam item = anotherSourceParams[i];
                    // The displayed size comes from the first placement only, and edits to it
                    // later apply to every placement in the group. For example, width 2000 and
                    // height 1000 give "2000×1000".
                    double tempwidth = item._Params[0]._width;
                    double tempheight = item._Params[0]._height;
                    string rectangleSize = tempwidth + "×" + tempheight;

                    PileCapRecognitionViewModelItem vmItem = new PileCapRecognitionViewModelItem(IdGenerator)
                    {
                        Name = NamedWithSize ? rectangleSize : item._Name,
                        Size = rectangleSize,
                        SelectLevelType = LevelNumStrs.FirstOrDefault(),
                        Height = 600,
                        TopMigration = UnitUtils.ConvertFromInternalUnits(item._Offset, DisplayUnitType.DUT_METERS),
                        BottomMigration = UnitUtils.ConvertFromInternalUnits(item._Offset, DisplayUnitType.DUT_METERS),
                        Count = item._Params.Count,
                        SizeCanEdtior = true,
                        CapForType = CapForeType
                    };
                    Items.Add(vmItem);
                }
            }
        }

        /// <summary>
        /// 更新普通承台参数
        /// </summary>
        public void RefreshOneLevelData()
        {
            Items.Clear();
            SelectItems.Clear();
            sourceParams = CSharpToInstanceParam.GetCapData(InstanceBuilder._DwgFullPath, LineList, LableList, LevelElevation);
            if (sourceParams != null && sourceParams.Length != 0)
            {
                for (int i = 0; i < sourceParams.Length; i++)
                {
                    CapsParam item = sourceParams[i];
                    string shapeInfo = string.Empty;
                    string shapeSize = string.Empty;
                    // Splits the symbol into a shape kind and a size text. Only circle and square
                    // shapes get an editable size.
                    ShapeNames.GetSymbolParamText(item._SymbolParam, out shapeInfo, out shapeSize);

                    PileCapRecognitionViewModelItem vmItem = new PileCapRecognitionViewModelItem(IdGenerator)
                    {
                        Name = NamedWithSize ? shapeSize : item._Name,
                        Size = shapeSize,
                        SelectLevelType = LevelNumStrs?.FirstOrDefault(),
                        Height = 600,
                        TopMigration = UnitUtils.ConvertFromInternalUnits(item._Offset, DisplayUnitType.DUT_METERS),
                        Count = item._CapParam.Length,
                        SizeCanEdtior = shapeInfo == Settings._Default.ShapeCircle || shapeInfo == Settings._Default.ShapeSquare,
                        CapForType = CapForeType,
                    };
                    Items.Add(vmItem);
                }
            }
        }

        /// <summary>
        /// 多层数据
        /// </summary>
        private List<PileCapsParam> GenMoreModelingDataParam()
        {
            List<PileCapsParam> dataSources = new List<PileCapsParam>();
            for (int i = 0; i < Items.Count; i++)
            {
                var itemData = Items[i] as PileCapRecognitionViewModelItem;
                // Edits are written back into the existing anotherSourceParams entry, which is
                // then returned, so no copy is made.
                var item = anotherSourceParams[i];
                item._Name = itemData.Name;
                double offset = 0.0;
                // 均显示 places by the top offset and the other two multi-level modes by the bottom
                // offset. In both cases meters are converted to internal units.
                if (CapForeType == PileCapForeType.承台上层及下层均显示)
                {
                    offset = itemData.TopMigration;
                }
                else
                {
                    offset = itemData.BottomMigration;
                }

                item._Offset = UnitUtils.ConvertToInternalUnits(offset, DisplayUnitType.DUT_METERS);

                int width = 0;
                int height = 0;

                //解析矩形大小
                if (MathTool.ParseRectangleSize(itemData.Size, out width, out height))
                {
                    List<CapTransParam> tempParams = new List<CapTransParam>();
                    foreach (var cap in item._Params)
                    {
                        CapTransParam temParam = new CapTransParam();
                        // Width and height are stored as parsed, with no unit conversion, while
                        // each placement keeps its own point and rotation.
                        temParam._height = height;
                        temParam._width = width;
                        //继续原始的坐标和角度
                        temParam._pt = cap._pt;
                        temParam._rotate = cap._rotate;
                        tempParams.Add(temParam);
                    }
                    item._Params = tempParams;
                }

                // When names are built from sizes, same-name family symbols are not reused.
                item._bUseSameNameFamilySymbol = !namedWithSize;
                // In these modes RfaName is never empty, because every multi-level mode sets a
                // mode part and the level lists hold only top, mid or bottom.
                item.RfaName = GetRafName(itemData);
                item.PileCapParam = itemData.PileCapParam;
                item._SymbolName = itemData.Name;
                dataSources.Add(item);
            }

            return dataSources;
        }

        /// <summary>
        /// 单层数据
        /// </summary>
        /// <returns>根据ViewModel视图中的修改过的名称和尺寸数据共计为CapsParam列表</returns>
        private List<CapsParam> GenOneModelingDataParam()
        {
            List<CapsParam> dataSources = new List<CapsParam>();
            for (int i = 0; i < Items.Count; i++)
            {
                var itemData = Items[i] as PileCapRecognitionViewModelItem;
                var item = sourceParams[i];
                // Only circle or square caps have their geometry changed. Other shapes keep their
                // original size and get only the name, height and offset updates below.
                if (itemData.SizeCanEdtior)
                {
                    int radius;
                    // A single integer is used as the radius of a Sphere, or as both sides of a
                    // HyRectangle. For example, "800" makes an 800 mm square after mmToRevit.
                    if (int.TryParse(itemData.Size, out radius))
                    {
                        if (item._SymbolParam is Sphere)
                        {
                            (item._SymbolParam as Sphere)._radius = MathTool.mmToRevit(radius);
                        }
                        else if (item._SymbolParam is HyRectangle)
                        {
                            var itemCopy = item._SymbolParam as HyRectangle;
                            itemCopy._length = MathTool.mmToRevit(radius);
                            itemCopy._width = itemCopy._length;
                        }
                    }
                    else
                    {
                        int width = 0;
                        int height = 0;
                        //解析矩形大小
                        if (MathTool.ParseRectangleSize(itemData.Size, out width, out height))
                        {
                            if (item._SymbolParam is Sphere)
                            {
                                (item._SymbolParam as Sphere)._radius = MathTool.mmToRevit(width);
                            }
                            else if (item._SymbolParam is HyRectangle)
                            {
                                var itemCopy = item._SymbolParam as HyRectangle;
                                itemCopy._length = MathTool.mmToRevit(width);
                                itemCopy._width = MathTool.mmToRevit(height);
                            }
                        }
                    }
                }

                item._Name = itemData.Name;
                // Height is millimetres and TopMigration is meters; both are converted to internal
                // units.
                item._SymbolParam._UpHeigth = MathTool.mmToRevit(itemData.Height);
                item._Offset = UnitUtils.ConvertToInternalUnits(itemData.TopMigration, DisplayUnitType.DUT_METERS);
                item._SymbolName = itemData.Name;
                item._bUseSameNameFamilySymbol = !namedWithSize;
                dataSources.Add(item);
            }
            return dataSources;
        }

        private void RefreshLevelNumstrs()
        {
            // 承台上层及下层均显示 keeps whatever list is already set. Of the other two modes reached here,
            // 承台上层及下层显示 gets three levels and 承台上层及中层显示 gets two.
            if (CapForeType != PileCapForeType.承台上层及下层均显示)
            {
                if (CapForeType == PileCapForeType.承台上层及下层显示)
                {
                    LevelNumStrs = MulAllType1;
                    return;
                }

                LevelNumStrs = MulAllType2;
            }
        }

        private void ResetItemName(bool withSize)
        {
            // Restores each name either from its Size or from the matching source entry for the
            // current mode, by index. An exception ends the loop, leaving later names unchanged.
            if (Items.Count > 0)
            {
                try
                {
                    for (int i = 0; i < Items.Count; ++i)
                    {
                        var item = Items[i];
                        string tempName = string.Empty;
                        if (CapForeType == PileCapForeType.全部显示)
                        {
                            tempName = sourceParams[i].Name;
                        }
                        else
                        {
                            tempName = anotherSourceParams[i].Name;
                        }
                        item.Name = withSize ? item.Size : tempName;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

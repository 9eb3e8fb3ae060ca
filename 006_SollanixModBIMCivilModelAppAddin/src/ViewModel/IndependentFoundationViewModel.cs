/*
 * Turns foundation outlines and labels read from a DWG file into an editable list of items and
 * then builds Revit footing instances from them. The current mode (CapForeType) controls
 * everything else. The single-surface mode lists the raw CapsParam records returned by
 * CSharpToInstanceParam. The other modes list a rectangle-only set of PileCapsParam records
 * derived from those records and cached. Items sit at the same index as the record they were built
 * from, and the batch-edit, rename and modeling steps all rely on that. InitData must run first,
 * because it supplies the line styles, label styles and elevation the DWG read needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using DevExpress.Mvvm;
using Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.View.Control;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.QUAMEVIK.ToolKit.Revit;



namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 独立基础
    /// </summary>
    public class IndependentFoundationViewModel : CadRecognitionBaseViewModel
    {
        

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>    
        public IndependentFoundationViewModel(Document document, UIApplication uiApplication) : base(document, uiApplication)
        {
            // Two level-type lists: the first offers "5", "6" and "7", and the second offers only
            // "5" and "6". RefreshLevelNumstrs chooses between them by mode, and GetRafName maps
            // each value to part of a family name.
            this.MulAllType1 = new List<string>()
            {
                "5",
                "6",
               "7"
            };
            this.MulAllType2 = new List<string>()
            {
                "5",
               "6",
            };

            TitleName = "独基二维数据识别";

            // The backing field is set directly, so no refresh runs before InitData has supplied
            // the styles and elevation the DWG read depends on.
            capForeType = PileCapForeType.SingleSurface;
        }

        #endregion constructor

        #region property

        public bool BottomVisible
        {
            // Same condition as LevelVisible: true only in the SingleBottom and DoubleSurface
            // modes.
            get { return this.CapForeType == PileCapForeType.SingleBottom || this.CapForeType == PileCapForeType.DoubleSurface; }     
        }

        public PileCapForeType CapForeType
        {
            get
            {
                return capForeType;
            }
            set
            {
                // Assigning the current mode again does nothing, so it does not rebuild the list.
                // This is why InitFormElement calls RefreshOneLevelData itself.
                if (this.capForeType == value) return;
                

                // The field is stored before the refresh calls because they read CapForeType to
                // stamp each new item and to pick the level list.
                this.capForeType = value;
                this.RaisePropertyChanged("BottomVisible");
                this.RaisePropertyChanged("HeightVisible");
                this.RaisePropertyChanged("LevelVisible");
                this.RaisePropertyChanged("SettingVisible");
                this.RaisePropertyChanged("TopVisible");
                this.RaisePropertyChanged("CapForeType");
                // SingleSurface rebuilds the list from the raw DWG records. Every other mode
                // rebuilds it from the cached rectangle records and then swaps the level-type
                // list.
                if(this.capForeType == PileCapForeType.SingleSurface)
                {
                   
                    this.RefreshOneLevelData();
                    this.RaisePropertiesChanged("HeightVisible");
                }
                else
                {
                    
                    this.RefreshMoreLevelData();
                    this.RaisePropertiesChanged("LevelVisible");
                    this.RaisePropertiesChanged("SettingVisible");
                    this.RaisePropertiesChanged("BottomVisible");
                    // This runs after the items are built, so new items take the first entry of
                    // the list that was in place before the switch. Both lists built by the
                    // constructor start with "5".
                    this.RefreshLevelNumstrs();
                  

                }
                    

                this.RaisePropertiesChanged("TopVisible");
            }
        }

        public bool HeightVisible
        {
            get { return this.CapForeType == PileCapForeType.SingleSurface; }
        }

        public List<string> LevelNumStrs
        {
            get
            {
                return this.levelNumStrs;
            }
            set
            {
                // This is a reference comparison: assigning a different list with the same
                // contents still raises the change notification.
                if (this.levelNumStrs == value) return;
                

                this.levelNumStrs = value;
                this.RaisePropertyChanged("LevelNumStrs");
            }
        }

        public bool LevelVisible
        {
            get
            {
                return this.CapForeType == PileCapForeType.SingleBottom || this.CapForeType == PileCapForeType.DoubleSurface;
            }
        }

        public bool NamedWithSize
        {
            get { return namedWithSize; }
            set
            {
                if (namedWithSize != value)
                {
                    namedWithSize = value;
                    this.RaisePropertyChanged("NamedWithSize");
                    // Items are renamed only when the flag really changes. The flag is also read
                    // when items are built and when modeling parameters are generated.
                    this.ResetItemName(value);
                }
            }
        }

        public bool SettingVisible
        {
            // True in every mode except SingleSurface.
            get { return this.CapForeType == PileCapForeType.SingleBottom || this.CapForeType == PileCapForeType.DoubleSurface || this.CapForeType == PileCapForeType.SingleTop; }
        }

        public bool TopVisible
        {
            get
            {
                // True in the SingleSurface and SingleTop modes, matching the modes whose modeling
                // path reads TopMigration.
                return this.CapForeType == PileCapForeType.SingleSurface || this.CapForeType == PileCapForeType.SingleTop;
            }
        }

        #endregion property

        #region command

        /// <summary>
        /// 批量修改
        /// </summary>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // Without a selection the dialog is not opened at all.
            if (this.SelectItems.Count > 0)
            {
                BaseBatchChanges window = new BaseBatchChanges("独基参数设置页面");
                PileCapParamSettingControl setting = window.DataControl.Content as PileCapParamSettingControl;
                if (null != setting )
                {
                    // Shows or collapses rows 1–3 of the settings grid by mode. A height of 0
                    // hides a row and 30 shows it. SingleSurface shows rows 1 and 2, SingleBottom
                    // and DoubleSurface show row 3, and SingleTop shows row 2. If the dialog
                    // content is not a PileCapParamSettingControl, all rows stay as designed.
                    if(CapForeType == PileCapForeType.SingleSurface)
                    {
                        setting.SetParamGrid.RowDefinitions[1].Height = new System.Windows.GridLength(30);
                        setting.SetParamGrid.RowDefinitions[2].Height = new System.Windows.GridLength(30);
                        setting.SetParamGrid.RowDefinitions[3].Height = new System.Windows.GridLength(0);
                    }
                    else if(CapForeType == PileCapForeType.SingleBottom || CapForeType == PileCapForeType.DoubleSurface)
                    {
                        setting.SetParamGrid.RowDefinitions[1].Height = new System.Windows.GridLength(0);
                        setting.SetParamGrid.RowDefinitions[2].Height = new System.Windows.GridLength(0);
                        setting.SetParamGrid.RowDefinitions[3].Height = new System.Windows.GridLength(30);
                    }
                    else if(CapForeType == PileCapForeType.SingleTop)
                    {
                        setting.SetParamGrid.RowDefinitions[1].Height = new System.Windows.GridLength(0);
                        setting.SetParamGrid.RowDefinitions[2].Height = new System.Windows.GridLength(30);
                        setting.SetParamGrid.RowDefinitions[3].Height = new System.Windows.GridLength(0);
                    }
                }
                PileCapParamSettingViewModel viewModel = new PileCapParamSettingViewModel();
                window.DataContext = viewModel;
                // The edits are applied only when the dialog is confirmed, in a fixed order:
                // prefix, postfix, text replace, top offset, bottom offset, height. Each step
                // changes only the selected items and skips its own empty field.
                if (window.ShowDialog() == true)
                {
                    this.AddPrefix(viewModel.PrefixData);
                    this.AddPostfix(viewModel.PostfixData);
                    this.Replace(viewModel.OriginalData, viewModel.ReplaceData);
                    this.ChangeTopOffset(viewModel.TopOffsetData);
                    this.ChangeBottomOffset(viewModel.BottomOffsetData);
                    this.ChangeHeightOffset(viewModel.Heigh);
                }
               
            }
        }

        /// <summary>
        /// 改变偏移量
        /// </summary>
        /// <param name="value"></param>
        public void ChangeBottomOffset(string value)
        {
            // An empty field means "leave unchanged", so the batch dialog can set some values and
            // leave others alone.
            if (string.IsNullOrEmpty(value)) return;

            foreach (RecognitionBaseViewModelItem item in this.SelectItems)
            {
                IndependentFoundationViewModelItem father = item as IndependentFoundationViewModelItem;
                // Items of any other view-model type are skipped silently.
                if (null != father)
                {
                    double val;
                    // The text is parsed again for each item. A non-numeric value such as "abc"
                    // fails every time, so no item changes; "150" sets every selected footing to
                    // 150.
                    if (double.TryParse(value, out val))
                    {
                        father.BottomMigration = val;
                    }
                }
            }
        }


        /// <summary>
        /// 改变高度
        /// </summary>
        /// <param name="value"></param>
        public void ChangeHeightOffset(string value)
        {
            // Same pattern as ChangeBottomOffset, but it writes the item height, which
            // GenOneModelingDataParam later turns into the symbol's upper height.
            if (string.IsNullOrEmpty(value)) return;

            foreach (RecognitionBaseViewModelItem item in this.SelectItems)
            {
                IndependentFoundationViewModelItem father = item as IndependentFoundationViewModelItem;
                if (null != father)
                {
                    double val;
                    if (double.TryParse(value, out val))
                    {
                        father.Height = val;
                    }
                }
            }
        }
        #region 建模
        /// <summary>
        /// 建模
        /// </summary>
        public override bool CreateModeling()
        {
                // A transaction group so that all footings created in one run form a single entry
                // in Revit's undo list.
                TransactionGroup tg =  new TransactionGroup(this.doc);
                try
                {
                    tg.Start("批量创建承台");
                    // SingleSurface builds from the raw CapsParam records with the "Caps" family
                    // name. The other modes build from the rectangle PileCapsParam records, each
                    // carrying its own family name from GetRafName.
                    if(CapForeType == PileCapForeType.SingleSurface)
                    {
                        List<CapsParam> param = this.GenOneModelingDataParam();
                        foreach (CapsParam cap in param)
                        {
                            InstanceBuilder.CreateCaps(uiApp, cap, "Caps");
                        }
                    }
                    else
                    {
                       CreateFromPileCapsParam create = new CreateFromPileCapsParam();
                        List<PileCapsParam> param = this.GenMoreModelingDataParam();
                        foreach (PileCapsParam cap in param)
                        {
                            create.CreateCaps(this.uiApp, cap, cap.PileCapParam, cap.RfaName);
                        }
                          
                    }

                    // Assimilate merges the inner transactions opened by the builders into one
                    // undoable operation.
                    tg.Assimilate();
                }
                catch (Exception)
                {
                    // Any exception during creation rolls back the whole group, so no partial set
                    // of footings stays in the model; the method then returns false.
                    if (tg.GetStatus() == TransactionStatus.Started)
                    {
                        // Any exception during creation rolls back the whole group, so no partial
                        // set of footings stays in the model; the method then returns false.
                        tg.RollBack();
                    }
                    return false;
                    
                }
            

            return true;  
        }

        /// <summary>
        /// 得到RafName
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string GetRafName(IndependentFoundationViewModelItem item)
        {

            // Builds the family name as prefix + level part + "-" + type part. For example, level
            // "6" in DoubleSurface mode gives "XC-FM-S6-MF-TB".
            string rafNameHeard = "XC-";
            string signer = "-";
            string levelStr = string.Empty;
            string typeStr = string.Empty;
            if (item.SelectLevelType.Equals("5"))
            {
                levelStr = "FM-S5";
            }
            else if (item.SelectLevelType.Equals("6"))
            {
                levelStr = "FM-S6";
            }
            else if (item.SelectLevelType.Equals("7"))
            {
                levelStr = "FM-S7";
            }

            // SingleSurface has no type part here, so in that mode the method always returns an
            // empty string.
            if(this.CapForeType == PileCapForeType.SingleBottom)
            {
                typeStr = "MF-B";
            }
            else if(this.CapForeType == PileCapForeType.DoubleSurface)
            {
                // In DoubleSurface mode, level "6" gets the "MF-TB" suffix and any other level
                // gets "MF-TB-D".
                if(item.SelectLevelType.Equals("6"))
                {
                    typeStr = "MF-TB";
                }
                else
                {
                    typeStr = "MF-TB-D";
                }
                
            }
            else if(this.CapForeType == PileCapForeType.SingleTop)
            {
                typeStr = "MF-D";
            }
            // If either part is missing (an unknown level string or the SingleSurface mode), the
            // result is an empty name rather than a partial one.
            if (!string.IsNullOrEmpty(levelStr) && !string.IsNullOrEmpty(typeStr))
            {
                return rafNameHeard + levelStr + signer + typeStr;
            }
            return string.Empty;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(string[] lineGraphicsStyles, string[] lableGraphicsStyles, double levelEvaluation)
        {
            // These values feed CSharpToInstanceParam.GetFoundationData, so they must be set
            // before any refresh reads the DWG.
            this.LineList = lineGraphicsStyles;
            this.LableList = lableGraphicsStyles;
            this.LevelElevation = levelEvaluation;
            this.InitFormElement();
        }

        /// <summary>
        /// 重置列表数据
        /// </summary>
        public void InitFormElement()
        {
            // Resets to the full three-entry list and the single-surface mode. The explicit
            // refresh below covers the case where the mode was already SingleSurface and the
            // setter returned early.
            this.LevelNumStrs = this.MulAllType1;
            this.CapForeType = PileCapForeType.SingleSurface;

            this.RefreshOneLevelData();
        }

        /// <summary>
        /// 刷新独基数据
        /// </summary>
        public void RefreshMoreLevelData()
        {
            // The selection is cleared along with the items, because selected items from the old
            // list would no longer match any record index.
            this.Items.Clear();
            this.SelectItems.Clear(); ;
            // Builds the rectangle records only if they are not cached yet. Once they exist, later
            // mode switches reuse them as they are.
            this.GenerateMoreLevelDataFromSingleLevel();
            if(null != this.anotherSourceParams && this.anotherSourceParams.Length > 0)
            {
                for(int i =0; i < this.anotherSourceParams.Length; i ++)
                {
                    PileCapsParam curPCaps = this.anotherSourceParams[i];
                    // This assumes every record has at least one placement, because only the first
                    // placement's width and length are used as the displayed size. For example,
                    // width 1200 and length 1500 give "1200", then the SpecialChart.axb separator,
                    // then "1500".
                    double width = curPCaps._Params[0]._width; //宽度
                    double length = curPCaps._Params[0]._height; // 长度
                    string size = width.ToString() + SpecialChart.axb + length.ToString();
                    // New items start at a height of 600. Both the top and bottom offsets are
                    // taken from the record's offset converted to millimetres. Count is the number
                    // of placements sharing this type, and the size is always editable.
                    IndependentFoundationViewModelItem item = new IndependentFoundationViewModelItem(this.IdGenerator)
                    {
                        Name =  this.namedWithSize? size : curPCaps._Name,
                        Size = size,
                        SelectLevelType = this.LevelNumStrs.FirstOrDefault(),
                        Height = 600,
                        TopMigration = UnitUtils.ConvertFromInternalUnits(curPCaps._Offset, DisplayUnitType.DUT_MILLIMETERS),
                        BottomMigration = UnitUtils.ConvertFromInternalUnits(curPCaps._Offset, DisplayUnitType.DUT_MILLIMETERS),
                        Count = curPCaps._Params.Count,
                        SizeCanEdtior = true,
                        CapForType = this.CapForeType
                    };
                    // Items are appended in record order, so the item at index i matches
                    // anotherSourceParams[i] later in GenMoreModelingDataParam and ResetItemName.
                    Items.Add(item);
                }
            }
        }

        /// <summary>
        /// 刷新独基数据
        /// </summary>
        public void RefreshOneLevelData()
        {
            this.Items.Clear();
            this.SelectItems.Clear(); ;
            // Each call re-reads the DWG and replaces sourceParams, so edits made to the previous
            // records are dropped. The cached rectangle records are not rebuilt here.
            this.sourceParams = CSharpToInstanceParam.GetFoundationData(InstanceBuilder._DwgFullPath, this.LineList ,this.LableList, this.LevelElevation);
            string shapeType = string.Empty;
            string symbolName = string.Empty;
            if (this.sourceParams != null && this.sourceParams.Length > 0)
            {
                for (int i = 0; i < this.sourceParams.Length; i++)
                {                    
                    CapsParam curParam = sourceParams[i];
                    // Splits the symbol description into a shape type and a size text. The size
                    // text becomes the item's displayed size, and its name too when NamedWithSize
                    // is on.
                    ShapeNames.GetSymbolParamText(curParam._SymbolParam, out shapeType, out symbolName);
                    // The size is editable only for the two shape types named below. Count is the
                    // number of placements that share this record.
                    IndependentFoundationViewModelItem item = new IndependentFoundationViewModelItem(this.IdGenerator)
                    {
                        Name = this.namedWithSize? symbolName : curParam._Name,
                        Size = symbolName,
                        SelectLevelType = this.LevelNumStrs?.FirstOrDefault(),
                        Height = 600,
                        TopMigration = UnitUtils.ConvertFromInternalUnits(curParam._Offset, DisplayUnitType.DUT_MILLIMETERS),
                        Count = curParam._CapParam.Length,
                        SizeCanEdtior = shapeType == "HM-圆形" || shapeType == "HM-矩形",
                        CapForType = this.CapForeType
                    };
                    this.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// 生成更多层数据
        /// </summary>
        private void GenerateMoreLevelDataFromSingleLevel()
        {
            // Skips all work if rectangle records are already cached. If not, it reuses the
            // current single-surface records and reads the DWG only when none have been loaded
            // yet.
            if(null == this.anotherSourceParams || this.anotherSourceParams.Length == 0)
            {
                if(null == this.sourceParams || this.sourceParams.Length == 0)
                {
                    this.sourceParams = CSharpToInstanceParam.GetFoundationData(InstanceBuilder._DwgFullPath, this.LineList, this.LableList, this.LevelElevation);
                }
               
                if (null != this.sourceParams && this.sourceParams.Length > 0)
                {
                    List<PileCapsParam> result = new List<PileCapsParam>();
                    for (int i = 0; i < this.sourceParams.Length; i++)
                    {
                        CapsParam curParam = this.sourceParams[i];
                        // Only rectangular symbols are converted. Records with any other shape are
                        // dropped, so this array can be shorter than sourceParams.
                        if (null != curParam._SymbolParam && curParam._SymbolParam is HyRectangle)
                        {
                            HyRectangle hyRect = curParam._SymbolParam as HyRectangle;
                            List<CapTransParam> cap = new List<CapTransParam>();
                            for (int j = 0; j < curParam._CapParam.Length; j++)
                            {
                                CapParam tmp = curParam._CapParam[j];
                                // Each placement keeps its rotation. Its location and the
                                // rectangle's width and length are converted from Revit internal
                                // units to millimetres, and the size is rounded to a whole number.
                                CapTransParam trans = new CapTransParam()
                                {
                                    _rotate = tmp._Rotate,
                                    _pt = new pointExport { X = MathTool.RevitTomm(tmp._Location.X), Y = MathTool.RevitTomm(tmp._Location.Y) },                                  
                                    _width = MathTool.RevitTomm(hyRect._width).RoundTo(0),
                                    _height = MathTool.RevitTomm(hyRect._length).RoundTo(0)
                                };
                                cap.Add(trans);
                            }
                            PileCapsParam anotherCap = new PileCapsParam(curParam.Name, curParam._SymbolName, curParam._Offset,cap, curParam._strConcreteLevel );
                            result.Add(anotherCap);
                        }
                    }
                    // Copies the list into the cached array in the same order, which fixes the
                    // item order used by RefreshMoreLevelData.
                    this.anotherSourceParams = new PileCapsParam[result.Count];
                    for (int i = 0; i < result.Count; i++)
                    {
                        this.anotherSourceParams[i] = result[i];
                    }
                }
            }    
            
        }

        /// <summary>
        /// 生成另一种矩形独基Param
        /// </summary>
        /// <returns></returns>
        private List<PileCapsParam> GenMoreModelingDataParam()
        {
            List<PileCapsParam> capParamList = new List<PileCapsParam>();
            for (int i = 0; i < this.Items.Count; i++)
            {
                IndependentFoundationViewModelItem viewModel = this.Items[i] as IndependentFoundationViewModelItem;
                // Relies on Items being built from anotherSourceParams in the same order, so index
                // i in both refers to the same foundation type.
                PileCapsParam p1 = this.anotherSourceParams[i];
                p1._Name = viewModel.Name;
                double migration;
                // SingleTop places the footing by its top offset and the other modes by the bottom
                // offset. The millimetre value is converted back to internal units.
                if (CapForeType == PileCapForeType.SingleTop)
                {
                    migration = viewModel.TopMigration;                    
                }
                else
                {
                    migration = viewModel.BottomMigration;
                }
                p1._Offset = UnitUtils.ConvertToInternalUnits(migration, DisplayUnitType.DUT_MILLIMETERS);
                int width = 0, length = 0;
                // If the edited size parses as a rectangle, every placement gets the new width and
                // length but keeps its point and rotation. If it does not parse, the existing
                // placements are left unchanged.
                if (MathTool.ParseRectangleSize(viewModel.Size, out width, out length))
                {
                    List<CapTransParam> cap = new List<CapTransParam>();
                    foreach (CapTransParam tmp in p1._Params)
                    {
                        CapTransParam transParam = new CapTransParam();
                        transParam._height = length;
                        transParam._width = width;
                        transParam._pt = tmp._pt;
                        transParam._rotate = tmp._rotate;
                        cap.Add(transParam);

                    }
                    p1._Params = cap;
                }

                // When items are not named by size, the builder is told to reuse a family symbol
                // of the same name.
                p1._bUseSameNameFamilySymbol = !this.namedWithSize;
                p1.RfaName = GetRafName(viewModel);
                p1.PileCapParam = viewModel.PileCapParam;
                p1._SymbolName = viewModel.Name;
                capParamList.Add(p1);
            }

            return capParamList;
        }

        /// <summary>
        /// 生成一种配桩样式的矩形独基Param
        /// </summary>
        /// <returns></returns>
        private List<CapsParam> GenOneModelingDataParam()
        {
            List<CapsParam> capParamList = new List<CapsParam>();
            for (int i = 0; i < this.Items.Count; i++)
            {
                IndependentFoundationViewModelItem viewModel = this.Items[i] as IndependentFoundationViewModelItem;
                // Indexes sourceParams in parallel with Items, which holds while the list comes
                // from RefreshOneLevelData.
                CapsParam p1 = sourceParams[i];
                // Geometry is rewritten only for editable sizes. A single integer such as "800"
                // sets a circle radius, or both sides of a rectangle, to 800 mm.
                if (viewModel.SizeCanEdtior)
                {
                    int val;
                    if(int.TryParse(viewModel.Size, out val))
                    {
                        if(p1._SymbolParam is Sphere)
                        {
                            (p1._SymbolParam as Sphere)._radius = MathTool.mmToRevit(val);
                        }
                        else if(p1._SymbolParam is HyRectangle)
                        {
                            HyRectangle parm = p1._SymbolParam as HyRectangle;
                            parm._length = MathTool.mmToRevit(val);
                            parm._width = parm._length;
                        }
                    }
                    else
                    {
                        // Otherwise the size is parsed as a rectangle. Its first number becomes
                        // the radius or the length, and its second the rectangle width. A size
                        // matching neither form leaves the geometry as read from the DWG.
                        int vOne = 0, vTwo = 0;
                        if(MathTool.ParseRectangleSize(viewModel.Size, out vOne, out vTwo))
                        {
                            if(p1._SymbolParam is Sphere)
                            {
                                (p1._SymbolParam as Sphere)._radius = MathTool.mmToRevit(vOne);
                            }
                            else if(p1._SymbolParam is HyRectangle)
                            {
                                HyRectangle parm = p1._SymbolParam as HyRectangle;
                                parm._length = MathTool.mmToRevit(vOne);
                                parm._width = MathTool.mmToRevit(vTwo);
                            }
                        }
                    }
                }
                p1._Name = viewModel.Name;
                // Height and top offset go from millimetres to internal units. The item name
                // serves as both the instance name and the symbol name.
                p1._SymbolParam._UpHeigth = MathTool.mmToRevit(viewModel.Height);
                p1._Offset = UnitUtils.ConvertToInternalUnits(viewModel.TopMigration, DisplayUnitType.DUT_MILLIMETERS);
                p1._SymbolName = viewModel.Name;
                p1._bUseSameNameFamilySymbol = !this.namedWithSize;
                capParamList.Add(p1);
            }
            return capParamList;
        }

        /// <summary>
        /// 刷新层面列表
        /// </summary>

        private void RefreshLevelNumstrs()
        {
            // SingleTop keeps whatever level list is already shown. SingleBottom gets the
            // three-entry list and DoubleSurface the two-entry list.
            if (this.capForeType == PileCapForeType.SingleTop) 
            {
                return;
            }
            if (this.CapForeType == PileCapForeType.SingleBottom)
            {
                this.LevelNumStrs = this.MulAllType1;
            }
            else
            {
                this.LevelNumStrs = this.MulAllType2;
            }
        }

        /// <summary>
        /// 重置名字
        /// </summary>
        private void ResetItemName(bool withSize)
        {
            // Renames each item either to its size text or back to the name of the record at the
            // same index. The list of records consulted depends on the mode.
            if(this.Items.Count > 0)
            {
               
                // Any exception while renaming is caught and ignored, which ends the loop and
                // leaves the items after that point with their previous names.
                try
                {
                    for (int i = 0; i < this.Items.Count; i++)
                    {
                        RecognitionBaseViewModelItem item = this.Items[i];
                        string oldName = string.Empty;
                        if(CapForeType == PileCapForeType.SingleSurface)
                        {
                            oldName = sourceParams[i].Name;
                        }
                        else
                        {
                            oldName = anotherSourceParams[i].Name;
                        }
                        item.Name = withSize ? item.Size : oldName;
                    }
                }
                catch (Exception)
                {

                }
                
            }
        }
        #endregion 建模

        #endregion command

        #region private field
        
        /// <summary>
        /// Cache of rectangle-only records for the multi-level modes. It is built once by
        /// GenerateMoreLevelDataFromSingleLevel and then edited in place by
        /// GenMoreModelingDataParam.
        /// </summary>
        private PileCapsParam[] anotherSourceParams;

        /// <summary>
        /// Backing field for CapForeType. It is assigned directly only in the constructor, so that
        /// no refresh runs there.
        /// </summary>
        private PileCapForeType capForeType;

        private string[] LableList;

        /// <summary>
        /// Elevation handed to the DWG reader together with the style lists.
        /// </summary>
        private double LevelElevation;

        private string[] LineList;

        /// <summary>
        /// 所有层面
        /// </summary>
        private List<string> MulAllType1;

        /// <summary>
        /// 所有层面
        /// </summary>
        private List<string> MulAllType2;

        /// <summary>
        /// When true, items display their size as their name, and modeling stops reusing symbols of
        /// the same name.
        /// </summary>
        private bool namedWithSize;

        /// <summary>
        /// Raw records from the last DWG read. They are replaced on every RefreshOneLevelData call
        /// and edited in place by GenOneModelingDataParam.
        /// </summary>
        private CapsParam[] sourceParams;
        /// <summary>
        /// Backing field for LevelNumStrs. It holds one of the two lists built in the constructor,
        /// so setting the same list again raises no notification.
        /// </summary>
        private List<string> levelNumStrs;

        #endregion private field
    }
}

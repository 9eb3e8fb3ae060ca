/*
 * Recognises beams in an imported CAD drawing and turns them into Revit beams. RefreshData finds
 * column outlines, asks GetBeamData for BeamsParam records from the chosen line and label layers,
 * sorts them by name, and GenViewData makes one grid row per record, pairing each row with its
 * BeamsParam in ItemDictionary. Some options re-run recognition and drop every row edit, while
 * span and size naming only rename rows in place. CreateModeling copies row values back into the
 * paired BeamsParam and builds the beams in one transaction group. RefreshData reads LineList and
 * LableList, so InitData must run before any refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 梁识别视图模型
    /// </summary>
    public class BeamRecognitionViewModel : CadRecognitionBaseViewModel
    {
        #region private
        /// <summary>
        /// 识别得到的梁族类型数目
        /// </summary>
        private int BeamCount;
        /// <summary>
        /// 梁参数列表
        /// </summary>
        private List<BeamsParam> BeamsParamList;
        /// <summary>
        /// 是否打断单段排梁
        /// </summary>
        private bool breakSingleBeam;

        /// <summary>
        /// 搜索方式
        /// </summary>
        private SearchType curSearchType;

        /// <summary>
        /// 高度为0的名称个数
        /// </summary>
        private int HeightIsZeroCount;
        /// <summary>
        /// 是否包含跨数
        /// </summary>
        private bool isContainSpan;

        /// <summary>
        /// 业务对象，这里指UI中的ViewModelItem和梁参数BeamsParam的关系
        /// </summary>
        private Dictionary<ViewModelItem.RecognitionBaseViewModelItem, BeamsParam> ItemDictionary;

        /// <summary>
        /// 标注图层列表
        /// </summary>
        private string[] LableList;
        /// <summary>
        /// 线图层列表
        /// </summary>
        private string[] LineList;

        /// <summary>
        /// 是否仅通过尺寸命名
        /// </summary>
        private bool onlyNamedBySize;

        /// <summary>
        /// 最大适应距离
        /// </summary>
        private int maxWidth;
        #endregion
        #region public
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="document"></param>
        /// <param name="uiApplication"></param>
        public BeamRecognitionViewModel(Document document, UIApplication uiApplication)
            : base(document, uiApplication)
        {
            BeamsParamList = new List<BeamsParam>();
            ItemDictionary = new Dictionary<ViewModelItem.RecognitionBaseViewModelItem, BeamsParam>();
            TitleName = "设计识别-结构识别-识别梁";
        }

        /// <summary>
        /// 是否打断单段排梁
        /// </summary>
        public bool BreakSingleBeam
        {
            get { return breakSingleBeam; }
            set
            {
                if (breakSingleBeam != value)
                {
                    breakSingleBeam = value;
                    RaisePropertyChanged("BreakSingleBeam");
                    // Splitting single beams is done inside GetBeamData, so this toggle re-runs
                    // recognition, which rebuilds every row and discards manual edits to names,
                    // sizes and offsets.
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// IsContainSpan
        /// </summary>
        public bool IsContainSpan
        {
            get { return isContainSpan; }
            set
            {
                if (isContainSpan != value)
                {
                    isContainSpan = value;
                    RaisePropertyChanged("IsContainSpan");
                    BeamsParam beamParam;
                    foreach (var recognitionBaseViewModelItem in Items)
                    {
                        if (ItemDictionary.TryGetValue(recognitionBaseViewModelItem, out beamParam))
                        {
                            if (isContainSpan)
                            {
                                // Turning span back on restores the full recognised name from the
                                // paired BeamsParam, because trimming discarded the suffix from
                                // the row name; rows named by size keep their size.
                                recognitionBaseViewModelItem.Name = onlyNamedBySize ? recognitionBaseViewModelItem.Size : beamParam.Name;
                            }
                            else
                            {
                                // The match ignores case, so "KL1-L3" and "KL1-l3" both become
                                // "KL1"; an index of 0 is treated as no match, so a name that
                                // starts with "-L" is searched again for "-R".
                                var index = recognitionBaseViewModelItem.Name.IndexOf("-L", StringComparison.OrdinalIgnoreCase);
                                if (index <= 0)
                                {
                                    index = recognitionBaseViewModelItem.Name.IndexOf("-R", StringComparison.OrdinalIgnoreCase);
                                }
                                if (index > 0)
                                {
                                    // Only the row name is cut; the paired BeamsParam keeps its
                                    // name, which is what lets the span option be turned back on.
                                    recognitionBaseViewModelItem.Name = recognitionBaseViewModelItem.Name.Substring(0, index);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否仅通过尺寸命名
        /// </summary>
        public bool OnlyNamedBySize
        {
            get { return onlyNamedBySize; }
            set
            {
                if (onlyNamedBySize != value)
                {
                    onlyNamedBySize = value;
                    RaisePropertyChanged("OnlyNamedBySize");
                    // Unlike BreakSingleBeam, this does not re-run recognition; the rows keep
                    // their edited sizes and offsets and are only renamed.
                    ModifyViewDataByOnlyNamedBySize();
                }
            }
        }

        /// <summary>
        /// 最大适应距离
        /// </summary>
        public int MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                // The setter does not refresh; the new distance reaches GetBeamData only when
                // MaxWidthChanged calls RefreshData.
                if (maxWidth != value)
                {
                    maxWidth = value;
                    RaisePropertyChanged("MaxWidth");
                }
            }
        }

        public void MaxWidthChanged()
        {
            RefreshData();
        }

        #endregion

        #region command

        /// <summary>
        ///     表格批量修改
        /// </summary>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // With no rows selected the dialog is never shown and nothing changes.
            if (SelectItems.Count > 0)
            {
                BaseBatchChanges containerDialog = new BaseBatchChanges("梁修改");
                BeamTopOffsetViewModel beamTopOffsetViewModel = new BeamTopOffsetViewModel();
                containerDialog.DataContext = beamTopOffsetViewModel;
                bool? dialogShow = containerDialog.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true applies the edits:
                // first prefix, postfix and replace on names, then size and top offset.
                if (dialogShow != null && dialogShow.Value)
                {
                    AddPrefix(beamTopOffsetViewModel.PrefixData);
                    AddPostfix(beamTopOffsetViewModel.PostfixData);
                    Replace(beamTopOffsetViewModel.OriginalData, beamTopOffsetViewModel.ReplaceData);
                    ChangeBeamParamForSelectItems(beamTopOffsetViewModel.OriginalSize,beamTopOffsetViewModel.NewSize, beamTopOffsetViewModel.TopOffsetData);
                }
            }
        }

        /// <summary>
        /// 根据尺寸和顶部距离修改选中梁
        /// </summary>
        /// <param name="originalSize">原始尺寸</param>
        /// <param name="newSize">新尺寸</param>
        /// <param name="topOffsetParam">顶部距离</param>
        public void ChangeBeamParamForSelectItems(string originalSize, string newSize, string topOffsetParam)
        {
            double topOffset = 0;
            // The offset is applied only when the text parses as a double, so empty text or "abc"
            // leaves every offset untouched, while "-50" sets -50 on all selected rows.
            bool updateTopOffset = (!string.IsNullOrEmpty(topOffsetParam)) &&(Double.TryParse(topOffsetParam, out topOffset));
            // Both texts are needed, and rows match by exact string, so "300x600" does not match a
            // row showing "300X600" or "300 x 600".
            bool updateSize = (!string.IsNullOrEmpty(originalSize))&&(!string.IsNullOrEmpty(newSize));

            if (!updateTopOffset && !updateSize)
            {
                return;
            }

            foreach (var viewModelItem in SelectItems)
            {
                if (updateTopOffset)
                {
                    // The offset goes to every selected row, whether or not its size matched.
                    viewModelItem.TopMigration = topOffset;
                }

                if (updateSize && viewModelItem.Size == originalSize)
                {
                    viewModelItem.Size = newSize;
                }
            }
        }

        /// <summary>
        /// 选择改变
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CheckedChange(object param)
        {
            RefreshData();
        }

        #endregion
        #region Private 方法

        /// <summary>
        /// 将识别到的梁创建到Revit文档中
        /// </summary>
        /// <returns>true表示创建成功,false表示创建失败</returns>
        public override bool CreateModeling()
        {
            // The group holds the family-load and beam-creation transactions, so Assimilate merges
            // them into one undo step and a rollback removes both.
            TransactionGroup transGroupModeling = new TransactionGroup(doc);
            try
            {
                transGroupModeling.Start("AStep"); //整个事务组开启
                                                   //单线程生成梁模型的参数数据
                List<BeamsParam> tempListBeams = GenModelingDataParam();
                ThreadingProgressHelper.ShowProgressWindow();
                // The maximum is one step for loading the template family plus one per beam, e.g.
                // 10 beams give 11.
                IProgress<int> progress = ThreadingProgressHelper.CreateProgressBar(title: "生成实体", maxValue: tempListBeams.Count + 1);
                // BeamsParamCompare orders by section area, largest first, so bigger beams are
                // created before smaller ones.
                tempListBeams.Sort(BeamsParamCompare);
                Transaction loadFamilyTrans = new Transaction(doc, "生成族并加载到项目");
                try
                {
                    FailureHandlingOptions loadFamilyOptions = loadFamilyTrans.GetFailureHandlingOptions();
                    loadFamilyOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    // Failures left after a rollback are cleared instead of being shown.
                    loadFamilyOptions.SetClearAfterRollback(true);
                    loadFamilyTrans.SetFailureHandlingOptions(loadFamilyOptions);
                    loadFamilyTrans.Start();
                    string fullPath = FamilyTool.ModBimInstallLocation + InstanceBuilder.beamTemplateRelativePath;
                    FamilyTool.LoadTemplateFamily(doc, "结构框架", fullPath);
                    loadFamilyTrans.Commit();
                }
                catch (Exception)
                {
                    // A failed family load rolls back both the transaction and the group; the
                    // finally block still closes the progress window.
                    loadFamilyTrans.RollBack();
                    transGroupModeling.RollBack();
                    return false;
                }
                progress.Report(1);
                ThreadingProgressHelper.ProcessMessages();
                // The using block rolls the transaction back if a beam throws, so the group can
                // be rolled back below.
                using (Transaction createBeamsTrans = new Transaction(doc, "生成实体梁"))
                {
                    FailureHandlingOptions createBeamsOptions = createBeamsTrans.GetFailureHandlingOptions();
                    createBeamsOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    createBeamsTrans.SetFailureHandlingOptions(createBeamsOptions);
                    createBeamsTrans.Start();
                    foreach (BeamsParam Para in tempListBeams)
                    {
                        InstanceBuilder.CreateBeams(uiApp, Para);
                        progress.Report(1);
                        ThreadingProgressHelper.ProcessMessages();
                    }
                    createBeamsTrans.Commit();
                }

                // Assimilate also ends the group, so the outer catch's status check finds it no
                // longer started.
                transGroupModeling.Assimilate(); //事务组结束，要么都交，要么都回滚
            }
            catch (Exception)
            {
                // The group may still be open here, e.g. after an exception from
                // GenModelingDataParam or from a beam, so it is rolled back only in that state.
                if (transGroupModeling.GetStatus() == TransactionStatus.Started)
                {
                    transGroupModeling.RollBack();
                }
                return false;
            }
            finally
            {
                ThreadingProgressHelper.CloseProgressWindow();
            }
            return true;
        }

        /// <summary>
        /// 获取各个梁信息，构建BeamsParam类的实例
        /// </summary>
        /// <returns>返回梁信息列表</returns>
        public List<BeamsParam> GenModelingDataParam()
        {
            List<BeamsParam> ret = new List<BeamsParam>();
            foreach (ViewModelItem.RecognitionBaseViewModelItem item in Items)
            {
                TMPoint p = new TMPoint();
                // Rows made by GenViewData are added to Items and ItemDictionary together, so each
                // of them has a pair; the indexer throws for a row without one.
                BeamsParam tempParam = ItemDictionary[item];
                tempParam._Name = item.Name;
                // A size such as "300x600" gives X and Y from 300 and 600 millimetres in Revit
                // units.
                SizeToDataParam(item.Size, ref p);
                tempParam._Size._X = p._X;
                tempParam._Size._Y = p._Y;
                tempParam._offset = item.TopMigration;
                tempParam._bUseSameNameFamilySymbol = true;
                ret.Add(tempParam);
            }

            return ret;
        }

        /// <summary>
        /// 生成视图的信息
        /// </summary>
        public void GenViewData()
        {
            foreach (var beam in BeamsParamList)
            {
                var recognitionBaseViewModelItem = new BeamRecognitionViewModelItem(IdGenerator);
                // Sizes are rounded to whole millimetres for display, e.g. 299.6 by 600.2 shows as
                // "300x600".
                recognitionBaseViewModelItem.Size = SizeToViewItem(beam._Size);
                recognitionBaseViewModelItem.Name = onlyNamedBySize ? recognitionBaseViewModelItem.Size : beam._BeamName;
                recognitionBaseViewModelItem.TopMigration = beam._offset;
                // Count is taken from the length of the beam's _Curve array.
                recognitionBaseViewModelItem.Count = beam._Curve.Length;
                Items.Add(recognitionBaseViewModelItem);
                // Each row is keyed by its own object, so rows with equal names or sizes still get
                // separate pairings.
                ItemDictionary.Add(recognitionBaseViewModelItem, beam);
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="lineGraphicsStyles"></param>
        /// <param name="lableGraphicsStyles"></param>
        /// <param name="searchType"></param>
        public void InitData(string[] lineGraphicsStyles, string[] lableGraphicsStyles, SearchType searchType)
        {
            LineList = lineGraphicsStyles;
            LableList = lableGraphicsStyles;
            curSearchType = searchType;
            // Backing fields are set directly so that no property setter fires a refresh; span
            // starts on, the distance starts at 800, and a single RefreshData runs at the end.
            isContainSpan = true;
            maxWidth = 800;

            RefreshData();
        }

        /// <summary>
        /// 根据是否仅通过尺寸命名，修改构件名称
        /// </summary>
        public void ModifyViewDataByOnlyNamedBySize()
        {
            foreach (var viewModelItem in this.Items)
            {
                var beamParam = ItemDictionary[viewModelItem];
                viewModelItem.Name = onlyNamedBySize ? viewModelItem.Size : beamParam.Name;
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshData()
        {
            // All three collections are emptied together so that rows and pairings are rebuilt
            // from scratch and stay in step.
            BeamsParamList.Clear();
            this.Items.Clear();
            ItemDictionary.Clear();
            // FoundCurves and ListLineGap go to GetBeamData empty, while ListColumn is filled by
            // FindRelationColumnCurveArray.
            List<Curve> FoundCurves = new List<Curve>();
            List<double> ListLineGap = new List<double>();
            List<CurveArray> ListColumn = new List<CurveArray>();
            CadRecognitionHelper.FindRelationColumnCurveArray(this.uiApp.ActiveUIDocument.Document,
                 InstanceBuilder._DwgImportInstance, out ListColumn, curSearchType);
            BeamsParam[] tempBeamList =
                CSharpToInstanceParam.GetBeamData(doc, InstanceBuilder._DwgFullPath, LineList.ToArray(), LableList.ToArray(),
                    FoundCurves, ListLineGap, ListColumn, InstanceBuilder._DwgTrans, isContainSpan, breakSingleBeam, maxWidth, ref HeightIsZeroCount, ref BeamCount);
            // Sorting by name before GenViewData sets the order of the grid rows.
            CadRecognitionHelper.SortByName(tempBeamList);
            BeamsParamList = tempBeamList.ToList();
            GenViewData();
        }

        #endregion

        #region 私有辅助方法
        /// <summary>
        /// 界面上的梁宽高（毫米，如"300x600"）转为梁参数的截面尺寸
        /// </summary>
        private static void SizeToDataParam(string size, ref TMPoint point)
        {
            // Only a lowercase 'x' splits, so "300X600" gives one part and sizeArr[1] throws;
            // double.Parse throws on text that is not a number.
            string[] sizeArr = size.Split('x');
            point._X = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(double.Parse(sizeArr[0]));
            point._Y = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(double.Parse(sizeArr[1]));
        }

        /// <summary>
        /// 梁参数的截面尺寸转为界面上的梁宽高，取整到毫米
        /// </summary>
        private static string SizeToViewItem(TMPoint size)
        {
            // Convert.ToInt32 rounds to the nearest integer, and exact halves go to the even one.
            return Convert.ToInt32(Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm(size._X)) + "x" + Convert.ToInt32(Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm(size._Y));
        }

        /// <summary>
        /// 比较两个梁的参数
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <returns></returns>
        private static int BeamsParamCompare(BeamsParam param1, BeamsParam param2)
        {
            // The arguments are swapped so that a larger area sorts first, e.g. 300x600 comes
            // before 250x500; areas within the 0.0001 tolerance count as equal.
            return MathCalcFunc.CompareValue(param2._Size._X * param2._Size._Y, param1._Size._X * param1._Size._Y, 0.0001);
        }
        #endregion
    }
}

/*
 * Turns recognized pile groups into editable rows and then pushes the user's edits back into those
 * same groups before building piles in the Revit document. InitShowData stores the incoming array
 * and creates one row per element in the same order. CreateModeling and ResetItemName depend on
 * that order, because they pair row i with array element i. The NamedWithSize flag does two jobs:
 * it switches each row's name between its size text and the group's own name, and it decides
 * whether same-named family symbols are reused. BatchChanges applies a dialog's values to the
 * selected rows only.
 */
#region Namespaces

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;

#endregion

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class PileRecognitionViewModel : CadRecognitionBaseViewModel
    {
        #region Private Fields
        /// <summary>
        /// Holds the array given to InitShowData; CreateModeling edits its elements in place and
        /// then hands them to the builder.
        /// </summary>
        PilesParam[] sourceParams = null;

        /// <summary>
        /// When true, row names show size text and CreateModeling turns off reuse of same-named
        /// family symbols.
        /// </summary>
        private bool namedWithSize = false;

        #endregion

        #region Public Properties

        public bool NamedWithSize
        {
            get { return namedWithSize; }
            set
            {
                if (namedWithSize != value)
                {
                    namedWithSize = value;
                    RaisePropertyChanged("NamedWithSize");
                    // Runs only when the value actually changes, so setting the same value again
                    // does not overwrite names the user has edited.
                    ResetItemName(value);
                }
            }
        }

        #endregion

        #region Constructors

        public PileRecognitionViewModel(Document document, UIApplication uiApplication)
            : base(document, uiApplication)
        {
            this.TitleName = "属性确认";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds both lists from scratch, so earlier rows and selections are discarded; a null
        /// or empty array leaves both lists empty.
        /// </summary>
        public void InitShowData(PilesParam[] paramArray)
        {
            Items.Clear();
            SelectItems.Clear();
            sourceParams = paramArray;
            string headName = "";
            string sizeText = "";
            if(paramArray != null && paramArray.Length > 0)
            {
                for(int i = 0; i < paramArray.Length; i++)
                {
                    PilesParam item = paramArray[i];
                    // Fills headName and sizeText from the symbol parameters, and only sizeText is
                    // used for the row.
                    ShapeNames.GetSymbolParamText(item._SymbolParam, out headName, out sizeText);
                    PileRecognitionViewModelItem pileRecognitionViewModelItem = new PileRecognitionViewModelItem(IdGenerator)
                    {
                        Name = item.Name,
                        Count = item._PileParam.Length,
                        Size = sizeText,
                        TopMigration = item._Offset,
                        UpHeigh=0,
                        Depth = 12000,
                    };
                    Items.Add(pileRecognitionViewModelItem);
                }
            }
        }

        #endregion
        #region Command Methods
        
        public override bool CreateModeling()
        {
            int d1 = 0, d2 = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                PileRecognitionViewModelItem item = Items[i] as PileRecognitionViewModelItem;
                // Indexes the stored array by row position, which holds only while Items is in the
                // same order InitShowData created it.
                PilesParam pilesParam = sourceParams[i];
                if(item != null)
                {
                    // TopMigration is converted as metres directly, unlike Depth and UpHeigh,
                    // which are divided by 1000 first.
                    pilesParam._Offset = UnitUtils.ConvertToInternalUnits(item.TopMigration, DisplayUnitType.DUT_METERS);
                    if (item.SizeCanEdtior)
                    {
                        int size;
                        // A plain integer such as "800" sets the radius, or sets both length and
                        // width so the rectangle is square.
                        if (int.TryParse(item.Size, out size))
                        {
                            if (pilesParam._SymbolParam is Sphere)
                            {
                                (pilesParam._SymbolParam as Sphere)._radius = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit((double)size);
                            }
                            else if (pilesParam._SymbolParam is HyRectangle)
                            {
                                HyRectangle rectangle = pilesParam._SymbolParam as HyRectangle;
                                rectangle._length = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit((double)size);
                                rectangle._width = rectangle._length;
                            }
                        }
                        else
                        {
                            // Any other text goes to ParseRectangleSize; a sphere takes only d1,
                            // while a rectangle takes d1 as its length and d2 as its width.
                            if (Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.ParseRectangleSize(item.Size, out d1, out d2))
                            {
                                if (pilesParam._SymbolParam is Sphere)
                                {
                                    (pilesParam._SymbolParam as Sphere)._radius = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit((double)d1);
                                }
                                else if (pilesParam._SymbolParam is HyRectangle)
                                {
                                    HyRectangle rectangle = pilesParam._SymbolParam as HyRectangle;
                                    rectangle._length = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit((double)d1);
                                    rectangle._width = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit((double)d2);
                                }
                            }
                        }
                    }

                    pilesParam._Name = item.Name;
                    // For example, a Depth of 12000 becomes 12 m before conversion to Revit
                    // internal units.
                    pilesParam._SymbolParam._Depth = UnitUtils.ConvertToInternalUnits(item.Depth / 1000d, DisplayUnitType.DUT_METERS);
                    pilesParam._SymbolParam._UpHeigth = UnitUtils.ConvertToInternalUnits(item.UpHeigh / 1000d, DisplayUnitType.DUT_METERS);
                    pilesParam._bUseSameNameFamilySymbol = !this.namedWithSize;
                }
            }

            // Grouping every pile creation in one TransactionGroup lets Assimilate merge them into
            // a single undo step, or lets RollBack discard them all together.
            TransactionGroup transactionGroup = new TransactionGroup(doc);
            try
            {
                transactionGroup.Start("创建桩");
                // Builds every stored group, including any whose row was not a
                // PileRecognitionViewModelItem and so was left unedited.
                foreach (PilesParam pilesParam in sourceParams)
                {
                    InstanceBuilder.CreatePiles(uiApp, pilesParam);
                }
                transactionGroup.Assimilate();
            }
            catch (Exception)
            {
                // RollBack is called only when the group has started, since the exception may come
                // before Start or after Assimilate.
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                {
                    transactionGroup.RollBack();
                }
                return false;
            }
            // Returns true only when creation succeeded; a failure returns false above.
            return true;
        }

        /// <summary>
        /// 重新定名
        /// </summary>
        /// <param name="withSize"></param>
        private void ResetItemName(bool withSize)
        {
            if(this.Items.Count > 0)
            {
                try
                {
                    for(int i = 0; i < this.Items.Count; i++)
                    {
                        RecognitionBaseViewModelItem item = this.Items[i];
                        PilesParam param = this.sourceParams[i];
                        // Turning the flag on copies each row's Size into its Name; turning it off
                        // restores the group's Name. Either way, any manual renames are lost.
                        item.Name = withSize ? item.Size : param.Name;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
       
        /// <summary>
        /// Runs only when rows are selected, and changes nothing unless the dialog returns true.
        /// </summary>
        [Command]
        public void BatchChanges(object param)
        {
            if (this.SelectItems.Count > 0)
            {
                BaseBatchChanges batchChanges = new BaseBatchChanges("批量修改参数");
                PileBottomSettingViewModel viewModel = new PileBottomSettingViewModel();
                batchChanges.DataContext = viewModel;
                var resultOK = batchChanges.ShowDialog();
                if (resultOK.HasValue && resultOK.Value)
                {
                    // Prefix and postfix are applied before Replace, so the replace step sees
                    // names that already carry them.
                    this.AddPrefix(viewModel.PrefixData);
                    this.AddPostfix(viewModel.PostfixData);
                    this.Replace(viewModel.OriginalData, viewModel.ReplaceData);
                    this.ChangeTopOffset(viewModel.TopOffsetBottom);
                    this.ChangeSettingData(viewModel.UpHeighBottom, true);
                    this.ChangeSettingData(viewModel.DepthBottom, false);
                }
            }
        }

        /// <summary>
        /// Sets UpHeigh when isUpHeigh is true, otherwise Depth, on each selected pile row. A null
        /// or empty value, or text that is not an integer, leaves every row unchanged.
        /// </summary>
        public void ChangeSettingData(string value, bool isUpHeigh)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            foreach (RecognitionBaseViewModelItem item in SelectItems)
            {
                if (item is PileRecognitionViewModelItem)
                {
                    int val;
                    if (isUpHeigh)
                    {
                        if (int.TryParse(value, out val))
                        {
                            (item as PileRecognitionViewModelItem).UpHeigh = val;
                        }
                    }
                    else
                    {
                        if (int.TryParse(value, out val))
                        {
                            (item as PileRecognitionViewModelItem).Depth = val;
                        }
                    }
                }
            }
        }
        #endregion
    }
}

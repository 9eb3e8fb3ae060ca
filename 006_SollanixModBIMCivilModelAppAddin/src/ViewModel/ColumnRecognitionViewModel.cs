/*
 * Lists each recognized column group as one editable row and creates Revit columns from the edited
 * rows. Init keeps the passed array as sourceParams, so row i always belongs to sourceParams[i].
 * CreateModeling writes each row's offset, size and name back into that element and builds every
 * group inside one transaction group. The NamedWithSize setting switches row names between the
 * size text and the recognized name. It also decides whether creation may reuse a family symbol
 * with the same name.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using System;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class ColumnRecognitionViewModel : CadRecognitionBaseViewModel
    {
        bool namedWithSize = false;
        /// <summary>
        /// Rows are renamed only when the value actually changes, after the change notification is
        /// raised.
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

        public ColumnRecognitionViewModel(Document document, UIApplication uiApplication) : base(document, uiApplication)
        {
            SettingList.Add("命名");
            TitleName = "调整";
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // Requires a selection; the batch edits run only when the dialog returns true.
            if (SelectItems.Count > 0)
            {
                BaseBatchChanges batchChanges = new BaseBatchChanges($"批量修改");

                TopOffsetViewModel batchViewModel = new TopOffsetViewModel();
                batchChanges.DataContext = batchViewModel;
                if (batchChanges.ShowDialog() == true)
                {
                    AddPrefix(batchViewModel.PrefixData);
                    AddPostfix(batchViewModel.PostfixData);
                    Replace(batchViewModel.OriginalData, batchViewModel.ReplaceData);
                    ChangeTopOffset(batchViewModel.TopOffsetData);
                }
            }
        }

        public override bool CreateModeling()
        {
            // Relies on Items and sourceParams having the same order and length, as Init sets them
            // up.
            for(int i= 0; i < Items.Count;i++)
            {
                RecognitionBaseViewModelItem modelItem = Items[i];
                ColumnsParam columnsParam = sourceParams[i];
                columnsParam._Offset = UnitUtils.ConvertToInternalUnits(modelItem.TopMigration, DisplayUnitType.DUT_MILLIMETERS);
                if(modelItem.SizeCanEdtior)
                {
                    int size = 0;
                    // A single integer sets a circle's radius or both sides of a rectangle; any
                    // other text is parsed into length and width, and a circle uses only the
                    // length.
                    if (int.TryParse(modelItem.Size,out size))
                    {
                        if (columnsParam._SymbolParam is Sphere)
                        {
                            (columnsParam._SymbolParam as Sphere)._radius = MathTool.mmToRevit(size);
                        }
                        else if (columnsParam._SymbolParam is HyRectangle)
                        {
                            HyRectangle hyRectangle = columnsParam._SymbolParam as HyRectangle;
                            hyRectangle._length = MathTool.mmToRevit(size);
                            hyRectangle._width = hyRectangle._length;
                        }
                    }
                    else if(MathTool.ParseRectangleSize(modelItem.Size, out int length, out int width))
                    {
                        if (columnsParam._SymbolParam is Sphere)
                        {
                            (columnsParam._SymbolParam as Sphere)._radius = MathTool.mmToRevit(length);
                        }
                        else if (columnsParam._SymbolParam is HyRectangle)
                        {
                            HyRectangle hyRectangle = columnsParam._SymbolParam as HyRectangle;
                            hyRectangle._length = MathTool.mmToRevit(length);
                            hyRectangle._width = MathTool.mmToRevit(width);
                        }
                    }
                }
                columnsParam._Name = modelItem.Name;
                // Rows named by size set _bUseSameNameFamilySymbol to false; with the default
                // recognized names it is true.
                columnsParam._bUseSameNameFamilySymbol = !namedWithSize;
            }

            TransactionGroup transactionGroup = new TransactionGroup(doc);
            try
            {
                transactionGroup.Start("创建柱模型");
                // Each group is built with one call, with no duplicate filtering; any exception
                // rolls the whole group back and makes the method return false.
                foreach (var item in sourceParams)
                {
                    InstanceBuilder.CreateColumns(uiApp, item);
                }
                transactionGroup.Assimilate();
            }
            catch(Exception)
            {
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                    transactionGroup.RollBack();
                return false;
            }
            return true;
        }

        ColumnsParam[]  sourceParams;

        public void Init(ColumnsParam[] paramArray)
        {
            Items.Clear();
            SelectItems.Clear();

            // Keeps a reference to the caller's array; Items then gets exactly one row per
            // element, in the same order.
            sourceParams = paramArray;

            if(paramArray != null && paramArray.Length>0)
            {
                for(int i= 0; i < paramArray.Length;i++)
                {
                    ColumnsParam columnsParam = paramArray[i];

                    ShapeNames.GetSymbolParamText(columnsParam._SymbolParam, out string kindNmae, out string size);

                    // Only the "HM-矩形" and "HM-圆形" kinds reported by ShapeNames get an editable
                    // size.
                    RecognitionBaseViewModelItem modelItem = new RecognitionBaseViewModelItem(IdGenerator)
                    {
                        Name = columnsParam.Name,
                        Count = columnsParam._ColumnParam.Length,
                        Size = size,
                        TopMigration = UnitUtils.ConvertFromInternalUnits(columnsParam._Offset,DisplayUnitType.DUT_MILLIMETERS),
                        SizeCanEdtior = kindNmae == "HM-矩形" || kindNmae == "HM-圆形"
                    };

                    Items.Add(modelItem);
                }
            }
        }

        /// <summary>
        /// Sets each row name to its size text when withSize is true, otherwise back to the
        /// recognized group name; any exception ends the loop silently, and rows already renamed
        /// keep their new names.
        /// </summary>
        void ResetItemName(bool withSize)
        {
            if (Items.Count > 0)
            {
                try
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        RecognitionBaseViewModelItem modelItem = Items[i];
                        ColumnsParam columnParams = sourceParams[i];

                        modelItem.Name = withSize ? modelItem.Size : columnParams.Name;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

/*
 * Builds an editable list of recognized column groups from the column sheet, then creates Revit
 * columns from the edited rows. Init turns each ColumnsParam into zero, one or several rows in
 * Items. It keeps sourceParams parallel to Items, so row i always edits sourceParams[i].
 * Rectangular groups are matched against existing "HY_结构柱" family symbols, and only symbols whose
 * level range covers the current storey produce rows. CreateModeling writes the edited offset,
 * size and name back into the parameter sets and builds each distinct set inside one transaction
 * group, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class ColumnRecognitionByColumnSheetViewModel : CadRecognitionBaseViewModel
    {
        /// <summary>
        /// Parallel to Items by index; Init can add the same ColumnsParam at several indices, one
        /// per matching symbol, and leaves out a rectangular group that matches no symbol.
        /// </summary>
        List<ColumnsParam> sourceParams;

        public ColumnRecognitionByColumnSheetViewModel(Document document, UIApplication uiApplication) : base(document
            , uiApplication)
        {
            TitleName = "调整";
            // Created here so the list exists before any data is loaded; Init clears it rather
            // than replacing it.
            sourceParams = new List<ColumnsParam>();
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // Does nothing without a selection; the four edits run in sequence only when the
            // dialog returns true, so cancelling leaves the rows unchanged.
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
            // Copies each row's edits back into its parameter set; when one ColumnsParam sits at
            // several indices, the later row's values overwrite the earlier ones.
            for(int i= 0; i < Items.Count;i++)
            {
                RecognitionBaseViewModelItem modelItem = Items[i];
                ColumnsParam columnsParam = sourceParams[i];

                // TopMigration is shown in millimetres in the grid and converted to Revit internal
                // units here.
                columnsParam._Offset = UnitUtils.ConvertToInternalUnits(modelItem.TopMigration, DisplayUnitType.DUT_MILLIMETERS);
                if(modelItem.SizeCanEdtior)
                {
                    int size = 0;
                    // A single integer is taken as one size for both sides: "600" gives a 600 by
                    // 600 rectangle, or a circle radius of 600 mm converted to internal units.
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
                            hyRectangle._Name = modelItem.Name + "_" + modelItem.Size;
                            hyRectangle._length = MathTool.mmToRevit(length);
                            hyRectangle._width = MathTool.mmToRevit(width);
                        }
                    }

                }
                columnsParam._Name = modelItem.Name;
            }

            TransactionGroup transactionGroup = new TransactionGroup(doc);
            try
            {
                transactionGroup.Start("创建柱模型");
                // Distinct drops repeats under ColumnsParam's equality, so a group that Init
                // listed for several symbols is not built once per row; Assimilate merges the
                // group's transactions into one undoable step.
                foreach (var item in sourceParams.Distinct())
                {
                    InstanceBuilder.CreateColumns(uiApp, item);
                }
                transactionGroup.Assimilate();
            }
            catch(Exception)
            {
                // Any failure rolls back everything created so far in the group. The method
                // returns false in that case.
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                    transactionGroup.RollBack();
                return false;
            }
            return true;
        }



        public void Init(ColumnsParam[] paramArray)
        {
            // All three collections are reset together, so Items and sourceParams start aligned at
            // zero length.
            Items.Clear();
            SelectItems.Clear();
            sourceParams.Clear();

            // Both symbol lists are read once per call and reused for every parameter set.
            List<FamilySymbol> allFamilySymbols = GetAllColumnSymbol();
            List<FamilySymbol> curLevelFamilySymbols = GetCurLevelColumnSymbol();

            if (paramArray != null && paramArray.Length > 0)
            {
                for (int i = 0; i < paramArray.Length; i++)
                {
                    ColumnsParam columnsParam = paramArray[i];

                    ShapeNames.GetSymbolParamText(columnsParam._SymbolParam, out string kindNmae, out string size);

                    // Rectangular groups get their rows from matching family symbols rather than
                    // from the recognized size; every other shape gets exactly one row from its
                    // own name and size.
                    if (kindNmae == "HM-矩形")
                    {
                        // This pass adds no rows; its effect is that IsSameSize rotates the
                        // group's columns when a same-named symbol has the swapped size. The break
                        // stops at the first direct or swapped size match, so the rotation happens
                        // at most once here.
                        foreach (var item in allFamilySymbols)
                        {
                            string[] strs = item.Name.Split('_');
                            if(strs.Length == 2)
                            {
                                var symbolName = strs[0];
                                var symbolSzie = strs[1];
                                if (symbolName != null && symbolSzie != null && IsSameColumn(symbolName, columnsParam.Name))
                                {
                                    // The recognized size's '×' is replaced with 'x' before it is
                                    // compared with the size part of the symbol name.
                                    if (symbolSzie.Equals(size.Replace('×', 'x')))
                                    {
                                        break;
                                    }
                                    else if(IsSameSize(columnsParam, symbolSzie,size))
                                    {
                                        break;
                                    }
                                }
                            }
                           
                        }

                        // Each current-level symbol whose name part matches adds a row named after
                        // the symbol, with its size taken from the text after the first
                        // underscore, so one group can produce several rows or none.
                        foreach (var item in curLevelFamilySymbols)
                        {
                            string[] nameParts = item.Name.Split('_');
                            if (nameParts.Length < 2)
                                continue;
                            var symbolName = nameParts[0];
                            var symbolSzie = nameParts[1];
                            if (symbolName != null && symbolSzie != null)
                            {
                                if(IsSameColumn(symbolName, columnsParam.Name))
                                {
                                   
                                    // Within this branch the kind is always "HM-矩形", so
                                    // SizeCanEdtior is true for every row created here.
                                    RecognitionBaseViewModelItem modelItem = new RecognitionBaseViewModelItem(IdGenerator)
                                    {
                                        Name = item.Name,
                                        Count = columnsParam._ColumnParam.Length,
                                        Size = symbolSzie,                                
                                        TopMigration = UnitUtils.ConvertFromInternalUnits(columnsParam._Offset, DisplayUnitType.DUT_MILLIMETERS),
                                        SizeCanEdtior = kindNmae == "HM-矩形" || kindNmae == "HM-圆形"
                                    };
                                    // Added together with the row to keep both lists index-aligned
                                    // for CreateModeling.
                                    sourceParams.Add(columnsParam);
                                    Items.Add(modelItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        RecognitionBaseViewModelItem modelItem = new RecognitionBaseViewModelItem(IdGenerator)
                        {
                            Name = columnsParam.Name,
                            Count = columnsParam._ColumnParam.Length,
                            Size = size,
                            TopMigration = UnitUtils.ConvertFromInternalUnits(columnsParam._Offset, DisplayUnitType.DUT_MILLIMETERS),
                            SizeCanEdtior = kindNmae == "HM-矩形" || kindNmae == "HM-圆形"
                        };
                        sourceParams.Add(columnsParam);
                        Items.Add(modelItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns every structural column type of the "HY_结构柱" family, regardless of level.
        /// </summary>
        List<FamilySymbol> GetAllColumnSymbol()
        {
            List<FamilySymbol> familySymbols = new List<FamilySymbol>();
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_StructuralColumns);
            IList<Element> elements = collector.ToElements();
            foreach (var item in elements)
            {
                if (item is FamilySymbol symbol && (item as FamilySymbol).Family.Name.Equals("HY_结构柱"))
                    familySymbols.Add(symbol);
            }

            return familySymbols;
        }

        /// <summary>
        /// Keeps "HY_结构柱" column types whose "标高范围" text "a~b" spans the storey from the current
        /// level up to the level above.
        /// </summary>
        List<FamilySymbol> GetCurLevelColumnSymbol()
        {
            List<FamilySymbol> familySymbols = new List<FamilySymbol>();
            Level curLevel = LevelTool.GetCurrentLevel(doc);
            var curSelevel = curLevel.Elevation.RevitTomm();
            var upLevel = LevelTool.GetUpLevel(doc,curLevel);
            // Without a level above, the storey is taken as 4000 mm tall.
            var upSelevel = upLevel != null ?upLevel.Elevation.RevitTomm() : curSelevel + 4 * 1000;

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_StructuralColumns);
            IList<Element> elements = collector.ToElements();
            foreach (var item in elements)
            {
                if (item is FamilySymbol symbol && (item as FamilySymbol).Family.Name.Equals("HY_结构柱"))
                {
                    var ss = symbol.GetElementParamterValue("标高范围");
                    if(ss != null)
                    {
                        var arr = ss.ToString().Split('~');
                        if(arr.Length == 2)
                        {
                            double v1;
                            double v2;
                            // Range ends are multiplied by 1000 to compare with millimetre
                            // elevations. With the current level at 3000 mm and the next at 6000
                            // mm, "0~6" is kept (0 ≤ 3000 and 6000 ≥ 6000), but "3~4.5" is not,
                            // because 4500 is below 6000. Text that is not two numbers around one
                            // '~' is skipped.
                            if(double.TryParse(arr[0],out v1) && double.TryParse(arr[1],out v2))
                            {
                                if (curSelevel.CompareValue(v1 * 1000 ,1) >= 0 && upSelevel.CompareValue(v2 * 1000, 1) <= 0)
                                    familySymbols.Add(symbol);
                            }
                        }
                    }
                }
            }

            return familySymbols;
        }

        /// <summary>
        /// Names match when they are equal, or when the column name's part before its first '-'
        /// equals any piece of the symbol name split at ASCII or full-width parentheses. For
        /// example, "KZ1(KZ2)" splits into "KZ1", "KZ2" and "", and "KZ2-3" gives "KZ2", so the two
        /// match.
        /// </summary>
        bool IsSameColumn(string symbolName,string columnsParamName)
        {
            if (symbolName.Equals(columnsParamName))
                return true;
            else
            {
                var symbolArr = symbolName.Split('(', ')', '（', '）');
                var paramArr = columnsParamName.Split('-');
                for (int i = 0; i < symbolArr.Length; i++)
                {
                    if (paramArr[0].Equals(symbolArr[i]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Has a side effect: on a swapped match, every column in the group is rotated by 90
        /// degrees before true is returned.
        /// </summary>
        bool IsSameSize(ColumnsParam columnsParam,string size,string recognitionSize)
        {
            string[] xyArr = size.Split('x');
            string[] recognitionSizeArr = recognitionSize.Split('×');
            // Both sides are rounded to the nearest 10 first: symbol "400x800" against recognized
            // "798×402" becomes 400, 800 and 800, 400, which is a swapped match.
            RounDunitsDigit(xyArr);
            RounDunitsDigit(recognitionSizeArr);
            //相对于符号化50，比如recognition长800  宽400  符号里宽800  长400   
            if (xyArr.Length >= 2 && recognitionSizeArr.Length >= 2 && xyArr[0].Equals(recognitionSizeArr[1]) && xyArr[1].Equals(recognitionSizeArr[0]))
            {              
                foreach (var item in columnsParam._ColumnParam)
                {
                    item._Rotate += Math.PI / 2;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rounds each numeric entry in place to the nearest multiple of 10 and leaves other text
        /// untouched; Math.Round sends halves to even, so 405 becomes 400 and 415 becomes 420.
        /// </summary>
        void RounDunitsDigit(string[] strs)
        {
            for (int i = 0; i < strs.Length; i++)
            {
                double ss;
                if (double.TryParse(strs[i], out ss))
                    strs[i] = (Math.Round(ss / 10d, 0) * 10d).ToString();
            }
        }
    }
}

/*
 * Declares what a CAD table-recognition view must provide: a per-cell check that can rewrite the
 * cell text through ref, and the column header captions.
 */
using System.Collections.ObjectModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Interface
{
    /// <summary>
    /// CAD表格识别视图：检查单元格，给出列标题
    /// </summary>
    public interface ICadSheetDistinguishView
    {
        bool CheckCell(ref string valueStr, int rowIndex, int colIndex, bool nowShow = true);

        ObservableCollection<string> GetColumnHeaderCaptions();
    }
}

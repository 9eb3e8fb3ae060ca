/*
 * Partial WPF window whose constructor only loads the layout declared in its XAML markup.
 */
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using Autofac;
using Sollanix.BIM.Decoration.Modeling.ViewModel;
using Sollanix.BIM.Decoration.Modeling.Model;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// 材料库选择（单选）
    /// </summary>
    public partial class SelectMaterialDepotForm : BaseWindow
    {
        public SelectMaterialDepotForm()
        {
            // Generated from the XAML; controls stay null until this runs.
            InitializeComponent();
        }
    }
}

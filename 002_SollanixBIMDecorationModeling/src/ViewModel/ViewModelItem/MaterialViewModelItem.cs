namespace Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem
{
    /// <summary>
    /// 材质选择列表中的一行
    /// </summary>
    public class MaterialViewModelItem
    {
        /// <summary>
        /// Revit材质
        /// </summary>
        public Autodesk.Revit.DB.Material Material { get; set; }
    }
}

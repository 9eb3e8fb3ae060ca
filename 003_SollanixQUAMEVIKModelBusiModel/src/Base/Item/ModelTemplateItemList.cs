namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 模型项模板列表
    /// </summary>
    public class ModelTemplateItemList : BaseItemList
    {
        /// <summary>
        /// The template with that model item id, or null.
        /// </summary>
        public ModelTemplateItem GetItemByModelItemId(int modelItemId)
        {
            foreach (object item in fItems)
            {
                if (item is ModelTemplateItem template && template.ModelItemId == modelItemId) return template;
            }
            return null;
        }
    }
}

namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 模型匹配的选项
    /// </summary>
    public class ModelMappingOption
    {
    }
}

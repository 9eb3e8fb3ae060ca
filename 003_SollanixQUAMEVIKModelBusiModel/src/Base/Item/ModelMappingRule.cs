namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 模型匹配的规则
    /// </summary>
    public class ModelMappingRule
    {
    }
}

/*
 * Lets an item look up an element object in its document by integer id.
 */
namespace Sollanix.QUAMEVIK.Model.Base.Interface
{
    /// <summary>
    /// 文档：按编号取得其中的元素对象
    /// </summary>
    public interface IHyDocument
    {
        object GetElementObj(int id);
    }
}

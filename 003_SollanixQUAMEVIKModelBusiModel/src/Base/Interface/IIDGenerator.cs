/*
 * Supplies integer ids for new items, one per call.
 */
namespace Sollanix.QUAMEVIK.Model.Base.Interface
{
    /// <summary>
    /// 编号生成器：依次给出新的编号
    /// </summary>
    public interface IIDGenerator
    {
        int GetUniqeID();
    }
}

/*
 * Defines the formats a document can be exported to and the node contract for an export template
 * tree. Each node has a level, a name, a type, a unique id, its properties and its child nodes.
 * Plain values are added with AddProperty, and objects with AddObject or AddObjects, which parse
 * them and add them recursively and can take an Exclude predicate to skip objects.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.Export
{
    /// <summary>
    /// 导出文档的格式，可选的有word,excel,csv,html等
    /// </summary>
    public enum ExportToFormat
    {
        /// <summary>
        /// Formats take values 0 to 8 in declared order, so any stored number depends on this
        /// order.
        /// </summary>
        Word2003XML,
        Excel2003XML,
        CSV,
        HTML,
        XML,
        itextSharpXML,  /// PDF格式
        PDFtextSharpXML,/// PDF格式
        Word2007,
        Excel2007
    }

    /// <summary>
    /// 「导出模板—文档」接口类
    /// </summary>
    public interface INode
    {
        int Level { get; set; }
        string Name { get; set; }
        System.Type oType { get; }
        /// <summary>
        /// Properties and SubNodes are get-only, so callers fill the collections they return
        /// instead of replacing them.
        /// </summary>
        HashTableAddRecursiveProperties Properties { get; }
        HashTableAddRecursiveCollection SubNodes { get; }
        /// <summary>
        /// Unlike oType, UniqueID is settable, so the caller can assign a node's identity.
        /// </summary>
        string UniqueID { get; set; }

        /// <summary>
        /// 添加对象实例（可重写）
        /// </summary>
        void AddObject(string Key, HashTableAddRecursiveObjects val);

        /// <summary>
        /// 解析、递归添加对象类型实例（可重写）
        /// </summary>
        /// <param name="NamePropObject">属性类型值</param>
        /// <param name="DisplayName">行列显示类型为方法名的属性名</param>
        /// <param name="Key">行列类型值</param>
        HashTableAddRecursiveObjects AddObjects(string NamePropObject, string DisplayName, string Key);

        /// <summary>
        /// 解析、递归添加对象类型实例（可重写）
        /// </summary>
        HashTableAddRecursiveObjects AddObjects(string NamePropObject, string DisplayName, string Key,
                                                System.Func<object, bool> Exclude);

        /// <summary>
        /// 添加值类型实例
        /// </summary>
        void AddProperty(string Key);
    }
}

/*
 * Declares an attribute that marks a class or property as needing table splitting, carrying a
 * table name, a level and an on/off flag. It may be applied several times to one target and may be
 * inherited by derived types.
 */
using System;

namespace Sollanix.QUAMEVIK.ToolKit.Attribute
{
    /// <summary>
    /// 指定需要分表
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class SeparateTableAttribute : System.Attribute
    {
        /// <summary>
        /// 指定分表 默认分表
        /// </summary>
        public SeparateTableAttribute()
        {
            // With no arguments, the table name is an empty string rather than null, the level is
            // 1 and splitting is on.
            tableName = string.Empty;
            level = 1;
            needSeparate = true;
        }
        /// <summary>
        /// 指定分表
        /// </summary>
        /// <param name="tableName">分表表名</param>
        /// <param name="nlevel">指定分级</param>
        /// <param name="separate">是否需要分表</param>
        public SeparateTableAttribute(string tableName, int nlevel = 1, bool separate = true)
        {
            // tableName is stored as passed, so a null argument stays null. nlevel is taken
            // without any range check.
            this.tableName = tableName;
            level = nlevel;
            needSeparate = separate;
        }

        private string tableName;
        private int level;
        private bool needSeparate;

        /// <summary>
        /// 分级 
        /// </summary>
        public int Level { get => level; set => level = value; }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get => tableName; set => tableName = value; }
        /// <summary>
        /// 是否需要分表
        /// </summary>
        public bool NeedSeparate { get => needSeparate; set => needSeparate = value; }
    }
}

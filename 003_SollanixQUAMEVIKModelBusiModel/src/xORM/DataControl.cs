/*
 * Holds static connections to three SQLite databases, and lists cached from them, inside a WPF
 * user control whose instance constructor only loads its markup. Each Init method forms a folder
 * under the library data folder for a product file, builds a connection string for one .db3 file,
 * and stores a new data context in a static property. The area and system Init methods also load
 * their tables into the cached lists straight away. The list properties fill themselves on first
 * read and then keep returning the same list, so the matching Init method must run first; a failed
 * Init shows a warning box instead of throwing.
 */
using Devart.Data.SQLite;
using Devart.Data.SQLite.Linq;
using Devart.Data.SQLite.Linq.Provider;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using static System.Collections.Specialized.BitVector32;

namespace Sollanix.QUAMEVIK.Model.BusiModel.xORM
{
    public partial class DataControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Static, so every DataControl instance and every caller shares one context.
        /// </summary>
        static ModelitemDataContext modelitemContext;
        /// <summary>
        /// 模型库数据库连接
        /// </summary>
        public static ModelitemDataContext ModelitemContext
        {
            get
            {
                return modelitemContext;
            }
            set
            {
                modelitemContext = value;
            }
        }
        static AreaDataContext areaContext;
        /// <summary>
        /// 面积计算式数据库连接
        /// </summary>
        public static AreaDataContext AreaContext
        {
            get
            {
                return areaContext;
            }
            set
            {
                areaContext = value;
            }
        }
        /// <summary>
        /// 面积计算式列表
        /// </summary>
        static System.Collections.Generic.List<CalculatorItem> calculatoritems;
        /// <summary>
        /// 面积计算式列表
        /// </summary>
        public static System.Collections.Generic.List<CalculatorItem> CalculatorItems
        {
            get
            {
                // Filled once. Later reads return the same list even if the table changes, until
                // InitAreaDataContext reloads it; if AreaContext is still null, this read throws a
                // NullReferenceException.
                if (calculatoritems == null)
                {
                    calculatoritems = AreaContext.CalculatorItems.ToList();
                }
                return calculatoritems;
            }
        }
        /// <summary>
        /// 面积要素列表
        /// </summary>
        static System.Collections.Generic.List<Charactoritem> charactoritems;
        /// <summary>
        /// 面积要素列表
        /// </summary>
        public static System.Collections.Generic.List<Charactoritem> Charactoritems
        {
            get
            {
                if (charactoritems == null)
                {
                    // Same lazy cache as CalculatorItems, and it likewise needs AreaContext to be
                    // set before the first read.
                    charactoritems = AreaContext.Charactoritems.ToList();
                }
                return charactoritems;
            }
        }
        static SysDataDataContext systemDataContext;
        /// <summary>
        /// 系统数据库连接
        /// </summary>
        public static SysDataDataContext SystemDataContext
        {
            get
            {
                return systemDataContext;
            }
            set
            {
                systemDataContext = value;
            }
        }
        static List<ShareParamItem> shareParamItems;
        public static List<ShareParamItem> ShareParamItems
        {
            get
            {
                if (shareParamItems == null)
                {
                    // Reads the systemDataContext field directly, so InitSystemDataContext must
                    // have set it before the first read.
                    shareParamItems = systemDataContext.ShareParamItems.ToList();
                }
                return shareParamItems;
            }
        }

        /// <summary>
        /// 初始化模型库数据库
        /// </summary>
        /// <param name="productFile">产品定义文件地址</param>
        public static void InitModelitemContext(string productFile)
        {
            try
            {

                // The folder comes from FolderVisitor, given the product file and the library data
                // folder name, with "Database" appended to it.
                string folder = Path.Combine(FolderVisitor.GetSubDataFolderByName(productFile, Basedef.FOLDER_LIBDATA), "Database");

                string connectionString = "Data Source=file:///"+folder+ "/modelitem.db3;Version=3;";

                ModelitemContext = new ModelitemDataContext(connectionString);
            }
            catch (Exception)
            {
                // Any exception ends up here, including one thrown by FolderVisitor.
                // ModelitemContext keeps its previous value, and the caller gets no error back.
                DXMessageBox.Show("模型库数据库连接失败","连接失败",MessageBoxButton.OK,MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// 初始化面积数据库
        /// </summary>
        /// <param name="productFile">产品定义文件地址</param>
        public static void InitAreaDataContext(string productFile)
        {
            try
            {
                string folder = Path.Combine(FolderVisitor.GetSubDataFolderByName(productFile, Basedef.FOLDER_LIBDATA), "Others");

                string connectionString = "Data Source=file:///" + folder + "/AreaCalculate.db3;Version=3;";

                AreaContext = new AreaDataContext(connectionString);
                if (AreaContext != null)
                {
                    // Both lists are reloaded at once, replacing any earlier cache, so they
                    // reflect this connection rather than a previous one.
                    calculatoritems = AreaContext.CalculatorItems.ToList();

                    charactoritems = AreaContext.Charactoritems.ToList();

                }
            }
            catch (Exception)
            {
                // If loading fails after the context was assigned, AreaContext holds the new
                // context while a list that was not yet reloaded still holds older data.
                DXMessageBox.Show("面积数据库连接失败", "连接失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// 初始化系统数据库
        /// </summary>
        /// <param name="productFile">产品定义文件地址</param>
        public static void InitSystemDataContext(string productFile)
        {
            try
            {
                string folder = Path.Combine(FolderVisitor.GetSubDataFolderByName(productFile, Basedef.FOLDER_LIBDATA), "Context");

                string connectionString = "Data Source=file:///" + folder + "/SysData.db3;Version=3;";

                SystemDataContext = new SysDataDataContext(connectionString);
                if (SystemDataContext != null)
                {
                    // Replaces the cached shared parameter list with rows read through the new
                    // context.
                    shareParamItems = systemDataContext.ShareParamItems.ToList();
                }
            }
            catch (Exception)
            {
                // As with the other Init methods, the exception is swallowed after the warning,
                // and SystemDataContext keeps its previous value if the failure came before the
                // assignment.
                DXMessageBox.Show("系统数据库连接失败", "连接失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}

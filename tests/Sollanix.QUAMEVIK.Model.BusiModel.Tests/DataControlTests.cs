/*
 * Initialises DataControl's three database contexts from the databases under LibData beside the
 * test assembly. It then checks rows read through them: the templates, their characteristics and
 * quantity items, and the shared parameters.
 */
using System;
using System.Linq;
using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
using Xunit;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Tests
{
    public class DataControlTests
    {
        /// <summary>
        /// An absolute product path stands for the product's data folder: LibData beside the tests holds the databases.
        /// </summary>
        internal static readonly string Product = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void DataControlReadsTheThreeDatabases()
        {
            // Each Init call must run before its context or lists are queried below.
            DataControl.InitModelitemContext(Product);
            DataControl.InitAreaDataContext(Product);
            DataControl.InitSystemDataContext(Product);

            var templates = (from o in DataControl.ModelitemContext.Modelitems where (int)o.Enable == 1 orderby o.ModelItemId select o).ToList();
            Assert.Equal(new[] { "墙面装饰", "楼地面装饰", "天棚装饰", "踢脚线" }, templates.Select(o => o.ModelItemName));
            Assert.Equal(new[] { "构件名称", "材质", "高度" }, DataControl.Charactoritems.Where(o => o.ModelItemId == 4).Select(o => o.CharactorItemName));
            // RvtParamName can hold several parameter names separated by commas.
            Assert.Equal("高度,轮廓高度", DataControl.Charactoritems.Last().RvtParamName);
            Assert.Equal(new[] { "m2", "m3" }, DataControl.CalculatorItems.Where(o => o.ModelItemId == 2).Select(o => o.Unit));
            // AddShareParam reads the shared parameters in ParamID order.
            var shareParams = (from p in DataControl.SystemDataContext.ShareParamItems orderby p.ParamID select p).ToList();
            Assert.Equal(new[] { "房间名称", "房间编号" }, shareParams.Select(p => p.ParamName));
            // Categories is one comma-separated string of category names.
            Assert.Contains("OST_Doors", shareParams[0].Categories.Split(','));
        }
    }
}

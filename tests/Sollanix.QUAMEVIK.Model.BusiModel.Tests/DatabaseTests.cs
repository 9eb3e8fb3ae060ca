using System;
using System.IO;
using System.Linq;
using Sollanix.QUAMEVIK.Model;
using Sollanix.QUAMEVIK.Model.BusiModel.xORM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Xunit;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Tests
{
    /// <summary>
    /// The three databases, opened as DataControl opens them: the product's LibData folder (here the test's own
    /// folder, given as an absolute product path), one subfolder each, a file URL connection string.
    /// </summary>
    public class DatabaseTests
    {
        private static string Connection(string subFolder, string file)
        {
            string folder = Path.Combine(FolderVisitor.GetSubDataFolderByName(AppDomain.CurrentDomain.BaseDirectory, Basedef.FOLDER_LIBDATA), subFolder);
            return "Data Source=file:///" + folder + "/" + file + ";Version=3;";
        }

        [Fact]
        public void ContextsReadTheThreeDatabases()
        {
            var models = new ModelitemDataContext(Connection("Database", "modelitem.db3"));
            var enabled = (from o in models.Modelitems where (int)o.Enable == 1 orderby o.ModelItemId select o).ToList();
            Assert.Equal(new[] { 1, 2, 3, 4 }, enabled.Select(o => o.ModelItemId));
            Assert.Equal("踢脚线", enabled[3].ModelItemName);

            var area = new AreaDataContext(Connection("Others", "AreaCalculate.db3"));
            var characters = area.Charactoritems.Where(o => o.ModelItemId.Equals(4)).OrderBy(o => o.CharactorItemId).ToList();
            Assert.Equal(new[] { "构件名称", "材质", "高度" }, characters.Select(o => o.CharactorItemName));
            Assert.Equal("高度,轮廓高度", characters[2].RvtParamName);
            var calculators = area.CalculatorItems.Where(o => o.ModelItemId.Equals(2) && o.Enable.Equals(1)).ToList();
            Assert.Equal(new[] { "面积", "体积" }, calculators.Select(o => o.CalculatorItemName));
            Assert.Equal("m3", calculators[1].Unit);

            var system = new SysDataDataContext(Connection("Context", "SysData.db3"));
            var shareParams = (from p in system.ShareParamItems orderby p.ParamID select p).ToList();
            Assert.Equal(new[] { "房间名称", "房间编号" }, shareParams.Select(p => p.ParamName));
            Assert.Contains("OST_Doors", shareParams[0].Categories.Split(','));
        }
    }
}

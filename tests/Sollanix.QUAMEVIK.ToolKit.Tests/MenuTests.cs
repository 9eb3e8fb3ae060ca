using System;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Revit.Model;
using Xunit;

namespace Sollanix.QUAMEVIK.ToolKit.Tests
{
    public class MenuTests
    {
        private static readonly string AddinPath = typeof(MenuTests).Assembly.Location;

        private static Stream Menu() => new MemoryStream(Encoding.UTF8.GetBytes(
            "<Revit><Table Name=\"示例建模\">" +
            "<Panel Name=\"建模\" Visible=\"true\" loadGroupImage=\"\" buttonStyles=\"large\">" +
            Button("Wall", "墙", "Test.WallCommand", "1") +
            "<Button buttonStyles=\"separator\"><Name>sep</Name></Button>" +
            Button("Floor", "楼板", "Test.FloorCommand", "2") +
            Button("PreView", "预览", "Test.PreviewCommand", "8") +
            "</Panel>" +
            "<Panel Name=\"隐藏\" Visible=\"true\" loadGroupImage=\"\" buttonStyles=\"large\" isHide=\"true\">" +
            Button("Hidden", "隐藏", "Test.HiddenCommand", "1") +
            "</Panel>" +
            "<Panel Name=\"帮助\" Visible=\"true\" loadGroupImage=\"\" buttonStyles=\"stacked\">" +
            Button("Login", "登录", "Test.LoginCommand", "1") + Button("About", "关于", "Test.AboutCommand", "1") +
            "</Panel></Table></Revit>"));

        private static string Button(string name, string text, string className, string projectType) =>
            $"<Button><Name>{name}</Name><Text>{text}</Text><ToolTip>{text}&lt;br/&gt;说明</ToolTip><Assembly>Sollanix.Test.AppAddin.dll</Assembly>" +
            $"<ClassName>{className}</ClassName><Image>{name}</Image><ProjectType>{projectType}</ProjectType></Button>";

        [Fact]
        public void MenuStream_BecomesTheRibbon()
        {
            var uiApplication = new UIApplication(new Application());
            var application = new UIControlledApplication(uiApplication, new AddInId(Guid.NewGuid(), "Test"));

            var tabs = new MenuManager().GetConfigTabs(Menu(), AddinPath);
            Assert.True(MenuManager.ApplyConfigTabs(application, tabs));

            var panels = uiApplication.GetRibbonPanels("示例建模");
            Assert.Equal(new[] { "建模", "帮助" }, panels.Select(p => p.Name).ToArray());
            var items = panels[0].GetItems().Cast<PushButton>().ToArray();
            Assert.Equal(new[] { "Wall", "墙", AddinPath, "Test.WallCommand" }, new[] { items[0].Name, items[0].ItemText, items[0].AssemblyName, items[0].ClassName });
            Assert.Equal("墙" + Environment.NewLine + "说明", items[0].ToolTip);
            Assert.Equal(new[] { "Floor", "PreView" }, items.Skip(1).Select(i => i.Name).ToArray());
            Assert.Equal(new[] { "登录", "关于" }, panels[1].GetItems().Select(i => i.ItemText).ToArray());
            Assert.Equal(new[] { 0, 0, 1 }, tabs[0].PanelList[0].Buttons.Where(b => b.Styles != ButtonStyles.Separator).Select(b => b.MenuTab).ToArray());
        }

        [Fact]
        public void ConfigTabs_ABrokenMenuGivesNothing()
        {
            Assert.Null(new MenuManager().GetConfigTabs(new MemoryStream(Encoding.UTF8.GetBytes("<Revit><Table Name=\"x\"><Panel Name=\"p\" /></Table></Revit>")), AddinPath));
            Assert.Equal(ButtonStyles.Pushdown, MenuManager.GetButtonStyle("unknown"));
            Assert.Equal(ButtonStyles.Split, MenuManager.GetButtonStyle("SPLIT"));
        }
    }
}

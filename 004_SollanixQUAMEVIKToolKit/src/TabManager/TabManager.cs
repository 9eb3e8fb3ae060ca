/*
 * Manages the Revit ribbon's tabs: it reads the live tab list from the Autodesk.Windows ribbon,
 * turns tabs into TabInfo records, and hides or shows tabs by their display name. A per-user XML
 * file stores each tab's visibility. ReadConfigTabInfos merges that file with the live tabs and
 * writes a fresh snapshot when the file is missing. ApplyConfigTabInfo then pushes the merged
 * result back onto the ribbon. It also builds its own tab, panel and button with a
 * TabManagerCommand handler, creating whichever of the three is absent. The tab-info methods are
 * static and work on the ribbon directly, while tab and panel creation needs the UIApplication
 * held by the shared singleton instance.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Sollanix.QUAMEVIK.ToolKit.TabManager.Command;
using Sollanix.QUAMEVIK.ToolKit.TabManager.Model;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using System.Reflection;
using RibbonPanel = Autodesk.Windows.RibbonPanel;
using RibbonButton = Autodesk.Windows.RibbonButton;

namespace Sollanix.QUAMEVIK.ToolKit.TabManager
{
    /// <summary>
    /// Keeps one UIApplication in the static Instance. The instance is needed only by CreatePanel,
    /// CreateTab and CreateTabManagerBtn, which go through the Revit UI API; all other members are
    /// static.
    /// </summary>
    public class TabManager
    {
        #region 工具固有配置（Instance）
        private static readonly string ManagerBtnName = "标签管理";
        private static readonly string ManagerBtnId = "TabManager";
        private static readonly string ManagerPanelName = "标签管理";
        private static readonly string ManagerPanelId = "TabManagerPanel";
        private static readonly string ManagerPanelTitle = "标签管理";
        /// <summary>
        /// Display name of the tab this tool creates. CreateTabManagerBtn finds the newly created
        /// tab by an Id equal to this name, then changes the Id to ManagerTabId.
        /// </summary>
        private static readonly string ManagerTabName = "项目统管";
        private static readonly string ManagerTabId = "TabManager";
        /// <summary>
        /// Resource path in the WPF pack form, ending in ";component/.../Resources/", to which an
        /// icon file name is appended to give an absolute image URI.
        /// </summary>
        private static readonly string ManagerImageSourcePath =
            ResourcesInfo.PackApplication + AssemblyInfo.CurrentAssemblyName + ";component/TabManager/Resources/";
        private static readonly string ManagerBtnImage = "SollaNix(32x32).ico";
        private static readonly string ManagerBtnLargeImage = "SollaNix(32x32).ico";
        /// <summary>
        /// XML file that persists tab visibility, located in the folder returned by
        /// FolderVisitor.GetSollaNixDataFloder.
        /// </summary>
        private static readonly string TabConfigPath = Path.Combine(FolderVisitor.GetSollaNixDataFloder(), "TabGroup.info");
        private static readonly string ManagerClass= "Sollanix.QUAMEVIK.ToolKit.TabManager.Command.TabManagerCommand";
        /// <summary>
        /// GetAppTabInfo checks Id against this list only for built-in RevitTab tabs. PlugInTab
        /// tabs are taken whatever their Id.
        /// </summary>
        private static readonly string[] RevitTabIds = {
            "Revit_Tab_Architecture",
            "Revit_Tab_Structure",
            "Revit_Tab_MEP",
            "Revit_Tab_Steel",
            "Revit_Tab_Precast",
            "Revit_Tab_Systems",
            "Revit_Tab_Insert",
            "Revit_Tab_Annotate",
            "Revit_Tab_Analyze",
            "TabManager"
        };
        #endregion
        #region  字段
        private readonly UIApplication uiApp;
        /// <summary>
        /// Both GetInstance overloads share this field, so whichever overload runs first fixes the
        /// application the singleton wraps.
        /// </summary>
        private static TabManager Instance = null;  //实例变量命名类型须与类型名保持一致，故采取大写开头
        #endregion

        /// <summary>
        /// 创建该工具类的实例,并返回该实例
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public static TabManager GetInstance(UIApplication application)
        {
            // With no instance yet, a null application returns null. Once the instance is set,
            // later calls return it and ignore their argument.
            if (Instance == null && application != null)
                Instance = new TabManager(application);
            return Instance;
        }
        /// <summary>
        /// 创建该工具类的单例,并返回该实例
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public static TabManager GetInstance(UIControlledApplication application)
        {
            if (Instance == null && application != null) //单例如果没创建实例则创建，否则不能创建实例
                Instance = new TabManager(application);
            return Instance;
        }
        /// <summary>
        ///  TabManager构造函数
        /// </summary>
        /// <param name="application"></param>
        public TabManager(UIApplication application)
        {
            uiApp = application;
        }
        /// <summary>
        ///  TabManager构造函数
        /// </summary>
        /// <param name="uiControlledApplication"></param>
        public TabManager(UIControlledApplication uiControlledApplication)
        {
            // The controlled application passed at startup is turned into a UIApplication through
            // GetUIApplication's reflection call.
            uiApp = GetUIApplication(uiControlledApplication);
        }

        #region 供外部调用方法

        #region Tab操作，以TabInfo为参数

        /// <summary>
        /// 获取APP现有的自定义PlugInTab的UI信息
        /// </summary>
        /// <returns></returns>
        public static List<TabInfo> GetAppRevitTabInfos()
        {
            var tabinfos = new List<TabInfo>();
            var tabs = ComponentManager.Ribbon.Tabs.ToList();
            foreach (var tab in tabs)
            {
                // The type is compared by its full-name string. Tabs of every other type are
                // skipped here.
                if (tab.GetType().FullName == "Autodesk.Windows.PlugInTab")
                {
                    var t = new TabInfo();
                    t.tabType = TabType.PlugIn;
                    t.tabID = tab.Id; 
                    // AutomationName is the tab's display name, and it is the key that the apply
                    // and lookup methods match on.
                    t.tabName = tab.AutomationName; 
                    t.visible = tab.IsVisible;
                    tabinfos.Add(t);
                }
            }
            return tabinfos;
        }
        /// <summary>
        /// 返回空的PlugInTab UI信息集合
        /// </summary>
        /// <returns></returns>
        public static List<TabInfo> GetAppPlugInTabInfos()
        {
            var tabinfos = new List<TabInfo>();

            return tabinfos;
        }
        /// <summary>
        /// 设置Tab的可见性
        /// </summary>
        /// <param name="info"></param>
        public static void ApplyTabInfo(TabInfo info)
        {
            // Only the name and visibility of info are used; its ID and type are ignored.
            ApplyTabVisible(info.tabName,info.visible);
        }
        /// <summary>
        /// 根据UI信息调整APP的Tab
        /// </summary>
        /// <param name="infoList"></param>
        public static void ApplyTabInfoList(List<TabInfo> infoList)
        {
            // A null or empty list leaves the ribbon unchanged. This also covers
            // ReadConfigTabInfos returning null after an error.
            if (infoList == null || infoList.Count <= 0)
                return;
            var tabs = ComponentManager.Ribbon.Tabs.ToList();
            foreach (var info in infoList)
            {
                // Matching uses the display name and takes the first tab with that name; entries
                // naming a tab that is not on the ribbon are skipped. Example: entries {A,false}
                // and {Z,true} with ribbon tabs A and B hide A and ignore Z.
                var ribbonTab = tabs.Find(m => m.AutomationName == info.tabName);
                if (null == ribbonTab)
                    continue;
                // IsVisible is written only when it differs, so applying the same list twice
                // changes nothing the second time.
                if (ribbonTab.IsVisible != info.visible)
                    ribbonTab.IsVisible = info.visible;
            }

        }
        /// <summary>
        /// 根据Tab名称调整Tab显隐性
        /// </summary>
        /// <param name="tabName"></param>
        /// <param name="isvisible"></param>
        private static void ApplyTabVisible(string tabName,bool isvisible)
        {
            var tabs = ComponentManager.Ribbon.Tabs.ToList();
            var ribbonTab = tabs.Find(m => m.AutomationName == tabName);
            if (null == ribbonTab)
                return;
            if (ribbonTab.IsVisible != isvisible)
                ribbonTab.IsVisible = isvisible;
        }
        /// <summary>
        /// 调整我们自己配置的标签的显隐性
        /// </summary>
        public static void ApplyConfigTabInfo()
        {
            // On a first run, the snapshot that ReadConfigTabInfos has just saved equals the live
            // state, so applying it changes no tab.
            var configInfos = ReadConfigTabInfos();
            ApplyTabInfoList(configInfos);
        }
        /// <summary>
        /// 根据Tab的名称返回其对应的TabInfo
        /// </summary>
        /// <param name="tabName"></param>
        /// <returns></returns>
        public static TabInfo GetTabInfoByTabName(string tabName)
        {
            var ribbontabs = ComponentManager.Ribbon.Tabs.ToList();
            // Returns null when no ribbon tab has that display name.
            var tab = ribbontabs.Find(m => m.AutomationName == tabName);
            if (tab != null)
            {
                var tabinfo = new TabInfo();
                tabinfo.tabID = tab.Id;
                tabinfo.tabName = tab.AutomationName;
                tabinfo.visible = tab.IsVisible;
                var tabType = tab.GetType();
                // Classifies by type full name: PlugInTab maps to PlugIn, RevitTab to Revit, and
                // anything else to Unknown.
                if (tabType.FullName == "Autodesk.Windows.PlugInTab")
                    tabinfo.tabType = TabType.PlugIn;
                else if (tabType.FullName == "Autodesk.Windows.RevitTab")
                    tabinfo.tabType = TabType.Revit;
                else
                    tabinfo.tabType = TabType.Unknown;

                return tabinfo;
            }
            return null;

        }
        #endregion
        #region 创建Tab
        /// <summary>
        /// 在某一标签下创建一个Panel
        /// </summary>
        /// <param name="tabName"></param>
        /// <param name="panelName"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.RibbonPanel CreatePanel(string tabName,string panelName)
        {
            // Delegates to the Revit UI API through the stored application, so the instance must
            // have been built with a non-null application.
            return uiApp.CreateRibbonPanel(tabName, panelName);
        }
        /// <summary>
        /// 创建一个标签
        /// </summary>
        /// <param name="tabName"></param>
        /// <returns></returns>
        public void CreateTab(string tabName)
        {
            uiApp.CreateRibbonTab(tabName);
        }
        /// <summary>
        /// 获取标签管理Tab
        /// </summary>
        /// <param name="tabName">Tab标签名</param>
        /// <returns></returns>
        public RibbonTab GetTabManagerRibbonTab(string tabName)
        {

            // Looks the tab up by display name and returns null when it is absent.
            return ComponentManager.Ribbon.Tabs.ToList().Find(m => m.AutomationName == tabName);
        }
        /// <summary>
        /// 获取标签管理Panel
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="ribbonTab"></param>
        /// <returns></returns>
        public RibbonPanel GetTabManagerRibbonTab(string panelId,RibbonTab ribbonTab)
        {
            // Although it shares the tab lookup's name, this overload finds a panel by Id inside
            // the given tab. A null tab gives null.
            return ribbonTab?.FindPanel(panelId);
        }
        /// <summary>
        /// 在标签管理Panel的第一个位置创建标签管理的Button
        /// </summary>
        public void CreateTabManagerBtn()
        {
            // The manager tab is found by Id. The Id is set to ManagerTabId when the tab is first
            // built below, so later calls find the tab instead of creating a second one.
            var tab = ComponentManager.Ribbon.Tabs.ToList().Find(m => m.Id == ManagerTabId);
            //如果程序存在标签管理Tab
            if (tab != null)
            {
                // Three cases follow. Tab without the panel: add the panel and button. Tab with
                // the panel: add the button only if it is missing. No tab: create tab, panel and
                // button.
                var ribbonpanel = tab.FindPanel(ManagerPanelId);
                //如果Tab中无标签管理Panel，则创建
                if (ribbonpanel == null)
                {
                    //创建Panel
                     
                    var panel = CreatePanelOnTab(ManagerPanelId, ManagerPanelName, ManagerPanelTitle, tab);
                    // Both paths are the pack prefix plus the same 32x32 icon file name.
                    var btnImagePath = ManagerImageSourcePath + ManagerBtnImage;
                    var btnLargeImagePath = ManagerImageSourcePath + ManagerBtnLargeImage;
                    //创建Button
                    var ribbonbtn= CreateButtonOnPanel(ManagerBtnId, ManagerBtnName, btnImagePath, btnLargeImagePath, panel);
                    // The button's click is routed to a new TabManagerCommand, set as its command
                    // handler.
                    ribbonbtn.CommandHandler = new TabManagerCommand();
                   
                }// 如果Tab中存在标签管理MPanel
                else
                {
                 
                    // An existing RibbonButton with the manager Id means the button is already in
                    // place, so nothing more is done.
                    var item = ribbonpanel.FindItem(ManagerBtnId);
                    // 如果Panel中存在标签管理Btn
                    if (item is RibbonButton)
                        return;
                 
                    // The panel exists but holds no manager button, so one is added whose Id and
                    // name carry a "File" suffix.
                    var btnImagePath = ManagerImageSourcePath + ManagerBtnImage;
                    var btnLargeImagePath = ManagerImageSourcePath + ManagerBtnLargeImage;
                    //创建Button
                    var ribbonbtn = CreateButtonOnPanel(ManagerBtnId + "File",
                        ManagerBtnName+"File", btnImagePath, btnLargeImagePath, ribbonpanel);
                    ribbonbtn.CommandHandler = new TabManagerCommand();


                }
 

            }//如果程序不存在标签管理Tab
            else
            {
                //创建对应的标签
                CreateTab(ManagerTabName);
                //通过标签管理的Tab名称找到对应的Tab，再设置ID
                var createdTab = ComponentManager.Ribbon.Tabs.ToList().Find(m => m.Id == ManagerTabName);
                // CreateRibbonTab returns no handle to the new tab, so the tab is looked up by an
                // Id equal to its name. Its Id then becomes ManagerTabId, the key used at the top
                // of this method.
                createdTab.Id = ManagerTabId;
                //创建对应的面板
                var panel = CreatePanelOnTab(ManagerPanelId, ManagerPanelName, ManagerPanelTitle, createdTab);
                var btnImagePath = ManagerImageSourcePath + ManagerBtnImage;
                var btnLargeImagePath = ManagerImageSourcePath + ManagerBtnLargeImage;
                //往面板上创建对应的标签管理Button,并添加命令处理类
                var ribbonbtn = CreateButtonOnPanel(ManagerBtnId, ManagerBtnName, btnImagePath, btnLargeImagePath, panel);
                ribbonbtn.CommandHandler = new TabManagerCommand();
              
            }
        }
        /// <summary>
        /// 声明新的Panel并将新声明的Button添加上去后再一起放置于Tab中
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="panelName"></param>
        /// <param name="panelTitle"></param>
        /// <param name="btnId"></param>
        /// <param name="btnName"></param>
        /// <param name="btnImagePath"></param>
        /// <param name="btnLargeImagePath"></param>
        /// <param name="tab"></param>
        /// <returns></returns>

        private RibbonButton CreateButtonOnNewPanel(string panelId, string panelName, string panelTitle, string btnId
            , string btnName, string btnImagePath, string btnLargeImagePath, RibbonTab tab)
        {
            // Builds a panel and a button in one step. The button goes into the panel's source
            // before the panel is appended to the tab.
            RibbonPanel bb = new RibbonPanel();
            RibbonPanelSource bb2 = new RibbonPanelSource();
            bb2.Id = panelId;
            bb2.Name = panelName;
            bb2.Title = panelTitle;
            bb.Source = bb2;
            RibbonButton bb3 = new RibbonButton();
            // UriKind.Absolute requires a full URI, such as the pack path built from
            // ManagerImageSourcePath; a relative string throws UriFormatException.
            bb3.Image = new BitmapImage(new Uri(btnImagePath, UriKind.Absolute));
            bb3.LargeImage = new BitmapImage(new Uri(btnLargeImagePath, UriKind.Absolute));
            bb3.ShowImage = true;
            bb3.Size = RibbonItemSize.Large;
            bb3.ShowText = true;
            bb3.Id = btnId;
            bb3.Name = btnName;
            bb3.Text = btnName;
            bb3.ToolTip = btnName;
            bb3.IsEnabled = true;
            bb3.IsVisible = true;
            bb3.IsCheckable = true;
            bb3.Orientation = Orientation.Vertical;
            bb.Source.Items.Add(bb3);
            tab.Panels.Add(bb);
            return bb3;
        }
        /// <summary>
        /// 往已存在的Panel中添加一个PushButton
        /// </summary>
        /// <param name="btnId"></param>
        /// <param name="btnName"></param>
        /// <param name="btnImagePath"></param>
        /// <param name="btnLargeImagePath"></param>
        /// <param name="panel"></param>
        /// <returns></returns>
        public static  RibbonButton CreateButtonOnPanel(string btnId
            , string btnName, string btnImagePath, string btnLargeImagePath, RibbonPanel panel)
        {
            // Creates a large, vertically laid out, checkable button whose text, name and tooltip
            // are all btnName.
            RibbonButton bb3 = new RibbonButton();
            bb3.Image = new BitmapImage(new Uri(btnImagePath, UriKind.Absolute));
            bb3.LargeImage = new BitmapImage(new Uri(btnLargeImagePath, UriKind.Absolute));
            bb3.ShowImage = true;
            bb3.Size = RibbonItemSize.Large;
            bb3.ShowText = true;
            bb3.Id = btnId;
            bb3.Name = btnName;
            bb3.Text = btnName;
            bb3.ToolTip = btnName;
            bb3.IsEnabled = true;
            bb3.IsVisible = true;
            bb3.IsCheckable = true;
            bb3.Orientation = Orientation.Vertical;
            // panel.Source must already be set, as CreatePanelOnTab does. The button goes after
            // any items already in that source.
            panel.Source.Items.Add(bb3);
            return bb3;
        }
        /// <summary>
        /// 往已存在的Tab中创建一个已存在的Panel
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="panelName"></param>
        /// <param name="panelTitle"></param>
        /// <param name="tab"></param>
        /// <returns></returns>
        public static  RibbonPanel CreatePanelOnTab(string panelId, string panelName, string panelTitle, RibbonTab tab)
        {
            RibbonPanel bb = new RibbonPanel();
            RibbonPanelSource bb2 = new RibbonPanelSource();
            bb2.Id = panelId;
            bb2.Name = panelName;
            bb2.Title = panelTitle;
            bb.Source = bb2;
            // The panel is appended after the tab's existing panels. CreateTabManagerBtn checks
            // FindPanel first so that no second panel with the same Id is added.
            tab.Panels.Add(bb);
            return bb;
        }
        #endregion
        #region Tab信息的存储与读取
        /// <summary>
        /// 获取当前程序中的对应标签信息的集合
        /// </summary>
        /// <returns></returns>
        public static List<TabInfo> GetAppTabInfo()
        {
            // Snapshot used as the baseline both for merging and for a first-time save. Its order
            // follows the ribbon's tab order.
            var tabinfos = new List<TabInfo>();
            var tabs = ComponentManager.Ribbon.Tabs.ToList();
            foreach (var tab in tabs)
            {
                var type = tab.GetType().FullName;
                // PlugInTab tabs are always reported, whatever their Id.
                if (type == "Autodesk.Windows.PlugInTab")
                {
                    var t = new TabInfo();
                    t.tabType = TabType.PlugIn;
                    t.tabID = tab.Id;
                    t.tabName = tab.AutomationName;
                    t.visible = tab.IsVisible;
                    tabinfos.Add(t);
                    continue;
                }
                else if (type == "Autodesk.Windows.RevitTab")
                {
                    // Built-in tabs are reported only if their Id is in RevitTabIds. Any other
                    // built-in tab, and any tab of another type, is left out and so never
                    // persisted.
                    if (RevitTabIds.Contains(tab.Id))
                    {
                        var t = new TabInfo();
                        t.tabType = TabType.Revit;
                        t.tabID = tab.Id;
                        t.tabName = tab.AutomationName;
                        t.visible = tab.IsVisible;
                        tabinfos.Add(t);
                    }
                    continue;
                }
 
            }
            return tabinfos;
        }
        /// <summary>
        /// 获取标签信息配置文件中的标签信息
        /// </summary>
        /// <returns></returns>
        public static List<TabInfo> GetConfigTabInfos()
        {
            var tabInfos = new List<TabInfo>();
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Load throws FileNotFoundException when the file is absent. The catch below
                // rethrows it unchanged so ReadConfigTabInfos can respond by writing a fresh file.
                xmldoc.Load(TabConfigPath);
                // This path matches only a document root named TabInfo. Any other root yields an
                // empty list.
                XmlNode rootNode = xmldoc.SelectSingleNode("TabInfo");
                if (rootNode != null)
                {
                    foreach (XmlNode node in rootNode.ChildNodes)
                    {
                        // Comment and text children have null Attributes and are skipped. An
                        // element missing any of the four attributes throws NullReferenceException
                        // on .Value.
                        if (node.Attributes != null)
                        {
                            string tabID = node.Attributes["tabID"].Value;
                            string type = node.Attributes["tabType"].Value;
                            string tabName = node.Attributes["tabName"].Value;
                            // SaveTabInfos writes "True" or "False", which Convert.ToBoolean
                            // parses ignoring case. Any other text throws FormatException.
                            bool visible = Convert.ToBoolean(node.Attributes["visible"].Value);
                            TabType tabType;
                            // The expected values are the TabType names written by SaveTabInfos.
                            // Example: tabType="PlugIn" gives TabType.PlugIn, while unexpected
                            // text such as "Other" gives Unknown instead of failing.
                            switch (type)
                            {
                                case "Revit":
                                    tabType = TabType.Revit;
                                    break;
                                case "PlugIn":
                                    tabType = TabType.PlugIn;
                                    break;
                                default:
                                    tabType = TabType.Unknown;
                                    break;
                            }
                            var tabinfo = new TabInfo();
                                tabinfo.tabID = tabID;
                                tabinfo.tabType = tabType;
                                tabinfo.tabName = tabName;
                                tabinfo.visible = visible;
                            tabInfos.Add(tabinfo);
                        }
                    }
                }

 
            }
            catch (Exception)
            {
                throw;
            }
            return tabInfos;
        }
        /// <summary>
        /// 获取Tab标签的信息
        /// </summary>
        /// <param name="ribbonTab"></param>
        /// <returns></returns>
        private static TabInfo GetTabInfo(RibbonTab ribbonTab)
        {
            // Builds a TabInfo with the same type classification that GetTabInfoByTabName uses.
            TabInfo tabInfo = new TabInfo();

                    tabInfo.tabID = ribbonTab.Id;
                    tabInfo.tabName = ribbonTab.AutomationName;
                    tabInfo.visible = ribbonTab.IsVisible;
                    var tabType = ribbonTab.GetType();
                    if (tabType.FullName == "Autodesk.Windows.PlugInTab")
                        tabInfo.tabType = TabType.PlugIn;
                    else if (tabType.FullName == "Autodesk.Windows.RevitTab")
                        tabInfo.tabType = TabType.Revit;
                    else
                        tabInfo.tabType = TabType.Unknown;
            return tabInfo;

        }
        /// <summary>
        /// 读取配置的TabInfo，如果没有配置文件取配置文件中的要保存
        /// </summary>
        public static List<TabInfo> ReadConfigTabInfos()
        {
            List<TabInfo> list= new List<TabInfo>();
            try
            {

                // A missing file surfaces here as FileNotFoundException and is handled by the
                // first catch below.
                var configInfos = GetConfigTabInfos();

                var appInfos = GetAppTabInfo();
                foreach (var info in appInfos)
                {
                    // The live tab list decides which tabs are returned and in what order. A saved
                    // entry with the same display name replaces the live entry, and saved entries
                    // for tabs no longer present are dropped. Example: live A(true), B(true) and
                    // saved A(false), C(false) give [A(false), B(true)].
                    var config = configInfos.Find(m => m.tabName == info.tabName);
                    if (config == null)
                    {
                        list.Add(info);
                    }
                    else
                    {
                        list.Add(config);
                    }
                }

               
               
            }
            catch (FileNotFoundException ex)
            {
                // Reached when no config file exists. The live state becomes the starting config,
                // is written to disk, and is returned.
                list= GetAppTabInfo();
                SaveTabInfos(list);
                return list;

            }
            catch (Exception ex)
            {
                // Any other failure, such as a malformed file, gives null, which ApplyTabInfoList
                // treats as nothing to apply.
                return null;
            }
            return list;
        }
        /// <summary>
        /// 储存TabInfo
        /// </summary>
        /// <param name="tabInfos"></param>
        public static void SaveTabInfos(List<TabInfo> tabInfos)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlNode xmlNode = null;
                // A new document gets an XML declaration and an empty TabInfo root. For an
                // existing file, the document is loaded so its root element is reused.
                if (!File.Exists(TabConfigPath))
                {
                    XmlNode xmlnode = xmldoc.CreateXmlDeclaration("1.0", "utf-8", "");
                    xmldoc.AppendChild(xmlnode);
                    xmlNode = xmldoc.CreateElement("TabInfo");
                    xmldoc.AppendChild(xmlNode);
                }
                else
                {
                    xmldoc.Load(TabConfigPath);
                    xmlNode = xmldoc.SelectSingleNode("TabInfo");
                    // RemoveAll drops every child and attribute of the root, so the file ends up
                    // holding exactly the list passed in.
                    xmlNode?.RemoveAll();
                }
                foreach (var item in tabInfos)
                {
                    // Each entry becomes a Tab element with tabID, tabType (the enum name),
                    // tabName and visible ("True" or "False"), the forms GetConfigTabInfos reads
                    // back.
                    XmlNode er = xmldoc.CreateElement("Tab");
                    XmlAttribute id = xmldoc.CreateAttribute("tabID");
                    XmlAttribute type = xmldoc.CreateAttribute("tabType");
                    XmlAttribute name = xmldoc.CreateAttribute("tabName");
                    XmlAttribute visible = xmldoc.CreateAttribute("visible");
                    id.Value = item.tabID;
                    type.Value = item.tabType.ToString();
                    name.Value = item.tabName;
                    visible.Value = item.visible.ToString();
                    er.Attributes.Append(id);
                    er.Attributes.Append(type);
                    er.Attributes.Append(name);
                    er.Attributes.Append(visible);
                    xmlNode.AppendChild(er);
                }

                // Save rewrites the whole file at TabConfigPath.
                xmldoc.Save(TabConfigPath);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 获取标签管理工具所在的标签
        /// </summary>
        /// <returns></returns>
        public static RibbonTab GetTab()
        {
           
            // Looks up the manager tab by its display name, whereas CreateTabManagerBtn finds the
            // same tab by Id.
            return ComponentManager.Ribbon.Tabs.ToList().Find(m => m.AutomationName == ManagerTabName);
        }
        #endregion
        #endregion

        #region  内部操作

        /// <summary>
        /// 获取应用程序UI界面
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private static UIApplication GetUIApplication(UIControlledApplication app)
        {
            try
            {
                // The getter of the application's UIApplication property is not public, so it is
                // fetched with NonPublic | Instance binding flags and invoked through reflection.
                MethodInfo methodInfo = app.GetType().GetMethod("get_UIApplication", BindingFlags.NonPublic | BindingFlags.Instance);
                // The "as" cast gives null if the result is not a UIApplication, which would leave
                // uiApp null.
                return methodInfo.Invoke(app, null) as UIApplication;
            }
            catch (Autodesk.Revit.Exceptions.InternalException ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}

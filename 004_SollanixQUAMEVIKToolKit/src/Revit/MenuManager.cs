/*
 * Builds Revit ribbon tabs, panels and buttons from an XML menu stream, then enables, disables or
 * hides those items according to login state. LoadMenus runs GetConfigTabs to parse the stream
 * into TableModel, PanelModel and ButtonModel objects, keeps the tables that still have panels
 * after FilterPanels, and passes them to ApplyConfigTabs to create the ribbon items. The parsed
 * tables stay in tableModelList. The first DisableMenu, UpdateMenu or UpdateMenuProjectFile call
 * caches the tab's ribbon panels in buttonList. InitMenu, ReloadMenu and RefreshMenuProjectFile
 * choose among those three methods, so LoadMenus must have run before any of them.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Revit.Model;
using Sollanix.QUAMEVIK.ToolKit.TabManager;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

#endregion

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// Menu管理类：使用XML控制菜单显示
    /// </summary>
    public class MenuManager
    {
        #region 初始化菜单
        /// <summary>
        /// 初始化菜单
        /// </summary>
        public void InitMenu(UIApplication application,string projectTable,bool isLogin)
        {
            // A logged-in user gets the full, non-trial menu. Otherwise each item is switched by
            // DisableMenu's per-ProjectType rules.
            if (isLogin)
            {
                UpdateMenu(application, projectTable, false);
            }
            else
            {
                DisableMenu(application, projectTable); 
            }
        }
        #endregion

        #region 重载菜单
        /// <summary>
        /// 重载菜单
        /// </summary>
        public void ReloadMenu(UIApplication application, string productName, ProductType productType)
        {
            // Normal login gives the full menu. NoAuthority or Expire gives the trial menu, where
            // only ProjectType 1, 16 and 8 items stay enabled. Any other state falls back to
            // DisableMenu.
            ProductLoginState state = LoginController.Instance.GetLoginState(productType);
            if (state == ProductLoginState.Normal)
            {
                UpdateMenu(application, productName, false);
            }
            else if (state == ProductLoginState.NoAuthority || state == ProductLoginState.Expire)
            {
                UpdateMenu(application, productName, true);
            }
            else
            {
                DisableMenu(application, productName);
            }
        }
        #endregion

        #region 重载菜单
        /// <summary>
        /// 重载菜单
        /// </summary>
        public void RefreshMenuProjectFile(UIApplication application, string productName, ProductType productType)
        {
            // Uses the same state mapping as ReloadMenu but routes to UpdateMenuProjectFile, whose
            // full mode also disables items whose ProjectType is not 2.
            ProductLoginState state = LoginController.Instance.GetLoginState(productType);
            if (state == ProductLoginState.Normal)
            {
                UpdateMenuProjectFile(application, productName, false);
            }
            else if (state == ProductLoginState.NoAuthority || state == ProductLoginState.Expire)
            {
                UpdateMenuProjectFile(application, productName, true);
            }
            else
            {
                DisableMenu(application, productName);
            }
        }
        #endregion

        #region 获取配置表菜单数据
        /// <summary>
        /// 获取配置表菜单数据
        /// </summary>
        /// <returns>菜单数据</returns>
        public TableModel[] GetConfigTabs(Stream menuStream, string addinPath)
        {
            // Any parse error is shown in a message box and null is returned, which LoadMenus
            // treats as no data. A missing required attribute or child element causes such an
            // error, because .Value or .InnerText is then read from null.
            try
            {
                //get xml data
                XmlDocument configDoc = new XmlDocument();
                configDoc.Load(menuStream);

                //get table datas
                XmlNodeList tables = configDoc.DocumentElement.SelectNodes("/Revit/Table");
                List<TableModel> tableModelList = new List<TableModel>();
                foreach (XmlNode nodeTab in tables)
                {
                    //tab name
                    TableModel tableModel =
                        new TableModel(nodeTab.Attributes["Name"].Value.Trim());
                    tableModelList.Add(tableModel);

                    //get panel datas
                    XmlNodeList panels = nodeTab.SelectNodes("Panel");
                    List<PanelModel> panelModelList = new List<PanelModel>();
                    foreach (XmlNode nodePanel in panels)
                    {
                        //panel name
                        string panelName = nodePanel.Attributes["Name"].Value.Trim();

                        //Is panel visible?
                        bool panelVisible = bool.Parse(nodePanel.Attributes["Visible"].Value.Trim());
                        string loadGroupImage = nodePanel.Attributes["loadGroupImage"].Value.Trim();
                        ButtonStyles panelButtonStyle = GetButtonStyle(nodePanel.Attributes["buttonStyles"].Value.Trim());
                        bool isHide = false;
                        // isHide is optional. A value that parses as true skips the panel
                        // entirely, while an unparsable value leaves isHide false and the panel is
                        // kept.
                        try
                        {
                            if (nodePanel.Attributes["isHide"] != null)
                            {
                                bool.TryParse(nodePanel.Attributes["isHide"].Value.Trim(), out isHide);
                                if (isHide)
                                {
                                    continue;
                                }
                            }
                        }
                        catch
                        {
                            
                        }

                        if (loadGroupImage.Length <= 0)
                        {
                            loadGroupImage = "png";
                        }

                        PanelModel panelModel = new PanelModel(tableModel, panelName, panelVisible,
                            loadGroupImage, panelButtonStyle);

                        //get button datas
                        XmlNodeList buttons = nodePanel.SelectNodes("Button");
                        List<ButtonModel> buttonModelList = new List<ButtonModel>();
                        foreach (XmlNode nodeBtn in buttons)
                        {
                            // A button inherits the panel's style unless it has its own
                            // buttonStyles attribute. GetButtonStyle maps unknown text to
                            // Pushdown.
                            ButtonStyles buttonStyles = panelButtonStyle;
                            if (nodeBtn.Attributes.Count > 0)
                            {
                                XmlAttribute attr = nodeBtn.Attributes["buttonStyles"];
                                if (attr != null)
                                {
                                    buttonStyles = GetButtonStyle(attr.Value.Trim());
                                }
                            }
                            // Name is required on every button, separators included. Bit 1 of
                            // displayState is set when the name contains PRE in any letter case,
                            // e.g. "btnPreview" gives displayState 1.
                            string btnName = nodeBtn.SelectSingleNode("Name").InnerText.Trim();
                            int displayState = 0;
                            if (btnName.ToUpper().IndexOf("PRE") > -1)
                            {
                                displayState |= 1;
                            }
                            // A button element with only one child element is treated as a
                            // separator. Otherwise Text, ToolTip, Assembly, ClassName, Image and
                            // ProjectType must all exist, while News and loadGroupImage may be
                            // absent and then stay null.
                            if (nodeBtn.ChildNodes.Count > 1)
                            {
                                string btnText = nodeBtn.SelectSingleNode("Text").InnerText.Trim();
                                string btnToolTip = nodeBtn.SelectSingleNode("ToolTip").InnerText.Trim();
                                string btnAssemblyName = nodeBtn.SelectSingleNode("Assembly").InnerText.Trim();
                                string btnClassName = nodeBtn.SelectSingleNode("ClassName").InnerText.Trim();
                                string btnImage = nodeBtn.SelectSingleNode("Image").InnerText.Trim();
                                string projectType = nodeBtn.SelectSingleNode("ProjectType").InnerText.Trim();
                                string news = nodeBtn.SelectSingleNode("News")?.InnerText.Trim();
                                string groupImage = nodeBtn.SelectSingleNode("loadGroupImage")?.InnerText.Trim();

                                // The literal text <br/> in News and ToolTip is turned into line
                                // breaks for display.
                                if (string.IsNullOrEmpty(news) == false)
                                {
                                    news = news.Replace("<br/>", System.Environment.NewLine);
                                }

                                if (string.IsNullOrEmpty(btnToolTip) == false)
                                {
                                    btnToolTip = btnToolTip.Replace("<br/>", System.Environment.NewLine);
                                }


                                // The command's assembly is the add-in file the add-in hands in.
                                ButtonModel buttonModel = new ButtonModel(panelModel,
                                    displayState,
                                    btnName,
                                    btnText,
                                    btnToolTip,
                                    btnImage,
                                    addinPath,
                                    btnClassName,
                                    projectType,news,groupImage);
                                buttonModel.Styles = buttonStyles;

                                buttonModelList.Add(buttonModel);
                            }
                            else
                            {
                                // is separator
                                ButtonModel buttonModel =
                                    new ButtonModel(displayState);
                                // The separator keeps the inherited style, and ApplyConfigTabs
                                // draws it as a separator only when that style is Separator.
                                buttonModel.Styles = buttonStyles;

                                buttonModelList.Add(buttonModel);
                            }
                        }

                        // A panel with no buttons is dropped here, so an empty panel never reaches
                        // the ribbon.
                        if (buttonModelList.Count > 0)
                        {
                            panelModel.Buttons.AddRange(buttonModelList.ToArray());
                            panelModelList.Add(panelModel);
                        }
                    }

                    // Surviving panels are appended to the tab in XML order, which is also the
                    // order in which ApplyConfigTabs creates them.
                    tableModel.PanelList.AddRange(panelModelList.ToArray());
                }

                return tableModelList.ToArray();
            }
            catch (Exception exception)
            {
                // The exception message is shown to the user in a DevExpress message box instead
                // of being rethrown.
                DXMessageBox.Show(exception.Message); 
                return null;
            }
        }
        #endregion

        #region 根据字符串返回按钮类型
        /// <summary>
        /// 根据字符串返回按钮类型
        /// </summary>
        /// <param name="strBtnsTyle"></param>
        /// <returns></returns>
        public static ButtonStyles GetButtonStyle(string strBtnsTyle)
        {
            // Matching is case-insensitive. Any unrecognised string, e.g. "small", falls back to
            // Pushdown, and a null argument throws on ToLower.
            ButtonStyles buttonStyles = ButtonStyles.Pushdown;
            switch (strBtnsTyle.ToLower())
            {
                case "separator":
                    buttonStyles = ButtonStyles.Separator;
                    break;
                case "large":
                    buttonStyles = ButtonStyles.Large;
                    break;
                case "pushdown":
                    buttonStyles = ButtonStyles.Pushdown;
                    break;
                case "stacked":
                    buttonStyles = ButtonStyles.Stacked;
                    break;
                case "split":
                    buttonStyles = ButtonStyles.Split;
                    break;
            }

            return buttonStyles;
        }
        #endregion

        #region 应用菜单表
        /// <summary>
        /// 应用菜单表
        /// </summary>
        /// <param name="app"></param>
        /// <param name="configTabs"></param>
        /// <returns></returns>
        public static bool ApplyConfigTabs(UIControlledApplication app, TableModel[] configTabs)
        {
            // Returns true once every tab has been processed. Revit API exceptions from creating
            // panels or items are not caught here; they reach the caller, and LoadMenus shows them
            // in a message box.
            for (int t = 0; t < configTabs.Length; t++)
            {
                TableModel tabItem = configTabs[t];
                try
                {
                    // GetRibbonPanels throws when the tab does not exist, so the catch block is
                    // what creates a missing tab. An existing tab is reused as it is.
                    app.GetRibbonPanels(tabItem.TabName);
                }
                catch
                {
                    app.CreateRibbonTab(tabItem.TabName);
                }

                //Create Panels
                foreach (PanelModel panelModel in tabItem.PanelList)
                {
                    panelModel.ValidateData();

                    //Add Panel
                    RibbonPanel curPanel = app.CreateRibbonPanel(tabItem.TabName, panelModel.PanelName);
                    List<PulldownButton> pushedationList = new List<PulldownButton>();
                    SplitButton splitButton = null;
                    List<PushButtonData> splitButtonitemList = new List<PushButtonData>();

                    for (int i = 0; i < panelModel.Buttons.Count; i++)
                    {
                        ButtonModel itemBtn = panelModel.Buttons[i];
                        PushButtonData pbItem = null;
                        // Separators get no PushButtonData. Every other style builds one from the
                        // button's name, text, assembly and class name, and uses the same .png
                        // image for both the small and large icons.
                        if (itemBtn.Styles != ButtonStyles.Separator)
                        {
                            pbItem = new PushButtonData(itemBtn.ButtonName, itemBtn.ButtonText, itemBtn.AssemblyName,
                                itemBtn.ClassName);
                            pbItem.ToolTip = itemBtn.ToolTip;

                            if (string.IsNullOrEmpty(itemBtn.ImageName) == false)
                            {
                                pbItem.Image = UiImageLoader.GetBitmapImage(itemBtn.ImageName + ".png");
                                pbItem.LargeImage = UiImageLoader.GetBitmapImage(itemBtn.ImageName + ".png");
                            }
                        }

                        switch (itemBtn.Styles)
                        {
                            case ButtonStyles.Separator:
                                curPanel.AddSeparator();
                                break;
                            case ButtonStyles.Large:
                                curPanel.AddItem(pbItem);
                                break;
                            case ButtonStyles.Pushdown:
                                // A Pushdown button joins an existing pulldown whose ItemText
                                // equals the button's GroupName. If none matches, a new pulldown
                                // is created with an internal name built from the panel name and
                                // index i, which keeps that name unique within the panel.
                                PulldownButton pdBtnItem = null;
                                foreach (PulldownButton btn in pushedationList)
                                {
                                    if (btn.ItemText.Equals(itemBtn.GroupName)) //如果已有pd button
                                    {
                                        pdBtnItem = btn;
                                        break;
                                    }
                                }

                                if (pdBtnItem == null)
                                {
                                    PulldownButtonData pdBtnData =
                                        new PulldownButtonData("PulldownBtn" + panelModel.PanelName + i,
                                            panelModel.PanelName);
                                    pdBtnItem = curPanel.AddItem(pdBtnData) as PulldownButton;
                                    pushedationList.Add(pdBtnItem);

                                    // The new pulldown's ItemText becomes GroupName only when
                                    // GroupImage is non-empty. Otherwise it keeps the panel name,
                                    // and the lookup above compares GroupName against that text.
                                    if (itemBtn.GroupImage.Length > 0)
                                    {
                                        pdBtnItem.LargeImage = UiImageLoader.GetBitmapImage(itemBtn.GroupImage + ".png");
                                        pdBtnItem.Image = UiImageLoader.GetBitmapImage(itemBtn.GroupImage + ".png");
                                        pdBtnItem.ItemText = itemBtn.GroupName;
                                    }
                                }
                                pdBtnItem.AddPushButton(pbItem);
                                break;
                            case ButtonStyles.Stacked:
                                // Stacked buttons are buffered and flushed in groups of three. At
                                // the panel's last button, a pending pair is stacked and a lone
                                // item is added on its own. For example, five stacked buttons that
                                // end a panel become a stack of three (indices 0 to 2) and a stack
                                // of two (indices 3 and 4).
                                splitButtonitemList.Add(pbItem);
                                if (splitButtonitemList.Count == 3)
                                {
                                    curPanel.AddStackedItems(splitButtonitemList[0], splitButtonitemList[1],
                                        splitButtonitemList[2]);
                                    splitButtonitemList.Clear();
                                }
                                else if (splitButtonitemList.Count == 2 && i == panelModel.Buttons.Count - 1)
                                {
                                    curPanel.AddStackedItems(splitButtonitemList[0], splitButtonitemList[1]);
                                    splitButtonitemList.Clear();
                                }
                                else if (i == panelModel.Buttons.Count - 1)
                                {
                                    curPanel.AddItem(pbItem);
                                    splitButtonitemList.Clear();
                                }
                                break;
                            case ButtonStyles.Split:
                                // One split button is created per panel, on its first Split item,
                                // with an internal name built from the panel name and index. Its
                                // face uses the panel's GroupImage exactly as given, without
                                // adding a .png suffix.
                                if (splitButton == null)
                                {
                                    SplitButtonData splitButtonData = new SplitButtonData("split" + panelModel.PanelName + i,panelModel.PanelName);
                                    splitButton = curPanel.AddItem(splitButtonData) as SplitButton;
                                    if (panelModel.GroupImage.Length > 0)
                                    {
                                        splitButton.LargeImage = UiImageLoader.GetBitmapImage(panelModel.GroupImage);
                                        splitButton.Image = UiImageLoader.GetBitmapImage(panelModel.GroupImage);
                                        splitButton.ItemText = panelModel.PanelName;
                                    }
                                }

                                // The first item added to the split button also sets its text and
                                // image, so the split button's face shows the panel's first Split
                                // entry.
                                if (splitButton.GetItems().Count == 0)
                                {
                                    splitButton.ItemText = itemBtn.ButtonText;
                                    if (string.IsNullOrEmpty(itemBtn.ImageName) == false)
                                    {
                                        splitButton.Image = UiImageLoader.GetBitmapImage(itemBtn.ImageName + ".png");
                                        splitButton.LargeImage = UiImageLoader.GetBitmapImage(itemBtn.ImageName + ".png");
                                    }
                                }

                                splitButton.AddPushButton(pbItem);
                                break;
                        }
                    }
                }
            }

            return true;
        }
        #endregion


        /// <summary>
        /// 加载菜单
        /// </summary>
        /// <returns></returns>
        public bool LoadMenus(UIControlledApplication application, Stream config, string addinPath)
        {
            try
            {
                // Without an active add-in id the menu is not built and false is returned.
                if (application.ActiveAddInId == null)
                {
                    return false;
                }

                int productType = 0;
                tableModelList = GetConfigTabs(config, addinPath);
                // A failed parse (null) and a document with no Table elements both end here with a
                // message box and a return value of false.
                if (tableModelList == null || tableModelList.Length == 0)
                {
                    DXMessageBox.Show("XML配置文件菜单无数据！");
                    return false;
                }

                // Removals go to the listTable copy. tableModelList keeps every parsed table for
                // the later DisableMenu and UpdateMenu lookups.
                List<TableModel> listTable = new List<TableModel>(tableModelList);
                foreach (TableModel table in tableModelList)
                {
                    // productType is passed to FilterPanels for each table. A table whose filtered
                    // result is null or empty is left out of the ribbon.
                    PanelModel[] modelPanel = table.FilterPanels(productType);
                    if (modelPanel == null || modelPanel.Length == 0)
                    {
                        listTable.Remove(table);
                        continue;
                    }
                    // listTable holds the same TableModel objects, so replacing the panels here
                    // also changes the matching entries in tableModelList.
                    table.PanelList.Clear();
                    table.PanelList.AddRange(modelPanel);

                    switch (productType)
                    {
                        case 1:
                            table.TabName = "XML配置文件菜单无数据！";
                            break;
                        case 8:
                            table.TabName = "人气 精选";
                            break;
                        case 16:
                            table.TabName = "经济";
                            break;
                    }
                }

                // If FilterPanels leaves no table with any panels, nothing is added to the ribbon.
                if (listTable.Count <= 0)
                {
                    DXMessageBox.Show("XML配置文件菜单无数据！");
                    return false;
                }

                // The remaining tables are created on the ribbon, and ApplyConfigTabs' result
                // becomes this method's return value.
                bool bFlag = ApplyConfigTabs(application, listTable.ToArray());

                return bFlag;
            }
            catch (Exception exception)
            {
                DXMessageBox.Show(exception.Message);
                return false;
            }
            finally
            {
                // The finally block runs on success, early return and exception alike, so the tab
                // manager button is created even when the menu fails to load. The ?. operator
                // skips that step if GetInstance returns null.
                tabManager = TabManager.TabManager.GetInstance(application);
                tabManager?.CreateTabManagerBtn();
            }
        }

        /// <summary>
        /// 禁用菜单
        /// </summary>
        /// <param name="application">Revit application.</param>
        /// <param name="projectTable">tab name</param>
        /// <returns></returns>
        public void DisableMenu(UIApplication application, string projectTable)
        {
            // The tab's panels are fetched once and cached in buttonList; later calls reuse them
            // whatever projectTable they pass. tableModelList must already have been filled by
            // LoadMenus.
            if (buttonList == null)
            {
                buttonList = application.GetRibbonPanels(projectTable);
            }
            // Only tables whose TabName equals projectTable are processed, and each ribbon item is
            // matched to its ButtonModel by its text.
            for (int i = 0; i < tableModelList.Length; i++)
            {
                if (tableModelList[i].TabName.Equals(projectTable))
                {
                    foreach (RibbonPanel panel in buttonList)
                    {
                        foreach (RibbonItem item in panel.GetItems())
                        {
                            string itemName = string.Empty;
                            // A pulldown is identified by the text of its first child item, not by
                            // its own text.
                            if (item is PulldownButton)
                            {
                                itemName = (item as PulldownButton).GetItems()[0].ItemText;
                            }
                            else
                            {
                                itemName = item.ItemText;
                            }

                            // Items with no matching model are left unchanged here. ProjectType
                            // "1" items are shown and enabled, "8" and "16" items are hidden, and
                            // any other type is disabled but stays visible.
                            ButtonModel model = tableModelList[i].GetButtonModel(itemName);
                            if (model != null)
                            {
                                if (model.ProjectType.Equals("1"))
                                {
                                    item.Enabled = true;
                                    item.Visible = true;
                                }
                                else if (model.ProjectType.Equals("8") || model.ProjectType.Equals("16"))
                                {
                                    item.Visible = false;
                                }
                                else
                                {
                                    item.Enabled = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region 更新菜单
        /// <summary>
        /// 更新菜单
        /// </summary>
        /// <param name="application"></param>
        /// <param name="projectTable"></param>
        /// <param name="trial"></param>
        public void UpdateMenu(UIApplication application, string projectTable, bool trial)
        {
            // Uses the same buttonList cache and the same precondition on tableModelList as
            // DisableMenu.
            if (buttonList == null)
            {
                buttonList = application.GetRibbonPanels(projectTable);
            }
            for (int i = 0; i < tableModelList.Length; i++)
            {
                if (tableModelList[i].TabName.Equals(projectTable))
                {
                    foreach (RibbonPanel panel in buttonList)
                    {
                        foreach (RibbonItem item in panel.GetItems())
                        {
                            string itemName = string.Empty;
                            if (item is PulldownButton)
                            {
                                itemName = (item as PulldownButton).GetItems()[0].ItemText;
                            }
                            else
                            {
                                itemName = item.ItemText;
                            }

                            // Each matched item is first reset to enabled and visible, which
                            // undoes any earlier DisableMenu settings before the new rules apply.
                            // Items with no matching model are hidden.
                            ButtonModel model = tableModelList[i].GetButtonModel(itemName);
                            if (model != null)
                            {
                                item.Enabled = true;
                                item.Visible = true;
                                // Types "1" and "16" always stay usable. For other types, trial
                                // mode disables every item except type "8", while full mode hides
                                // type "8" items and leaves the rest enabled. For example, a type
                                // "2" item is disabled in trial mode and enabled in full mode.
                                if (!model.ProjectType.Equals("1") && !model.ProjectType.Equals("16"))
                                {
                                    if (trial)
                                    {
                                        if (!model.ProjectType.Equals("8"))
                                        {
                                            item.Enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        if (model.ProjectType.Equals("8"))
                                        {
                                            item.Visible = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                item.Visible = false;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 更新菜单
        /// <summary>
        /// 更新菜单
        /// </summary>
        /// <param name="application"></param>
        /// <param name="projectTable"></param>
        /// <param name="trial"></param>
        public void UpdateMenuProjectFile(UIApplication application, string projectTable, bool trial)
        {
            // Performs the same lookup and reset as UpdateMenu; only the full-mode rules differ.
            if (buttonList == null)
            {
                buttonList = application.GetRibbonPanels(projectTable);
            }
            for (int i = 0; i < tableModelList.Length; i++)
            {
                if (tableModelList[i].TabName.Equals(projectTable))
                {
                    foreach (RibbonPanel panel in buttonList)
                    {
                        foreach (RibbonItem item in panel.GetItems())
                        {
                            string itemName = string.Empty;
                            if (item is PulldownButton)
                            {
                                itemName = (item as PulldownButton).GetItems()[0].ItemText;
                            }
                            else
                            {
                                itemName = item.ItemText;
                            }

                            ButtonModel model = tableModelList[i].GetButtonModel(itemName);
                            if (model != null)
                            {
                                item.Enabled = true;
                                item.Visible = true;
                                if (!model.ProjectType.Equals("1") && !model.ProjectType.Equals("16"))
                                {
                                    if (trial)
                                    {
                                        if (!model.ProjectType.Equals("8"))
                                        {
                                            item.Enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        // In full mode an item must be type "2" to stay enabled. A
                                        // type "8" item therefore ends up hidden and disabled, and
                                        // a type "3" item stays visible but disabled.
                                        if (model.ProjectType.Equals("8"))
                                        {
                                            item.Visible = false;
                                        }
                                        if (!model.ProjectType.Equals("2"))
                                        {
                                            item.Enabled = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                item.Visible = false;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 属性数据
        /// <summary>
        /// Holds every table parsed by LoadMenus, including tables filtered out of the ribbon. It
        /// stays null until parsing succeeds.
        /// </summary>
        private TableModel[] tableModelList;
        /// <summary>
        /// Caches the ribbon panels of the tab named in the first DisableMenu or UpdateMenu call,
        /// and is reused by all later calls.
        /// </summary>
        private List<RibbonPanel> buttonList;
        #endregion

        #region Private static property
        /// <summary>
        /// Because this field is static, the tab manager obtained in LoadMenus is shared by all
        /// MenuManager instances.
        /// </summary>
        private static TabManager.TabManager tabManager;
        #endregion
    }
}

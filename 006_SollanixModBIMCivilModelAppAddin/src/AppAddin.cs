/*
 * Starts the add-in with Revit and logs the member out on shutdown. OnStartup first obtains the
 * UIApplication and sets the Revit version before initialising InstanceBuilder. It then loads the
 * ribbon, registers a performance-adviser rule, and registers an updater that reacts to newly
 * added columns, framing, floors, foundations and walls. Last, it creates the WPF window manager.
 * LoadMenus also subscribes a login-message processor that refreshes the same ribbon tab when the
 * login state changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.Detection;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.ModelFixing;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// Revit 应用程序启动入口
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AppAddin : IExternalApplication
    {
        /// <summary>
        /// 菜单页签，与LoginMessageProcessor刷新的页签相同
        /// </summary>
        private const string menuContent = "CivilModel Check Drawing Tools";

        /// <summary>
        /// UI应用程序级别
        /// </summary>
        public static UIApplication uiApplication;

        /// <summary>
        /// 登录状态变化后刷新菜单
        /// </summary>
        private LoginMessageProcessor loginStateChangedHelper;

        public Result OnStartup(UIControlledApplication application)
        {
            // Must come before LoadMenus, which hands uiApplication to ReloadMenu and to the login
            // processor.
            uiApplication = GetUIApplication(application);
            InstanceBuilder.SetRevitVersion(application.ControlledApplication.VersionNumber);
            InstanceBuilder.Init();
            LoadMenus(application);

            ConstructionalColumnCreatorDetection detection = new ConstructionalColumnCreatorDetection();
            PerformanceAdviser.GetPerformanceAdviser().AddRule(detection.Id, detection);

            ElementJoinUpdater updater = new ElementJoinUpdater(application.ActiveAddInId);
            UpdaterRegistry.RegisterUpdater(updater);
            ElementFilter filter = new ElementMulticategoryFilter(new List<BuiltInCategory>
            {
                BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_StructuralFraming, BuiltInCategory.OST_Floors,
                BuiltInCategory.OST_StructuralFoundation, BuiltInCategory.OST_Walls
            });
            // Only additions fire the updater; edits to existing elements of these categories do
            // not.
            UpdaterRegistry.AddTrigger(updater.GetUpdaterId(), filter, Element.GetChangeTypeElementAddition());
            WPFWindowsManager.CreateWPFWindowsManager();
            return Result.Succeeded;
        }

        /// <summary>
        /// 加载菜单，未登录时菜单处于禁用状态
        /// </summary>
        private void LoadMenus(UIControlledApplication application)
        {
            MenuManager menuMgr = new MenuManager();
            Assembly assembly = typeof(AppAddin).Assembly;
            // The embedded resource name must match exactly, otherwise the stream is null.
            Stream stream = assembly.GetManifestResourceStream("Sollanix.ModBIM.CivilModel.AppAddin.MenuFiles.Menu.menu");
            // Pack-style base path into this assembly's Resource folder, set before the menus
            // load.
            ResourcesInfo.ResourceFolder = "/" + assembly.GetName().Name + ";component/Resource/";
            menuMgr.LoadMenus(application, stream, assembly.Location);
            menuMgr.ReloadMenu(uiApplication, menuContent, ProductType.CM);
            loginStateChangedHelper = new LoginMessageProcessor(uiApplication, menuMgr);
            loginStateChangedHelper.SubcribeMessage();
        }

        /// <summary>
        /// 插件卸载，注销登录
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            LoginController.Instance.MemberLogout();
            return Result.Succeeded;
        }

        private static UIApplication GetUIApplication(UIControlledApplication app)
        {
            // Reads the non-public get_UIApplication getter by reflection; if that member is
            // absent, GetMethod returns null and the call throws.
            return (UIApplication)app.GetType().GetMethod("get_UIApplication", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);
        }
    }
}

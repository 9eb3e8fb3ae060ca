/*
 * Starts this Revit add-in and shuts it down. OnStartup hooks assembly resolution and
 * document-closed cleanup, captures the UIApplication, records the Revit version, applies the
 * DevExpress theme, builds the ribbon from an embedded menu file, creates the WPF window manager
 * and tries an automatic login. The order matters: InitPlugState stores _application and
 * GetUIApplication stores uiApplication before LoadMenus passes both to MenuManager. After
 * startup, a LoginMessageProcessor reloads the menus when login messages arrive. OnShutdown
 * removes both handlers and logs the member out.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Threading;
using DevExpress.Xpf.Core;
using System.Windows;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using System.Windows.Interop;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Authorization;
using Autodesk.Revit.DB.Events;

namespace Sollanix.ModBIM.MEPModel.AppAddin
{
    /// <summary>
    /// Revit 应用程序启动入口
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AppAddin : IExternalApplication
    {
        /// <summary>
        /// 菜单内容
        /// </summary>
        private const string menuContent = "MenuContent";

        /// <summary>
        /// 菜单管理器
        /// </summary>
        private object menuManager;

        /// <summary>
        /// Revit应用程序程序
        /// </summary>
        private UIControlledApplication _application;

        /// <summary>
        /// UI应用程序级别
        /// </summary>
        private UIApplication uiApplication;

        private Thread hbmcThread;

        /// <summary>
        /// Revit.exe版本号  例2016，2017，2018,2019,2020
        /// </summary>
        private static string versionNum;

        /// <summary>
        /// turn on the right menu after login
        /// </summary>
        private LoginMessageProcessor loginStateChangedHelper;

        #region Revit加载插件设置 加载顺序 OnStartup  
        /// <summary>
        /// 功能,逻辑入口 OnStartup
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public Result OnStartup(UIControlledApplication application)
        {
            // Registered first, so assemblies that later startup steps need, and that default
            // probing cannot find, go through currentDomain_AssemblyResolve.
            AppDomain.CurrentDomain.AssemblyResolve += currentDomain_AssemblyResolve;
            application.ControlledApplication.DocumentClosed += ControlledApplicationDocumentClosed;
            // Must be set before LoadMenus and AutoLogin, which pass uiApplication to ReloadMenu
            // and to the login processor.
            uiApplication = GetUIApplication(application);

            versionNum = application.ControlledApplication.VersionNumber;
            // InitPlugState stores _application, which LoadMenus hands to MenuManager.LoadMenus,
            // so it has to run before LoadMenus.
            InitPlugState(application);
            InitVersionInfo(versionNum);
            LoadMenus();
            CreateWPFWindowManager();
            AutoLogin();

            return Result.Succeeded;
        }

        /// <summary>
        /// 检查自动登录
        /// </summary>
        private void AutoLogin()
        {
            // Runs only when the controller asks for auto-login. With no cached user name, a new
            // member login is made with the app version from the system config. With a known user,
            // only the menus are reloaded for that state.
            if (LoginController.Instance.NeedAutoLogin())
            {

                if (string.IsNullOrEmpty(LoginController.Instance.CurrentUserName))
                {
                    ConfigManager cfgManager = new ConfigManager(ConfigName.SystemConfig);
                        LoginController.Instance.MemberLogin(Sollanix.QUAMEVIK.ToolKit.Utils.Common.ProductType.Revit, cfgManager.VersionInfo.AppVersion);   
                }
                else
                {
                    (menuManager as MenuManager)?.ReloadMenu(uiApplication, menuContent, Sollanix.QUAMEVIK.ToolKit.Utils.Common.ProductType.Revit);
                }
            }

        }

        /// <summary>
        /// 退出插件，注销登录
        /// </summary>
        private void AutoLoginOut()
        {
            LoginController.Instance.MemberLogout();
        }

        /// <summary>
        /// 加载菜单
        /// </summary>
        public void LoadMenus()
        {
            menuManager = new MenuManager();
            MenuManager menuMgr = menuManager as MenuManager;
            string xml = "Sollanix.ModBIM.MEPModel.AppAddin.MenuFiles.Menu.menu";
            // The menu definition is read from a resource embedded in this assembly under the name
            // held in xml.
            Stream stream = Assembly.GetAssembly(typeof(AppAddin)).GetManifestResourceStream(xml);
            string assemblyName = Assembly.GetAssembly(typeof(AppAddin)).Location;
            // Resource folder is the plugin resource root plus this assembly's simple name;
            // GetResourceFolder returns this value.
            ResourcesInfo.ResourceFolder = ResourcePath.PluginsResource + Assembly.GetExecutingAssembly().GetName().Name + @"\\";
            menuMgr.LoadMenus(_application, stream, assemblyName);
            menuMgr.ReloadMenu(uiApplication, menuContent, Sollanix.QUAMEVIK.ToolKit.Utils.Common.ProductType.Revit);
            // Created after the first ReloadMenu and then subscribed, so later login-state changes
            // reload the menus through the same menuMgr.
            loginStateChangedHelper = new LoginMessageProcessor(uiApplication, menuMgr);
            loginStateChangedHelper.SubcribeMessage();

        }

        /// <summary>
        /// 应用程序程序和DevExpress的皮肤设置
        /// </summary>
        /// <param name="application"></param>
        private void InitPlugState(UIControlledApplication application)
        {
            // The theme is set application-wide, before CreateWPFWindowManager and any window of
            // the add-in is created.
            DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = Theme.Office2010Blue.Name;
            _application = application;
        }

        /// <summary>
        /// 获取资源目录
        /// </summary>
        /// <returns></returns>
        private string GetResourceFolder()
        {
            return ResourcesInfo.ResourceFolder;
        }

        /// <summary>
        /// 获取Revit版本号
        /// </summary>
        /// <param name="version"></param>
        private void InitVersionInfo(string version)
        {
            GlobalDefiend.RevitVersion = version;
            // The family loader picks its template folder by the Revit version it is given here.
            InstanceBuilder.SetRevitVersion(version);
        }

        /// <summary>
        /// 创建WPF管理窗口，加载资源
        /// </summary>
        private void CreateWPFWindowManager()
        {
            WPFWindowsManager.CreateWPFWindowsManager();
        }
        #endregion

        #region Revit加载插件设置 卸载OnShutdown  
        /// <summary>
        /// 插件卸载
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public Result OnShutdown(UIControlledApplication application)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= currentDomain_AssemblyResolve;
            application.ControlledApplication.DocumentClosed -= ControlledApplicationDocumentClosed;
            // Logs the member out on every Revit shutdown, whether or not a login took place.
            AutoLoginOut();
            return Result.Succeeded;
        }

        /// <summary>
        /// Find the assembly from the current domain
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Assembly FindAssmblyFromDomain(String name)
        {
            Assembly m_assembly = null;
            foreach (Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                // Matches the full file path of each loaded assembly's manifest module; returns
                // the first match, or null if none matches.
                if (a.ManifestModule.FullyQualifiedName == name)
                {
                    m_assembly = a;
                    break;
                }
            }
            return m_assembly;
        }

        /// <summary>
        /// 加载依赖项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // myDllLocation is the folder of this DLL, and dllsFolder is two levels above it;
            // dllsFolder stays null when there are fewer parents.
            string myDllLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dllsFolder = string.Empty;

            try
            {
                DirectoryInfo directory = new DirectoryInfo(myDllLocation);
                dllsFolder = directory.Parent?.Parent?.FullName;
            }
            catch
            {
                // Any failure to read the directory is replaced by a general exception that asks
                // the user to restart Revit.
                throw new Exception("加载程序失败引用目录!请重启Revit尝试");
            }

            string[] assemblyName = args.Name.Split(',');
            string name = assemblyName[0];
            string assemblyFileName = name + ".dll";
            string fileName;
            // Three places are probed: satellite resource assemblies under dllsFolder, DevExpress
            // assemblies in the DevExpress install under Program Files, and every other assembly
            // next to this DLL.
            if (name.EndsWith(".resources"))
            {
                // The culture is the third part of the name; a name without one probes the
                // folder itself.
                string language = assemblyName.Length < 3 ? string.Empty : assemblyName[2].Substring(assemblyName[2].IndexOf('=') + 1);
                fileName = Path.Combine(Path.Combine(dllsFolder, language), assemblyFileName);
            }
            else if (name.Contains("DevExpress"))
            {
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                fileName = Path.Combine(programFiles, "DevExpress 18.1", "Components", "DevExpress", assemblyFileName);
            }
            else
            {
                fileName = Path.Combine(myDllLocation, assemblyFileName);
            }

            // Only an existing file is loaded; returning null leaves the runtime to continue its
            // normal resolution failure.
            if (File.Exists(fileName))
            {
                return Assembly.LoadFrom(fileName);
            }

            return null;
        }

        /// <summary>
        /// GetExecutingApplication
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        private static UIApplication GetUIApplication(UIControlledApplication app)
        {
            try
            {
                // The UIApplication is obtained by invoking the non-public instance getter
                // get_UIApplication through reflection. Only Revit's InternalException is caught,
                // and it is rethrown.
                UIApplication uiApp = (UIApplication)app.GetType().GetMethod("get_UIApplication", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);
                return uiApp;
            }
            catch (Autodesk.Revit.Exceptions.InternalException e) { throw e; }
        }
        #endregion

        /// <summary>
        /// 文档关闭时释放图像资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ControlledApplicationDocumentClosed(object sender, DocumentClosedEventArgs args)
        {
            try
            {
                // Images are freed on every document close, and any exception is swallowed so that
                // closing the document is not interrupted.
                ExchangeInterface.FreeImages();
            }
            catch (Exception ){ }

        }
    }
}

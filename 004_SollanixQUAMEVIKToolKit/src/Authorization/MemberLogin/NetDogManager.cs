/*
 * Watches a license dongle through a HmLic wrapper on a background worker, and reads or writes an
 * offline-priority flag kept in HmLic.ini. RunCheckThread starts the worker, which polls the
 * dongle about once a second while the product login state is Normal. If the dongle is reported
 * missing, the worker raises the restriction event, publishes the state change and requests its
 * own cancellation. OfflineFirst reads and writes one key in the ini file, and NewIniFile
 * recreates that file with the key enabled.
 */
using System;
using System.ComponentModel;
using System.IO;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin
{
    public class NetDogManager
    {
        private BackgroundWorker dogChecker;
        private HmLic hmLic;

        public NetDogManager()
        {
            hmLic = new HmLic();
            dogChecker = new BackgroundWorker();
            // CancelAsync throws InvalidOperationException unless this is set, so
            // CancelCheckThread depends on it.
            dogChecker.WorkerSupportsCancellation = true;
            dogChecker.DoWork += DogCheckerOnDoWork;
        }
        /// <summary>获取HmLic.cs 对象</summary>
        public HmLic HmLic
        {
            get
            {
                return hmLic;
            }
        }
        /// <summary>获取HmLic.dll路径</summary>
        public string Sollanix_HmLic_Dll
        {
            get
            {
                return HmLic.Sollanix_HmLic_Dll;
            }
        }
        /// <summary>获取HmLic.ini文件路径</summary>
        public string Sollanix_HmLic_IniFile
        {
            get
            {
                // Resolved through LoginConfig on every access rather than cached.
                return LoginConfig.Instance.GetPathByConfigFileName(LoginConstants.Sollanix_HmLic_IniFile);
            }
        }
        /// <summary>获取Hymake_HmLic_IniFileDisk识别优先级优先级状态(HmLic.ini文件位置优先级状态：优先级Config_HmLic_IniFile=1,优先级Disk_HmLic_IniFile=2)</summary>
        public bool OfflineFirst
        {
            get
            {
                // Returns false when the file is missing or when the key holds anything other than
                // the exact Enable constant, including an absent key.
                bool isOfflineFirst = false;

                if (File.Exists(this.Sollanix_HmLic_IniFile))
                {
                    string strValue = Ini.ReadValue(this.Sollanix_HmLic_IniFile, LoginConstants.Sollanix_HmLic_IniFile_OffLineSection, LoginConstants.Sollanix_HmLic_IniFile_OffLineKey);
                    if (LoginConstants.Sollanix_HmLic_IniFile_Enable.Equals(strValue))
                    {
                        isOfflineFirst = true;
                    }
                }
                return isOfflineFirst;
            }
            set
            {
                string strValue = value ? LoginConstants.Sollanix_HmLic_IniFile_Enable : LoginConstants.Sollanix_HmLic_IniFile_Disable;
                // Writes whether or not the file already exists, and does not call NewIniFile
                // first.
                Ini.Write(this.Sollanix_HmLic_IniFile, LoginConstants.Sollanix_HmLic_IniFile_OffLineSection, LoginConstants.Sollanix_HmLic_IniFile_OffLineKey, strValue, string.Empty);
            }
        }
        /// <summary> 新建 HmLic.ini 文件。 </summary>
        public void NewIniFile()
        {
            if (!Directory.Exists(LoginConfig.Instance.GetConfigFolder()))
            {
                Directory.CreateDirectory(LoginConfig.Instance.GetConfigFolder());
            }

            // FileMode.Create truncates an existing file, so any other sections or keys in
            // HmLic.ini are discarded. The stream is closed at once so that Ini.Write can open the
            // file.
            FileStream fs = new FileStream(Sollanix_HmLic_IniFile, FileMode.Create, FileAccess.ReadWrite);
            fs.Close();
            Ini.Write(Sollanix_HmLic_IniFile, LoginConstants.Sollanix_HmLic_IniFile_OffLineSection, LoginConstants.Sollanix_HmLic_IniFile_OffLineKey, LoginConstants.Sollanix_HmLic_IniFile_Enable, string.Empty);
        }
        /// <summary>授权检查线程</summary>
        public void RunCheckThread()
        {
            // RunWorkerAsync throws if the worker is already running, so a repeated call while it
            // is busy is ignored.
            if (dogChecker.IsBusy)
            {
                return; //如果有线程正在运行则返回
            }

            dogChecker.RunWorkerAsync();            
        }
        public void CancelCheckThread()
        {
            if (dogChecker.WorkerSupportsCancellation)
            {
                dogChecker.CancelAsync();
            }
        }
        /// <summary>软件使用时检查线程</summary>
        private void DogCheckerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {            
            // When the library is unavailable, the worker ends at once and no polling happens.
            if (hmLic == null || !hmLic.IsLibEnable())
            {
                return;
            }

            BackgroundWorker worker = sender as BackgroundWorker;

            // The loop ends only on cancellation. Because of the one-second sleep, a cancel
            // request is noticed after up to about a second.
            while (worker.CancellationPending == false)
            {
                // Acts only when the login state is Normal, so the restriction is raised once per
                // run. After that, the state changes and CancelCheckThread stops the loop on its
                // next check.
                if (!hmLic.IsDogReady() && LoginController.Instance.CurProductInfo.LoginState == ProductLoginState.Normal)
                {
                    LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.DogNotExists);//如果授权，狗，锁不合法，启动限制
                    LoginController.Instance.PublishLoginStateChangedMessage();
                    CancelCheckThread();
                }
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>获取HmLic.dll 所在的路径</summary>
        private string GetHmLicDllPath_Common(string productName)
        {
            // With an empty or null productName the result is the Sollanix folder under Common
            // Files (x86); otherwise productName is appended as a subfolder.
            string strReturn = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "Sollanix");

            if (!String.IsNullOrEmpty(productName))
            {
                strReturn = Path.Combine(strReturn, productName);
            }
            return strReturn;
        }
    }
}

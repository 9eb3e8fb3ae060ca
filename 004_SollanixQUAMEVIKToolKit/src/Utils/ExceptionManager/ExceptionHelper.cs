/*
 * Logs exceptions through NLog and lets the user mail a report. InitData loads an XML NLog config
 * from AppFolder\Data\Nlog and points file targets whose name contains ExceptionInfo.VersionName
 * at AppFolder\Data\Log\<VersionName>.log. FirstChanceHandlerException, whose signature fits
 * AppDomain.FirstChanceException, writes each exception's details to the logger named after
 * VersionName. ShowMessageAskSendMail asks through WxSendMailWnd and attaches that same log file
 * to the mail. AppFolder and ExceptionInfo.VersionName must be set before InitData, because the
 * log paths and target matching are read from them at that point.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.ExceptionManager
{
    public class ExceptionHelper
    {
        /// <summary>
        /// File name looked up in the Data\Nlog subfolder by LoadConfig.
        /// </summary>
        public static readonly string NlogConfigFile = "NLog.config";
        /// <summary>
        /// Re-entrancy guard: logging from inside the handler can raise further first-chance
        /// exceptions, and each of those would call the handler again.
        /// </summary>
        private volatile bool _insideFirstChanceExceptionHandler;
        private string _appFolder;
        private ExceptionInfo _exceptionInfo;

        public ExceptionHelper()
        {
            ExceptionInfo = new ExceptionInfo();
        }

        public string AppFolder
        {
            get { return _appFolder; }
            set { _appFolder = value; }
        }

        public string CurrentAssemblyFileName => Path.GetFileName(CurrentAssemblyFilePath);

        /// <summary>
        /// GetExecutingAssembly here means the assembly that contains ExceptionHelper, not the
        /// application's entry assembly.
        /// </summary>
        public string CurrentAssemblyFilePath
        {
            get
            {
                string result = null;
                var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                if (currentAssembly != null)
                {
                    result = currentAssembly.Location;
                }
                return result;
            }
        }

        public string CurrentAssemblyFolderPath => Path.GetDirectoryName(CurrentAssemblyFilePath);

        /// <summary>
        /// AppFolder plus "Data", so "C:\App" gives "C:\App\Data". A null or empty AppFolder is
        /// returned unchanged.
        /// </summary>
        public string DataFolder
        {
            get
            {
                string result = AppFolder;
                if (!string.IsNullOrEmpty(result))
                {
                    result = Path.Combine(result, "Data");
                }
                return result;
            }
        }

        public ExceptionInfo ExceptionInfo
        {
            get { return _exceptionInfo; }
            set { _exceptionInfo = value; }
        }

        public void FirstChanceHandlerException(object sender, FirstChanceExceptionEventArgs args)
        {
            if (_insideFirstChanceExceptionHandler)
            {
                return;
            }
            _insideFirstChanceExceptionHandler = true;
            try
            {
                Logger logger;
                // Falls back to a fixed logger name while VersionName is still empty.
                if (string.IsNullOrEmpty(ExceptionInfo.VersionName))
                {
                    logger = LogManager.GetLogger("PileLayout_NLog");
                }
                else
                {
                    logger = LogManager.GetLogger(ExceptionInfo.VersionName);
                }

                var exception = args.Exception;
                var exceptionType = exception.GetType().FullName;
                // SEH exceptions, and any type whose full name contains SmartConnectorException,
                // are skipped without logging. The finally block still clears the guard.
                if (exception is System.Runtime.InteropServices.SEHException ||
                    exceptionType.Contains("SmartConnectorException"))
                {
                    return;
                }
                var formatter = new System.Runtime.Serialization.FormatterConverter();
                var serializationInfo = new System.Runtime.Serialization.SerializationInfo(exception.GetType(), formatter);
                exception.GetObjectData(serializationInfo, new System.Runtime.Serialization.StreamingContext());

                var st = new StackTrace(exception, true);
                var frame = st.GetFrame(0);
                var line = frame.GetFileLineNumber();

                // Entries go between start and end markers in a fixed order: custom field info,
                // type, message, base exception, then source, target site, inner stack trace, help
                // link and host info when present.
                logger.Info("Expection Info Start:");
                if (exception is CustomBaseException)
                {
                    string exceptionFieldsInfo = (exception as CustomBaseException).GetExceptionFiledsInfo();
                    if (!string.IsNullOrEmpty(exceptionFieldsInfo))
                    {
                        logger.Info(exceptionFieldsInfo);
                    }
                }
                logger.Info("exception type :" + exception.GetType().FullName);
                // The message is the only entry at Error level; every other line is Info.
                logger.Error(exception.Message);
                logger.Info("exception BaseException :" + exception.GetBaseException());
                if (!string.IsNullOrEmpty(exception.Source))
                {
                    logger.Info("exception Source :" + exception.Source);
                }
                if (exception.TargetSite != null)
                {
                    logger.Info("exception TargetSite : mothod" + exception.TargetSite.DeclaringType + "." + exception.TargetSite.Name + "() Object:");
                }
                if (exception.InnerException != null && !string.IsNullOrEmpty(exception.InnerException.StackTrace))
                {
                    logger.Info("exception innerException :" + exception.InnerException.StackTrace);
                }
                if (!string.IsNullOrEmpty(exception.HelpLink))
                {
                    logger.Info("exception HelpLink :" + exception.HelpLink);
                }
                // The host line is written only when RevitName has been set.
                if (!string.IsNullOrEmpty(ExceptionInfo.RevitName))
                {
                    logger.Info("exception OS Env :" + ExceptionInfo.RevitName + " version:" + ExceptionInfo.VersionName);
                }
                logger.Info("Expection Info End");
            }
            finally
            {
                // Cleared in finally so that an early return or an exception while logging does
                // not leave the handler permanently disabled.
                _insideFirstChanceExceptionHandler = false;
            }
        }

        /// <summary>
        /// Combines DataFolder with name, so "Log" yields AppFolder\Data\Log. Null or empty passes
        /// through when AppFolder is unset.
        /// </summary>
        public string GetSubDataFolderByName(string name)
        {
            string result = DataFolder;
            if (!string.IsNullOrEmpty(result))
            {
                result = Path.Combine(result, name);
            }
            return result;
        }

        /// <summary>
        /// Only loads the logging configuration, so call it after AppFolder and
        /// ExceptionInfo.VersionName are set.
        /// </summary>
        public void InitData()
        {
            LoadConfig();
        }

        public void ShowMessageAskSendMail(Exception e)
        {
            var errorMessageType = e.GetType().Name;

            // No prompt is shown for SEH exceptions, the host API's InvalidOperationException, or
            // exceptions whose short type name is exactly TaskCanceledException.
            if (e is System.Runtime.InteropServices.SEHException ||
                e is Autodesk.Revit.Exceptions.InvalidOperationException ||
                errorMessageType.Equals("TaskCanceledException"))
            {
                return;
            }

            var wnd = new WxSendMailWnd();
            // ShowDialog is true only when the send button sets DialogResult to true. Closing by
            // the other button or the window frame gives false, and nothing is sent.
            if (wnd.ShowDialog().Value)
            {
                try
                {
                    MailMessage mail = new MailMessage();
                    SmtpClient smtpServer = new SmtpClient("smtp.mailhost.example");

                    mail.From = new MailAddress("support@mailhost.example");
                    mail.To.Add("support@mailhost.example");
                    // UserInfo goes into the subject only when it is non-empty. With VersionName
                    // "A", UserInfo "u", RevitName "R" and VersionNumber "1" the subject is
                    // "A_u_is down at R 1_FRDS"; with UserInfo empty it is "A is down at R
                    // 1_FRDS".
                    if (string.IsNullOrEmpty(ExceptionInfo.UserInfo))
                    {
                        mail.Subject = ExceptionInfo.VersionName + " " + "is down at" + " " + ExceptionInfo.RevitName +
                                       " " + ExceptionInfo.VersionNumber + "_FRDS";
                    }
                    else
                    {
                        mail.Subject = ExceptionInfo.VersionName + "_" + ExceptionInfo.UserInfo + "_" + "is down at" +
                                       " " + ExceptionInfo.RevitName + " " + ExceptionInfo.VersionNumber + "_FRDS";
                    }
                    // The body is the plain text of the dialog's rich text box, as the user left
                    // it.
                    var user = new TextRange(wnd.richTextBox.Document.ContentStart,
                                       wnd.richTextBox.Document.ContentEnd);

                    mail.Body = "Exception Message :" + user.Text;

                    // Attaches the file that LoadConfig pointed the matching file targets at, so
                    // the same VersionName must be in place.
                    var log = GetSubDataFolderByName("Log");
                    var attachFilePath = Path.Combine(log, ExceptionInfo.VersionName + ".log");
                    System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(attachFilePath);
                    mail.Attachments.Add(attachment);

                    smtpServer.Port = 25;
                    smtpServer.Credentials = new System.Net.NetworkCredential("reporter@mailhost.example", "<SMTP_PASSWORD>");
                    smtpServer.EnableSsl = true;
                    smtpServer.Send(mail);
                }
                catch (Exception ex)
                {
                    // Any failure while building or sending the mail, such as a missing log file,
                    // is only written to the console; the user sees nothing.
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Its signature fits Dispatcher.UnhandledException. It logs just the message at Trace
        /// level with the class logger and leaves args.Handled unchanged, so normal
        /// unhandled-exception processing continues.
        /// </summary>
        public void UnhandlerException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            Logger logger = LogManager.GetCurrentClassLogger();
            var exception = args.Exception;
            logger.Trace(exception.Message);
        }

        /// <summary>
        /// Builds a configuration in code with a colored console target and a file under
        /// ApplicationData, both taking Debug and above from every logger. It installs this as the
        /// global NLog configuration.
        /// </summary>
        private LoggingConfiguration CreateConfig()
        {
            var config = new LoggingConfiguration();
            var consoleTarget = new ColoredConsoleTarget();
            config.AddTarget("console", consoleTarget);

            var fileTarget = new FileTarget();
            config.AddTarget("file", fileTarget);

            consoleTarget.Layout = "[PileLayout]${date:format=HH\\:mm\\:ss} ${logger} ${message}";
            fileTarget.FileName = "${specialfolder:folder=ApplicationData}/test.txt";
            fileTarget.Layout = "${date} ${uppercase:${level}} ${message}";

            var rule1 = new LoggingRule("*", LogLevel.Debug, consoleTarget);
            config.LoggingRules.Add(rule1);

            var rule2 = new LoggingRule("*", LogLevel.Debug, fileTarget);
            config.LoggingRules.Add(rule2);

            // Activate the configuration
            LogManager.Configuration = config;
            return config;
        }

        /// <summary>
        /// Reads NLog.config from Data\Nlog, creates Data\Log if missing and redirects the matching
        /// file targets. It then installs the result globally, replacing any earlier configuration.
        /// </summary>
        private XmlLoggingConfiguration LoadConfig()
        {
            XmlLoggingConfiguration config =
                new XmlLoggingConfiguration(Path.Combine(GetSubDataFolderByName("Nlog"), NlogConfigFile));
            var log = GetSubDataFolderByName("Log");
            if (!Directory.Exists(log))
            {
                Directory.CreateDirectory(log);
            }
            var logFileName = Path.Combine(log, ExceptionInfo.VersionName + ".log");
            foreach (Target target in config.AllTargets)
            {
                if (target is FileTarget)
                {
                    FileTarget fileTarget = target as FileTarget;
                    // With an empty VersionName, Contains is true for every name, so all file
                    // targets are redirected to a file named ".log".
                    if (fileTarget.Name.Contains(ExceptionInfo.VersionName))
                    {
                        fileTarget.FileName = logFileName;
                        // Archives go to the same Log folder, named from the logger, level and
                        // date layout renderers.
                        fileTarget.ArchiveFileName = Path.Combine(log, "${logger}_${level}_${date:format=yyyyMMdd}.log");
                    }
                }
            }
            LogManager.Configuration = config;
            return config;
        }
    }
}

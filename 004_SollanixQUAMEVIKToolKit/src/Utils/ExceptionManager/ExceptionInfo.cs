/*
 * Holds the context strings ExceptionHelper reads. VersionName names the logger and the log file,
 * and it combines with UserInfo, RevitName and VersionNumber into the mail subject. All four start
 * empty rather than null, so ExceptionHelper's emptiness checks take their fallback branch until
 * the values are set.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.ExceptionManager
{
    public class ExceptionInfo
    {
        private string _revitName;
        private string _userInfo;
        private string _versionName;
        private string _versionNumber;

        public ExceptionInfo()
        {
            _revitName = string.Empty;
            _userInfo = string.Empty;
            _versionName = string.Empty;
            _versionNumber = string.Empty;
        }

        public string RevitName
        {
            get { return _revitName; }
            set { _revitName = value; }
        }

        public string UserInfo
        {
            get { return _userInfo; }
            set { _userInfo = value; }
        }

        public string VersionName
        {
            get { return _versionName; }
            set { _versionName = value; }
        }

        public string VersionNumber
        {
            get { return _versionNumber; }
            set { _versionNumber = value; }
        }
    }
}

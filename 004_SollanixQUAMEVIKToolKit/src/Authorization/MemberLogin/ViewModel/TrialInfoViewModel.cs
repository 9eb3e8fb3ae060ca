/*
 * Backs the trial application form and talks to the remote trial service over WCF. The constructor
 * opens a channel, asks whether this product and version can be trialled, and loads any existing
 * trial record for the user. It also loads the province and city tables from LoginConfig. Picking
 * a province refills the shared city list in place. Submit builds the edition text, checks the
 * fields, sends the request only when a trial is allowed, and then closes the window passed to it.
 */
using DevExpress.Mvvm;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
using Sollanix.QUAMEVIK.ToolKit.BimProductTrialService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.ViewModel
{
    public class TrialInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once by the constructor and read in Submit; a request is sent only when this is
        /// true.
        /// </summary>
        private bool canTrial;
        /// <summary>
        /// Every city from config; each PID is matched against the values in provinceDic.
        /// </summary>
        private List<CityInfo> cityData;
        /// <summary>
        /// A single instance, cleared and refilled in place, so bound views pick up the changes
        /// through collection notifications.
        /// </summary>
        private ObservableCollection<string> cityList;

        private IBimProductTrialService trialService;
        /// <summary>
        /// Maps a province name to its id, and that id is compared with CityInfo.PID.
        /// </summary>
        private Dictionary<string, string> provinceDic;
        private string specLabel;
        /// <summary>
        /// The record that the bound properties edit directly and that ApplyTrial sends.
        /// </summary>
        private TrialUserInfo user;
        private string version;
        private string productCode;


        /// <summary>
        /// 申请试用
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="productCode">产品编码</param>
        /// <param name="version">产品版本</param>
        public TrialInfoViewModel(string userName, string productCode, string version)
        {
            this.productCode = productCode;
            this.version = version;
            try
            {
                // All service calls below go through this channel.
                trialService = GetServiceReference();
                canTrial = trialService.CanApplyTrial(productCode, version);
                user = trialService.GetTrialUserInfoByUserName(userName);
                // When the service has no record for this name, a fresh one carries only the user
                // name, so Name, Company, Province and City start out null.
                if (user == null)
                {
                    user = new TrialUserInfo();
                    user.UserName = userName;
                }

                provinceDic = LoginConfig.Instance.ProvinceInfo;
                cityData = LoginConfig.Instance.CityInfo;
                cityList = new ObservableCollection<string>();
                // The training edition starts out checked, so Submit's edition text is non-empty
                // unless the user unticks it.
                this.TJValue = true;
            }
            catch (Exception e)
            {

                // Any exception from the service calls or from reading config ends up here as a
                // message box.
                MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.TrialInfoError);
            }
        }

        public bool AZValue { get; set; }

        public bool CanTrail
        {
            get { return canTrial; }
        }

        public string City
        {
            get
            {
                // When no city is stored yet, the first entry of the current city list is written
                // into the record and returned.
                if (user.City == null)
                {
                    user.City = cityList.First();
                }

                return user.City;
            }
            set { user.City = value; }
        }

        public ObservableCollection<string> CityList
        {
            get
            {
                // Filled on first read with the cities of the first province key. For example, a
                // first province whose id is "1" yields every city whose PID is "1".
                if (cityList.Count == 0)
                {
                    this.GetCityByProvinceName(provinceDic.First().Key);
                }

                return cityList;
            }
        }

        public string Company
        {
            get { return user.Company; }
            set { user.Company = value; }
        }

        public bool GJValue { get; set; }

        public string Name
        {
            get { return user.Name; }
            set { user.Name = value; }
        }

        public string Phone
        {
            get { return user.TelNum; }
        }

        public string Province
        {
            get
            {
                if (user.Province == null)
                {
                    // When no province is stored yet, the first dictionary key becomes the
                    // record's province.
                    user.Province = provinceDic.First().Key;
                }

                return user.Province;
            }
            set
            {
                user.Province = value;
                // Refills the city list for the new province; user.City keeps its earlier value
                // until City is set again.
                GetCityByProvinceName(value);
            }
        }

        /// <summary>
        /// Province names for the picker, in the dictionary's enumeration order.
        /// </summary>
        public Dictionary<string, string>.KeyCollection ProvinceDictionary
        {
            get { return provinceDic.Keys; }
        }

        public bool TJValue { get; set; }

        public string UserName
        {
            get { return user.UserName; }
        }

        public void GetCityByProvinceName(string provinceName)
        {
            // Clears first, so a null or empty name leaves the list empty.
            if (cityList.Count > 0)
            {
                cityList.Clear();
            }

            if (!string.IsNullOrEmpty(provinceName))
            {
                // The name must be a key of provinceDic, because the indexer throws
                // KeyNotFoundException for any other name.
                var pID = provinceDic[provinceName];
                foreach (var city in cityData)
                {
                    // Ordinal string equality, so ids must match exactly.
                    if (city.PID.Equals(pID))
                    {
                        cityList.Add(city.CityName);
                    }
                }
            }
        }
        /// <summary>
        /// 试用申请结果
        /// </summary>
        /// <param name="parameter"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void Submit(object parameter)
        {
            // The bound command passes the form window; any other parameter leaves form null, and
            // the window steps are then skipped.
            var form = parameter as Window;
            specLabel = string.Empty;
            // Each checked edition appends its label in a fixed order. All three give
            // "安装版,工具箱,培训版"; only the first gives "安装版," with a trailing comma; none gives an
            // empty string.
            if (this.AZValue)
            {
                specLabel = specLabel + $"安装版,";
            }

            if (this.GJValue)
            {
                specLabel = specLabel + $"工具箱,";
            }

            if (this.TJValue)
            {
                specLabel = specLabel + $"培训版";
            }

            user.Spec = specLabel;
            // Checks run in order: name present, name at most 30 characters, company present,
            // company at most 50, at least one edition chosen. The first failure shows its message
            // and returns, leaving the window open.
            if (string.IsNullOrEmpty(user.Name))
            {
                MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.UserNameNull);
                return;
            }

            if (user.Name.Length > 30)
            {
                MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.UserNameTooLong);
                return;
            }

            if (string.IsNullOrEmpty(user.Company))
            {
                MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.CompanyNameNull);
                return;
            }

            if (user.Company.Length > 50)
            {
                MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.CompanyNameTooLong);
                return;
            }

            if (string.IsNullOrEmpty(user.Spec))
            {
                MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.PleaseSelectSpec);
                return;
            }

            // When a trial is not allowed, no request is sent and no message is shown, but the
            // window is still closed below.
            if (canTrial)
            {
                var result = trialService.ApplyTrial(user, productCode, version);
                // -2, -1 and -3 map to their own messages; every other return value counts as a
                // successful submission.
                if (result == -2)
                {
                    MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.UserNameRegistered);
                }
                else if (result == -1)
                {
                    MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.TrialApplyError);
                }
                else if (result == -3)
                {
                    MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.ProductNotFind);
                }
                else
                {
                    MessageBox.Show(LoginConfig.Instance.LoginErrorMessage.TrialApplySubmit);
                    if (form != null)
                    {
                        // A true DialogResult is what the caller of ShowDialog receives for an
                        // accepted application.
                        form.DialogResult = true;
                    }
                }
            }

            // Reached after any service outcome, or without a request when a trial is not allowed;
            // a failed check has already returned.
            if (form != null)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Builds the client channel: message-level security with user-name client credentials. The
        /// service certificate is both named as the endpoint identity and pinned in the validator.
        /// The size limits allow a received message of up to int.MaxValue bytes (2147483647),
        /// within the reader quotas given.
        /// </summary>
        private IBimProductTrialService GetServiceReference()
        {

            //需要证书
            var wsHttpBinding = new WSHttpBinding()
            {
                MaxReceivedMessageSize = 2147483647,
                Security =
                {
                    Mode = SecurityMode.Message,
                    Message = new NonDualMessageSecurityOverHttp()
                    {
                        ClientCredentialType = MessageCredentialType.UserName,
                    }
                },
                ReaderQuotas =
               {
                   MaxArrayLength = 1572864,
                   MaxBytesPerRead = 4096,
                   MaxDepth = 32,
                   MaxNameTableCharCount = 16384,
                   MaxStringContentLength = 8192
               }
            };

            // The embedded certificate text is Base64-decoded and imported, and only the first
            // certificate in the resulting collection is used from here on.
            var base64Cert = "SERVICE_CERTIFICATE_BASE64";
            var cArray = Convert.FromBase64String(base64Cert);
            var certificates = new X509Certificate2Collection();
            certificates.Import(cArray);

            var certificate = certificates[0];

            var endPointAddress = new EndpointAddress(
                new Uri("https://trialservice.example:4430/BimProductTrialService.svc"),
                EndpointIdentity.CreateX509CertificateIdentity(certificate));

            var factory = new ChannelFactory<IBimProductTrialService>(wsHttpBinding, endPointAddress);

            if (factory.Credentials != null)
            {

                //只信任内置的服务证书
                factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.Custom;
                // With Custom mode, only this validator decides whether the service certificate is
                // accepted, so the service must present this exact certificate.
                factory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new PinnedCertificateValidator(certificate);

                // These credentials are attached to every message sent through the channel, as
                // user-name message security requires.
                factory.Credentials.UserName.UserName = "SERVICE_USER_NAME";
                factory.Credentials.UserName.Password = "SERVICE_PASSWORD";
            }
            // CreateChannel returns a proxy, and the constructor's CanApplyTrial call is the first
            // request sent through it.
            var channel = factory.CreateChannel();
            return channel;
        }

        /// <summary>
        /// Accepts a service certificate only when its thumbprint equals the one captured from the
        /// embedded certificate. The comparison ignores case, so upper- and lower-case hex
        /// thumbprints match. A null certificate or a mismatch throws, which fails the service call
        /// that presented it.
        /// </summary>
        private class PinnedCertificateValidator : X509CertificateValidator
        {
            private readonly string thumbprint;

            public PinnedCertificateValidator(X509Certificate2 certificate)
            {
                thumbprint = certificate.Thumbprint;
            }

            public override void Validate(X509Certificate2 certificate)
            {
                if (certificate == null || !string.Equals(certificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    throw new SecurityTokenValidationException("服务证书不受信任");
                }
            }
        }
    }
}

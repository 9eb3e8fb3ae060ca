/*
 * Fixed texts for trial-application outcomes. They are get-only instance properties, so callers
 * need an instance to read them.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    /// <summary>
    /// 试用申请的提示信息
    /// </summary>
    public class LoginErrorMessage
    {
        public string TrialInfoError { get; } = "无法连接试用服务，请稍后再试。";
        public string UserNameNull { get; } = "姓名不能为空。";
        /// <summary>
        /// The 30-character limit appears only in this text, and nothing here enforces it.
        /// </summary>
        public string UserNameTooLong { get; } = "姓名不能超过30个字符。";
        public string CompanyNameNull { get; } = "公司名称不能为空。";
        /// <summary>
        /// The same holds for this 50-character limit: only the message states it.
        /// </summary>
        public string CompanyNameTooLong { get; } = "公司名称不能超过50个字符。";
        public string PleaseSelectSpec { get; } = "请选择试用版本。";
        public string UserNameRegistered { get; } = "该用户已申请过试用。";
        public string TrialApplyError { get; } = "试用申请失败。";
        public string ProductNotFind { get; } = "未找到该产品。";
        public string TrialApplySubmit { get; } = "试用申请已提交。";
    }
}

/*
 * Data objects exchanged with the trade server. TradeLibrary writes each public property of a
 * request object as an XML child node, and fills a response object's properties from the answer's
 * child nodes of the same name.
 */
using System;

namespace TradeInterface.Zenvovel.DataVO
{
    /// <summary>
    /// 身份
    /// </summary>
    public enum Identity { A }

    /// <summary>
    /// 应答，RetCode为0表示成功
    /// </summary>
    public class ResponseVO
    {
        public long RetCode { get; set; }
        public string RetMessage { get; set; }
    }

    public class LogonRequestVO
    {
        public string UserID { get; set; }
        public string Password { get; set; }
        public string RegisterWord { get; set; }
        public string VersionInfo { get; set; }
    }

    public class LogonResponseVO : ResponseVO
    {
        public string LastTime { get; set; }
        public string LastIP { get; set; }
        public string ChgPWD { get; set; }
        /// <summary>
        /// Send parses enum properties with Enum.Parse, so the node text must be a member name such
        /// as "A" or a number; any other text throws, and a missing node leaves the default, A.
        /// </summary>
        public Identity Identity { get; set; }
    }

    /// <summary>
    /// Carries no logon password; only the agency number, the phone password and the trader ID are
    /// sent.
    /// </summary>
    public class AgencyLogonRequestVO
    {
        public string AgencyNo { get; set; }
        public string AgencyPhonePassword { get; set; }
        public string UserID { get; set; }
    }

    /// <summary>
    /// 修改密码请求，PasswordType："1"交易密码，"0"登录密码
    /// </summary>
    public class ChgPwdRequestVO
    {
        public string UserID { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string PasswordType { get; set; }
    }
}

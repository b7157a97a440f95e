/*
 * Static state shared by the plugin and the trading form: credentials, configuration, resources,
 * and the screen size that TMainForm uses for its window size. Each value stays until it is
 * overwritten, and access to it is not synchronised.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;

namespace TradeClientApp.Library
{
    /// <summary>
    /// 交易界面的全局信息，由插件在初始化、打开界面和修改密码时设置
    /// </summary>
    public class Global
    {
        public static bool IsWriteLog;
        public static string UserID;
        /// <summary>
        /// The tests expect chgPWD to update this only when the logon password (OperatorPWD)
        /// changes.
        /// </summary>
        public static string Password;
        public static string RegisterWord;
        public static string AgencyNo;
        public static string AgencyPhonePassword;
        public static Hashtable HTConfig;
        public static ResourceManager M_ResourceManager;
        public static ResourceManager m_PMESResourceManager;
        public static Icon SystamIcon;
        /// <summary>
        /// TMainForm reads these two values in its constructor, so they must be set before the form
        /// is created.
        /// </summary>
        public static int screenWidth;
        public static int screenHight;
    }
}

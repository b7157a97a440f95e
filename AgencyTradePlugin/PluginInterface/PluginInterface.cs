/*
 * Defines the contract between the client host program and a plugin. The host gives the plugin its
 * configuration, logon data and resources through IPluginHost, and the plugin returns URLs, logon
 * results and a form through IPlugin. The delegates are callbacks that the host registers with the
 * Set methods, so the plugin can report logout, lock, reload, messages and progress. Configuration
 * and PluginConfigInfo carry XML settings. SysLogonInfo is the shared record in which the host
 * puts credentials and, as the tests expect, the plugin puts the previous logon details.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using TradeInterface.Zenvovel.DataVO;

namespace PluginInterface
{
    #region 委托
    public delegate void EventLogOut();
    public delegate void EventAgencyLogOut();
    public delegate void EventLockTree();
    public delegate void EventReLoad();
    /// <summary>
    /// Progress callback taking a step text and a percentage; it has the same shape as
    /// TMainForm.InitDataMainForm, which reports 50 and then 100.
    /// </summary>
    public delegate void EventInitData(string str, int val);
    public delegate void EventPlayMessage();
    #endregion

    #region 枚举
    public enum DisplayTypes { ShowMenuForeTask }
    public enum PluginInfoType { Order, Info }
    /// <summary>
    /// The tests expect OperatorPWD to change the logon password and Global.Password, and TraderPWD
    /// to change the other password and leave Global.Password alone.
    /// </summary>
    public enum ChgPWD { TraderPWD, OperatorPWD }
    #endregion

    /// <summary>
    /// 插件接口，客户端主程序只通过它调用插件
    /// </summary>
    public interface IPlugin
    {
        int PluginNO { get; }
        string Name { get; }
        string ConfigFileName { get; }
        string Description { get; }
        string Author { get; }
        string Version { get; }
        string Text { get; }
        bool IsEnable { get; }
        bool IsNeedLoad { get; }
        IPluginHost Host { get; set; }
        DisplayTypes DisplayType { get; }
        string IpAddress { get; }
        int Port { get; }
        int SafePort { get; }
        string SafeCommunicationUrl { get; }
        string CommunicationUrl { get; }
        void SetUnLock(bool _UnLock);
        void SetLogoutEvent(EventLogOut _LogoutEvent);
        void CloseForm();
        void SetPlayMessage(EventPlayMessage _PlayMessage);
        void SetAgencyLogoutEvent(EventAgencyLogOut _AgencyLogoutEvent);
        void SetLockTree(EventLockTree _LogoutEvent);
        void SetReLoad(EventReLoad _ReLoad);
        void Initialize();
        /// <summary>
        /// Returns whether logon succeeded and puts the text for the user in info; on a wrong
        /// password the tests expect the server's reason after a prefix, such as 登录失败！密码错误.
        /// </summary>
        Boolean Logon(ref String info);
        Boolean AgencyLogon(ref String info);
        Boolean chgPWD(ChgPWD chgpwd, String newPWD, String oldPWD, ref String info);
        /// <summary>
        /// HostExample treats a null result as failure and prints info in its place.
        /// </summary>
        Form GetForm(Boolean isLoad, ref String info);
        void SetMessageEvent(EventHandler _messageEvent);
        void AcceptInfo(PluginCommunicateInfo pluginCommunicateInfo, IPlugin Plugin);
        void SetProgressEvent(EventInitData _initDataMainForm);
        void Dispose();
    }

    /// <summary>
    /// 插件拥有者（客户端主程序）
    /// </summary>
    public interface IPluginHost
    {
        /// <summary>
        /// 插件配置信息：插件名称 -> PluginConfigInfo
        /// </summary>
        Hashtable HtConfigInfo { get; }
        Configuration ConfigurationInfo { get; }
        /// <summary>
        /// The tests expect Initialize to copy the plugin's CommunicationUrl and
        /// SafeCommunicationUrl into these two properties.
        /// </summary>
        string TradeUrl { get; set; }
        string TradeSafeUrl { get; set; }
        SysLogonInfo SysLogonInfo { get; }
        Identity IdentityType { get; set; }
        ResourceManager SysResourceManager { get; }
        ResourceManager PMESResourceManager { get; }
        Icon SystemIcon { get; }
        void Feedback(PluginCommunicateInfo pluginCommunicateInfo, IPlugin Plugin);
    }

    /// <summary>
    /// 主程序的系统配置：每个节点是一个配置段，其子节点是键值
    /// </summary>
    public class Configuration
    {
        private Hashtable htSections = new Hashtable();

        /// <summary>
        /// Reads two levels under the root. Each child element becomes a section keyed by its name,
        /// and each of that section's children becomes trimmed text keyed by its element name.
        /// Deeper nesting collapses into the item's InnerText, and of two items with the same name
        /// the last one wins. A missing or malformed file throws from Load.
        /// </summary>
        public Configuration(string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            foreach (XmlNode xnSection in xmlDoc.DocumentElement.SelectNodes("*"))
            {
                Hashtable htSection = new Hashtable();
                foreach (XmlNode xnItem in xnSection.SelectNodes("*"))
                    htSection[xnItem.Name] = xnItem.InnerText.Trim();
                htSections[xnSection.Name] = htSection;
            }
        }

        /// <summary>
        /// 取配置段，没有该段时返回null
        /// </summary>
        public Hashtable getSection(string name)
        {
            // Hashtable keys here are compared case-sensitively, so "Server" and "server" are
            // different sections.
            return htSections[name] as Hashtable;
        }
    }

    /// <summary>
    /// 插件配置信息，XmlDoc是主程序载入的插件配置文件
    /// </summary>
    public class PluginConfigInfo
    {
        public XmlDocument XmlDoc { get; set; }
    }

    /// <summary>
    /// 插件与主程序之间传递的信息
    /// </summary>
    public class PluginCommunicateInfo
    {
        public string InfoName { get; set; }
        public PluginInfoType InfoType { get; set; }
        public string InfoContent { get; set; }
    }

    /// <summary>
    /// 系统登录信息
    /// </summary>
    public class SysLogonInfo
    {
        public string TraderID { get; set; }
        public string Password { get; set; }
        public string RegisterWord { get; set; }
        public string VersionInfo { get; set; }
        public string AgencyNo { get; set; }
        public string AgencyPhonePassword { get; set; }
        public string LastTime { get; set; }
        public string LastIP { get; set; }
        public string ChgPWD { get; set; }
    }
}

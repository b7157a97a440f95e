// 示例主机：代替加载插件的客户端主程序（不属于本项目），只做插件需要主程序做的事。
// 启动：mono HostExample.exe 交易员代码 登录密码 [代理编号 代理电话密码]
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using NetSetWork;
using PluginInterface;
using TradeInterface.Zenvovel.DataVO;

namespace HostExample
{
    /// <summary>
    /// Minimal IPluginHost. It keeps configuration, URLs and logon data in settable properties so
    /// the plugin can read and fill them, and prints everything the plugin reports.
    /// </summary>
    public class HostExample : IPluginHost
    {
        public Hashtable HtConfigInfo { get; } = new Hashtable();
        public Configuration ConfigurationInfo { get; set; }
        public string TradeUrl { get; set; }
        public string TradeSafeUrl { get; set; }
        public SysLogonInfo SysLogonInfo { get; } = new SysLogonInfo();
        public Identity IdentityType { get; set; }
        public ResourceManager SysResourceManager { get; set; }
        public ResourceManager PMESResourceManager { get; set; }
        public Icon SystemIcon { get; set; }

        public void Feedback(PluginCommunicateInfo pluginCommunicateInfo, IPlugin Plugin)
        {
            Console.WriteLine("反馈：{0} {1} {2}", pluginCommunicateInfo.InfoName, pluginCommunicateInfo.InfoType, pluginCommunicateInfo.InfoContent);
        }

        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Makes the relative names "Host.xml" and the plugin's ConfigFileName resolve next to
            // the executable, wherever the program was started from.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            HostExample host = new HostExample();
            host.ConfigurationInfo = new Configuration("Host.xml");
            // Gives ReadXMLOperation the host configuration before GetInstance lists the servers,
            // which is the same order the GetInstance test uses.
            ReadXMLOperation.GainConfiguration = host.ConfigurationInfo;
            foreach (IPAderrssInfo server in ReadXMLOperation.GetInstance().ipAdreessInfoList)
                Console.WriteLine("服务器：{0} {1}:{2}", server.ipName, server.ipAdreess, server.port);

            IPlugin plugin = new AgencyTradePlugin.AgencyTradePlugin();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(plugin.ConfigFileName);
            // Stored under the plugin's own Name so the plugin can find its entry; the tests look
            // it up as "AgencyTrade".
            host.HtConfigInfo[plugin.Name] = new PluginConfigInfo { XmlDoc = xmlDoc };
            // Host is assigned before Initialize because, as the tests expect, Initialize writes
            // the trade URLs back into host.TradeUrl and host.TradeSafeUrl.
            plugin.Host = host;
            plugin.Initialize();
            Console.WriteLine("交易地址：{0}", host.TradeUrl);

            string info = string.Empty;
            // At least two arguments are required; with fewer, indexing args throws
            // IndexOutOfRangeException.
            host.SysLogonInfo.TraderID = args[0];
            host.SysLogonInfo.Password = args[1];
            bool logon;
            // Four or more arguments choose agency logon; with exactly three, the third argument
            // is ignored and a normal logon is made.
            if (args.Length > 3)
            {
                host.SysLogonInfo.AgencyNo = args[2];
                host.SysLogonInfo.AgencyPhonePassword = args[3];
                logon = plugin.AgencyLogon(ref info);
            }
            else
                logon = plugin.Logon(ref info);
            Console.WriteLine("登录：{0} {1} 上次登录：{2} {3}", logon, info, host.SysLogonInfo.LastTime, host.SysLogonInfo.LastIP);

            // Called whatever the logon result was; the run ends here only if the form comes back
            // null.
            Form form = plugin.GetForm(true, ref info);
            if (form == null)
            {
                Console.WriteLine(info);
                plugin.Dispose();
                return;
            }
            Form hostForm = new Form();
            hostForm.Text = plugin.Text + " " + plugin.Version;
            hostForm.Size = form.Size;
            // A logout closes hostForm, which ends Application.Run below and leads to Dispose.
            plugin.SetLogoutEvent(delegate { Console.WriteLine("退出系统"); hostForm.Close(); });
            plugin.SetAgencyLogoutEvent(delegate { Console.WriteLine("代理退出"); });
            plugin.SetLockTree(delegate { Console.WriteLine("锁定菜单树"); });
            plugin.SetReLoad(delegate { Console.WriteLine("重新载入"); });
            plugin.SetMessageEvent(delegate(object message, EventArgs e) { Console.WriteLine("消息：{0}", message); });
            plugin.SetProgressEvent(delegate(string str, int val) { Console.WriteLine("进度：{0} {1}%", str, val); });
            // Filling the host window keeps the plugin form sized to it.
            form.Dock = DockStyle.Fill;
            hostForm.Controls.Add(form);
            form.Show();
            // Blocks until hostForm closes; only then is the plugin disposed.
            Application.Run(hostForm);
            plugin.Dispose();
            Console.WriteLine("已退出");
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Xml;
using PluginInterface;
using TradeInterface.Zenvovel.DataVO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// 测试用主程序：载入随插件发布的TradePlugin.xml，系统配置写入临时文件
    /// </summary>
    public class TestHost : IPluginHost
    {
        public Hashtable HtConfigInfo { get; set; } = new Hashtable();
        public Configuration ConfigurationInfo { get; set; }
        public string TradeUrl { get; set; }
        public string TradeSafeUrl { get; set; }
        public SysLogonInfo SysLogonInfo { get; } = new SysLogonInfo();
        public Identity IdentityType { get; set; }
        public ResourceManager SysResourceManager { get; set; }
        public ResourceManager PMESResourceManager { get; set; }
        public Icon SystemIcon { get; set; }
        /// <summary>
        /// Collects every feedback in arrival order so tests can assert on what the plugin sent;
        /// the sending plugin is ignored.
        /// </summary>
        public List<PluginCommunicateInfo> Feedbacks = new List<PluginCommunicateInfo>();

        public void Feedback(PluginCommunicateInfo pluginCommunicateInfo, IPlugin Plugin)
        {
            Feedbacks.Add(pluginCommunicateInfo);
        }

        public TestHost(string curEnvironmentKey = "DefaultEnvironment", string curServer = "0")
        {
            string settings = Path.GetTempFileName();
            // The environment key and server index come from the constructor arguments, so tests
            // can build a host for another environment.
            File.WriteAllText(settings, "<Configuration><Systems><CurEnvironmentKey>" + curEnvironmentKey + "</CurEnvironmentKey><Envrionment>默认环境:DefaultEnvironment</Envrionment><CurServer>" + curServer
                + "</CurServer></Systems><Trade><IsWriteLog>true</IsWriteLog></Trade></Configuration>");
            ConfigurationInfo = new Configuration(settings);
            // The temporary file is deleted straight after Configuration is built, so nothing may
            // read that path later.
            File.Delete(settings);
            XmlDocument xmlDoc = new XmlDocument();
            // Load throws if TradePlugin.xml was not copied next to the test binaries.
            xmlDoc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TradePlugin.xml"));
            // The loaded plugin document is stored under the key AgencyTrade as a
            // PluginConfigInfo.
            HtConfigInfo["AgencyTrade"] = new PluginConfigInfo { XmlDoc = xmlDoc };
        }

        /// <summary>
        /// 像主程序那样创建并初始化插件
        /// </summary>
        public AgencyTradePlugin.AgencyTradePlugin Plugin(string traderId, string password)
        {
            // The credentials and the Host reference are set before Initialize runs, so the plugin
            // already sees them then.
            SysLogonInfo.TraderID = traderId;
            SysLogonInfo.Password = password;
            AgencyTradePlugin.AgencyTradePlugin plugin = new AgencyTradePlugin.AgencyTradePlugin();
            plugin.Host = this;
            plugin.Initialize();
            return plugin;
        }
    }

    /// <summary>
    /// 每个测试在TradePlugin.xml所配的地址上启动一个账户全新的替身交易服务器
    /// </summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own server built from Accounts.xml, because xUnit creates a new class
        /// instance per test.
        /// </summary>
        protected TradeServer.TradeServer server = new TradeServer.TradeServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Accounts.xml"));
        protected TestHost host = new TestHost();

        public ServerTests()
        {
            // This plugin is only used to read the configured IpAddress and Port, so the server
            // listens exactly where later plugins will connect.
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");
            server.Start(plugin.IpAddress, plugin.Port);
        }

        public void Dispose()
        {
            server.Stop();
        }
    }
}

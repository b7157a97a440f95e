/*
 * Checks how the plugin's Initialize turns its configuration into URLs and ports. TestHost
 * supplies the host configuration and the plugin config XML, and its Plugin method gives an
 * initialized plugin for a trader ID and password. Tests that change the configuration do so
 * before calling Plugin, because Initialize reads it at that point.
 */
using System;
using System.IO;
using System.Xml;
using NetSetWork;
using PluginInterface;
using Xunit;

namespace Tests
{
    public class InitializeTests
    {
        [Fact]
        public void Initialize_ShippedConfig_SetsUrlsForHost()
        {
            TestHost host = new TestHost();
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");

            Assert.True(plugin.IsEnable);
            Assert.Equal("代理交易", plugin.Text);
            // The plain URL uses port 16908 and the secure https URL uses 16909, both on
            // 127.0.0.1.
            Assert.Equal("http://127.0.0.1:16908/TradeServer", plugin.CommunicationUrl);
            Assert.Equal("https://127.0.0.1:16909/TradeServer", plugin.SafeCommunicationUrl);
            Assert.Equal(plugin.CommunicationUrl, host.TradeUrl);
            Assert.Equal(plugin.SafeCommunicationUrl, host.TradeSafeUrl);
        }

        [Fact]
        public void Initialize_UnknownEnvironmentKey_FallsBackToDefaultEnvironment()
        {
            // An environment name that does not exist is expected to fall back to
            // DefaultEnvironment, which still gives port 16908.
            TestHost host = new TestHost("NoSuchEnvironment");
            host.Plugin("8001", "111111");

            Assert.Equal("http://127.0.0.1:16908/TradeServer", host.TradeUrl);
        }

        [Fact]
        public void Initialize_FixedCurServer_PicksServerAfterCurServerNode()
        {
            TestHost host = new TestHost();
            XmlDocument xmlDoc = ((PluginConfigInfo)host.HtConfigInfo["AgencyTrade"]).XmlDoc;
            XmlNode servers = xmlDoc.SelectSingleNode("Root/DefaultEnvironment/ConfigInfo/AllServer/Servers");
            // Appends a copy of the node at index 1 with Port 17001 and no SafePort, then sets
            // CurServer to "1". The plugin is expected to pick this second server after the
            // CurServer node, and with SafePort missing it uses 17001 as its SafePort as well.
            XmlNode second = servers.AppendChild(servers.ChildNodes[1].CloneNode(true));
            second.SelectSingleNode("Port").InnerText = "17001";
            second.RemoveChild(second.SelectSingleNode("SafePort"));
            servers.SelectSingleNode("CurServer").InnerText = "1";

            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");

            Assert.Equal(17001, plugin.Port);
            Assert.Equal(17001, plugin.SafePort);
            Assert.Equal("http://127.0.0.1:17001/TradeServer", host.TradeUrl);
        }

        [Fact]
        public void Initialize_NoPluginConfig_LeavesPluginDisabled()
        {
            TestHost host = new TestHost();
            // With no plugin configuration, Initialize is expected to return without throwing,
            // leave the plugin disabled and set no TradeUrl.
            host.HtConfigInfo = null;
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");

            Assert.False(plugin.IsEnable);
            Assert.Null(host.TradeUrl);
        }

        [Fact]
        public void GetInstance_ListsServersOfCurrentEnvironment()
        {
            // Makes relative config paths resolve from the test output directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            ReadXMLOperation.GainConfiguration = new TestHost("NoSuchEnvironment").ConfigurationInfo;

            // Assert.Single fails if the list holds zero servers or more than one.
            IPAderrssInfo server = Assert.Single(ReadXMLOperation.GetInstance().ipAdreessInfoList);

            Assert.Equal("本机交易服务器", server.ipName);
            Assert.Equal("127.0.0.1", server.ipAdreess);
            Assert.Equal(16909, server.port);
            Assert.Equal("0", server.Type);
        }
    }
}

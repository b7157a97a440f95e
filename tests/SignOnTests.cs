/*
 * Runs logon, agency logon and password changes against the running test server from the
 * ServerTests base; the accounts on that server change during each test. Each host.Plugin call
 * acts as a separate sign-on with the credentials it is given.
 */
using System;
using PluginInterface;
using TradeClientApp.Library;
using TradeInterface.Zenvovel.DataVO;
using Xunit;

namespace Tests
{
    public class SignOnTests : ServerTests
    {
        [Fact]
        public void Logon_RightPassword_CopiesPreviousLogonToHost()
        {
            string info = string.Empty;
            Assert.True(host.Plugin("8001", "111111").Logon(ref info));
            // The first logon is expected to report ChgPWD "1" and the second "0", so the account
            // must have no previous logon when the test starts.
            Assert.Equal("1", host.SysLogonInfo.ChgPWD);

            Assert.True(host.Plugin("8001", "111111").Logon(ref info));

            // The second logon reports the first logon's client address and time.
            Assert.Equal("127.0.0.1", host.SysLogonInfo.LastIP);
            Assert.NotEmpty(host.SysLogonInfo.LastTime);
            Assert.Equal("0", host.SysLogonInfo.ChgPWD);
            Assert.Equal(Identity.A, host.IdentityType);
        }

        [Fact]
        public void Logon_WrongPassword_ReportsServerReason()
        {
            string info = string.Empty;

            Assert.False(host.Plugin("8001", "999999").Logon(ref info));
            // The info text is the plugin's prefix 登录失败！ followed by the server's RetMessage.
            Assert.Equal("登录失败！密码错误", info);
        }

        [Fact]
        public void AgencyLogon_ChecksAgencyNoAndPhonePassword()
        {
            string info = string.Empty;
            // The password is null because agency logon checks only the agency number and the
            // phone password: "000000" is rejected and "333333" is accepted.
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", null);
            host.SysLogonInfo.AgencyNo = "A01";
            host.SysLogonInfo.AgencyPhonePassword = "000000";
            Assert.False(plugin.AgencyLogon(ref info));
            Assert.Equal("登录失败！代理编号或电话密码错误", info);

            host.SysLogonInfo.AgencyPhonePassword = "333333";
            Assert.True(plugin.AgencyLogon(ref info));
            Assert.NotNull(plugin.GetForm(true, ref info));
        }

        [Fact]
        public void chgPWD_ChangesPasswordOnServer()
        {
            string info = string.Empty;
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");
            Assert.True(plugin.Logon(ref info));
            // Global.Password is set by hand so the test can show that it stays the same for
            // TraderPWD and follows the new value for OperatorPWD.
            Global.Password = "111111";

            // "111111" is the logon password, not the trader password, so changing TraderPWD with
            // it as the old password fails, while "222222" succeeds.
            Assert.False(plugin.chgPWD(ChgPWD.TraderPWD, "444444", "111111", ref info));
            Assert.Equal("密码修改信息：失败！原因：原密码错误", info);
            Assert.True(plugin.chgPWD(ChgPWD.TraderPWD, "444444", "222222", ref info));
            Assert.Equal("111111", Global.Password);
            Assert.True(plugin.chgPWD(ChgPWD.OperatorPWD, "555555", "111111", ref info));
            Assert.Equal("555555", Global.Password);

            // After the OperatorPWD change, the old logon password is rejected and "555555" works.
            Assert.False(host.Plugin("8001", "111111").Logon(ref info));
            Assert.True(host.Plugin("8001", "555555").Logon(ref info));
        }

        [Fact]
        public void Logon_BeforeInitialize_ReportsNoCommunicationObject()
        {
            string info = string.Empty;
            AgencyTradePlugin.AgencyTradePlugin plugin = new AgencyTradePlugin.AgencyTradePlugin();
            // Host is set but Initialize is not called, so Logon is expected to return false with
            // a message instead of throwing.
            plugin.Host = host;

            Assert.False(plugin.Logon(ref info));
            Assert.Equal("没有初始化通讯对象，登录失败！", info);
        }

        [Fact]
        public void Logon_NoServer_ReportsError()
        {
            string info = string.Empty;
            // With the server stopped, the test only requires a false result and a non-empty
            // reason, not a particular message.
            server.Stop();

            Assert.False(host.Plugin("8001", "111111").Logon(ref info));
            Assert.NotEmpty(info);
        }
    }
}

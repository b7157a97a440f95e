/*
 * Checks the trading window the plugin hands to the host. OpenWindow logs on, takes the form,
 * registers host delegates and embeds the form. Each delegate appends a tag to received, so tests
 * compare the exact sequence of calls. Click presses a named button anywhere in the window. Shown
 * joins the texts of the window's labels, and feedbacks are read from host.Feedbacks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginInterface;
using TradeClientApp;
using Xunit;

namespace Tests
{
    public class TradingWindowTests : ServerTests
    {
        private List<string> received = new List<string>();

        /// <summary>
        /// 像主程序那样登录、取得交易界面、登记事件并把界面放进自己的窗口
        /// </summary>
        private Form OpenWindow(AgencyTradePlugin.AgencyTradePlugin plugin)
        {
            string info = string.Empty;
            // GetForm returns null for a trader who has not logged on, so Logon must succeed
            // first.
            Assert.True(plugin.Logon(ref info));
            Form form = plugin.GetForm(true, ref info);
            plugin.SetLogoutEvent(delegate { received.Add("LogOut"); });
            plugin.SetAgencyLogoutEvent(delegate { received.Add("AgencyLogOut"); });
            plugin.SetLockTree(delegate { received.Add("LockTree"); });
            plugin.SetReLoad(delegate { received.Add("ReLoad"); });
            // The message is cast to string, so a non-string message throws inside the delegate.
            plugin.SetMessageEvent(delegate(object message, EventArgs e) { received.Add((string)message); });
            plugin.SetProgressEvent(delegate(string str, int val) { received.Add(val + "%"); });
            Form hostForm = new Form();
            // Adding a top-level Form as a child control throws, so the plugin's form must not be
            // top-level.
            hostForm.Controls.Add(form);
            form.Show();
            hostForm.Show();
            return form;
        }

        /// <summary>
        /// Searches all nested controls; this throws if no control has that name or if the first
        /// match is not a Button.
        /// </summary>
        private static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true)[0]).PerformClick();
        }

        /// <summary>
        /// Only the direct children of the form's first control are read, and each text is followed
        /// by a bar, so texts A and B give "A|B|".
        /// </summary>
        private static string Shown(Form form)
        {
            string text = string.Empty;
            foreach (Control control in form.Controls[0].Controls)
                text += control.Text + "|";
            return text;
        }

        [Fact]
        public void GetForm_OpensWindowOnlyForLoggedOnTrader()
        {
            string info = string.Empty;
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");
            // Before logon both calls return null and leave the reason in info.
            Assert.Null(plugin.GetForm(false, ref info));
            Assert.Null(plugin.GetForm(true, ref info));
            Assert.Equal("没有权限登录代理交易错误原因：身份验证失败！交易员未登录(4)", info);

            Form form = OpenWindow(plugin);

            Assert.IsType<TMainForm>(form);
            Assert.False(form.TopLevel);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
            Assert.Contains("交易员：8001", Shown(form));
            // Exact equality means any extra or reordered progress or message call fails the test.
            Assert.Equal(new[] { "50%", "100%", "交易界面已就绪" }, received);
        }

        [Fact]
        public void WindowControls_ReachHostDelegates()
        {
            Form form = OpenWindow(host.Plugin("8001", "111111"));
            // Drops the events from opening the window, so only the three clicks are compared.
            received.Clear();

            Click(form, "btnLogOut");
            Click(form, "btnAgencyLogOut");
            Click(form, "btnReLoad");

            Assert.Equal(new[] { "LogOut", "AgencyLogOut", "ReLoad" }, received);
        }

        [Fact]
        public void Lock_ReachesFeedbackAndDisablesWindowUntilUnlocked()
        {
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");
            Form form = OpenWindow(plugin);

            Click(form, "btnLock");

            // Assert.Single fails unless exactly one feedback arrived, and it returns that
            // feedback.
            PluginCommunicateInfo feedback = Assert.Single(host.Feedbacks);
            Assert.Equal("LockTradeForm", feedback.InfoName);
            Assert.Equal(PluginInfoType.Order, feedback.InfoType);
            Assert.Contains("LockTree", received);
            Assert.False(form.Enabled);
            // SetUnLock(true) is what enables the window again.
            plugin.SetUnLock(true);
            Assert.True(form.Enabled);
        }

        [Fact]
        public void AcceptInfo_SelectedCommodity_ShownAndSentWithKLineAndMinLine()
        {
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");
            Form form = OpenWindow(plugin);
            PluginCommunicateInfo selected = new PluginCommunicateInfo();
            selected.InfoName = "HQSelCommodity";
            selected.InfoType = PluginInfoType.Info;
            selected.InfoContent = "<ZENVOVEL><COMMODITYID>AG01</COMMODITYID><BUYPRICE>5120</BUYPRICE><SELLPRICE>5122</SELLPRICE></ZENVOVEL>";

            plugin.AcceptInfo(selected, plugin);
            Click(form, "btnKLine");
            Click(form, "btnMinLine");

            Assert.Contains("商品：AG01  买价：5120  卖价：5122", Shown(form));
            // Each feedback is rendered as name:content, so both chart requests must carry the
            // selected commodity id, in this order, with no other feedback.
            Assert.Equal(new[] { "KLine:AG01", "MinLine:AG01" }, host.Feedbacks.ConvertAll(f => f.InfoName + ":" + f.InfoContent));
        }

        [Fact]
        public void Dispose_LogsTraderOffAndClosesWindow()
        {
            AgencyTradePlugin.AgencyTradePlugin plugin = host.Plugin("8001", "111111");
            Form form = OpenWindow(plugin);
            string info = string.Empty;

            plugin.Dispose();

            Assert.True(form.IsDisposed);
            Assert.Null(host.Plugin("8001", "111111").GetForm(true, ref info));
        }
    }
}

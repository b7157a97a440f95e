/*
 * Builds a simple trading window in code: two labels and a row of buttons whose clicks raise the
 * form's events, so the host decides what logout, reload, lock and chart requests do. The
 * constructor only lays out the controls. Initdata then fills the trader label from Global,
 * applies InterFace.TopLevel and reports progress through InitData and MessageEvent, so handlers
 * must be attached before it runs. SetSelCommodity stores the chosen commodity code so the chart
 * buttons can pass it on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HttpTrade.Zenvovel.MEBS.Lib;
using TradeClientApp.Library;

namespace TradeClientApp
{
    /// <summary>
    /// 交易界面：显示交易员、代理编号和所选商品，各按钮把操作通知主程序
    /// </summary>
    public class TMainForm : Form
    {
        #region 委托和事件
        public delegate void LogOut();
        public delegate void EventAgencyLogOut();
        public delegate void LockTree();
        public delegate void ReLoadHanlder();
        public delegate void InitDataMainForm(string str, int val);

        /// <summary>
        /// Any of these events may have no handler; every place that raises one checks for null
        /// first, so an unset event is simply ignored.
        /// </summary>
        public event LogOut LogOutEvent;
        public event EventAgencyLogOut AgencyLogOut;
        public event LockTree LockTreeEvent;
        public event ReLoadHanlder ReLoad;
        public event InitDataMainForm InitData;
        public event EventHandler LockFormEvent;
        public event EventHandler<InterFace.CommodityInfoEventArgs> KLineEvent;
        public event EventHandler<InterFace.CommodityInfoEventArgs> MinLineEvent;
        #endregion

        #region 字段
        /// <summary>
        /// 界面消息事件，消息文字作为sender传出
        /// </summary>
        private EventHandler MessageEvent;
        private string identity;
        /// <summary>
        /// Starts empty, so a chart button clicked before SetSelCommodity sends an empty
        /// CommodityCode.
        /// </summary>
        private string commodityId = string.Empty;
        private Label lblTrader = new Label();
        private Label lblCommodity = new Label();
        #endregion

        public TMainForm(bool isLoad, TradeLibrary tradeLibrary, string identity)
        {
            this.identity = identity;
            Text = "交易界面";
            // Uses Global.screenWidth and Global.screenHight, so they must be set before the form
            // is constructed.
            Size = new Size(Global.screenWidth, Global.screenHight);
            if (Global.SystamIcon != null)
                Icon = Global.SystamIcon;

            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            lblTrader.AutoSize = lblCommodity.AutoSize = true;
            panel.Controls.Add(lblTrader);
            panel.Controls.Add(lblCommodity);
            // The break after the commodity label puts the buttons on a new row below the two
            // labels.
            panel.SetFlowBreak(lblCommodity, true);
            // Each anonymous delegate reads the event field when the button is clicked, so
            // handlers added after construction still run.
            AddButton(panel, "btnLogOut", "退出", delegate { if (LogOutEvent != null) LogOutEvent(); });
            AddButton(panel, "btnAgencyLogOut", "代理退出", delegate { if (AgencyLogOut != null) AgencyLogOut(); });
            AddButton(panel, "btnReLoad", "重新载入", delegate { if (ReLoad != null) ReLoad(); });
            AddButton(panel, "btnLock", "锁定", delegate { LockForm(); });
            AddButton(panel, "btnKLine", "K线", delegate { CommodityEvent(KLineEvent, "KLine"); });
            AddButton(panel, "btnMinLine", "分时", delegate { CommodityEvent(MinLineEvent, "MinLine"); });
            Controls.Add(panel);
        }

        #region 方法
        /// <summary>
        /// 从Global载入界面数据，通过InitData报告进度
        /// </summary>
        public void Initdata()
        {
            ReportProgress("载入交易员信息", 50);
            lblTrader.Text = string.Format("交易员：{0}  代理编号：{1}  身份：{2}", Global.UserID, Global.AgencyNo, identity);
            // A Form can be placed inside another control only when TopLevel is false, and in that
            // case the border is removed as well.
            TopLevel = InterFace.TopLevel;
            if (!TopLevel)
                FormBorderStyle = FormBorderStyle.None;
            ReportProgress("载入完成", 100);
            // The message text is passed as the sender argument of MessageEvent.
            ShowMessage("交易界面已就绪");
        }

        /// <summary>
        /// 显示行情选中的商品及其买价、卖价
        /// </summary>
        public void SetSelCommodity(string commodityId, string buyPrice, string sellPrice)
        {
            this.commodityId = commodityId;
            lblCommodity.Text = string.Format("商品：{0}  买价：{1}  卖价：{2}", commodityId, buyPrice, sellPrice);
        }

        public void SetUnLock(bool _UnLock)
        {
            // Disabling the form also disables every button on it, so after a lock only the host
            // calling SetUnLock(true) can enable it again.
            Enabled = _UnLock;
            ShowMessage(_UnLock ? "交易界面已解锁" : "交易界面已锁定");
        }

        public void SetMessageEvent(EventHandler _messageEvent)
        {
            // Replaces any earlier handler rather than adding to it.
            MessageEvent = _messageEvent;
        }

        public void CloseMainForm()
        {
            Close();
        }

        /// <summary>
        /// Disables the form first, then raises LockFormEvent with this form as sender, and then
        /// LockTreeEvent.
        /// </summary>
        private void LockForm()
        {
            SetUnLock(false);
            if (LockFormEvent != null)
                LockFormEvent(this, EventArgs.Empty);
            if (LockTreeEvent != null)
                LockTreeEvent();
        }

        private void CommodityEvent(EventHandler<InterFace.CommodityInfoEventArgs> commodityEvent, string eventInfo)
        {
            // Builds new arguments for each click, using the commodity code that is current at
            // that moment.
            if (commodityEvent != null)
                commodityEvent(this, new InterFace.CommodityInfoEventArgs { EventInfo = eventInfo, CommodityCode = commodityId });
        }

        private void ReportProgress(string str, int val)
        {
            if (InitData != null)
                InitData(str, val);
        }

        private void ShowMessage(string message)
        {
            if (MessageEvent != null)
                MessageEvent(message, EventArgs.Empty);
        }

        /// <summary>
        /// Attaches the click handler before the button is added; AutoSize lets each button fit its
        /// text.
        /// </summary>
        private void AddButton(Control parent, string name, string text, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            parent.Controls.Add(button);
        }
        #endregion
    }
}

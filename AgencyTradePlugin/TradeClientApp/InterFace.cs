/*
 * Shared settings of the trading UI library: the assembly version, whether the trading form is its
 * own window, and the event argument type for commodity chart requests.
 */
using System;
using System.Windows.Forms;

namespace TradeClientApp
{
    public class InterFace
    {
        /// <summary>
        /// 界面库版本
        /// </summary>
        public static string AssemblyVersion
        {
            get { return typeof(InterFace).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// false：交易界面无边框、不是顶层窗口，由主程序放入自己的窗口
        /// </summary>
        public static bool TopLevel = true;

        /// <summary>
        /// 商品事件参数：事件名称和商品代码
        /// </summary>
        public class CommodityInfoEventArgs : EventArgs
        {
            /// <summary>
            /// TMainForm sets "KLine" or "MinLine" here, depending on which button was clicked.
            /// </summary>
            public string EventInfo { get; set; }
            /// <summary>
            /// Holds the last code passed to SetSelCommodity, or an empty string if it has not been
            /// called.
            /// </summary>
            public string CommodityCode { get; set; }
        }
    }

    /// <summary>
    /// 空白窗口，用于测量新窗口所在屏幕的工作区
    /// </summary>
    public class Form1 : Form
    {
    }
}

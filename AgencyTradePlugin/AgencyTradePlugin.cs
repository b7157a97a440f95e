/*
 * Embeds a trading window in a host client through the IPlugin contract. The host sets Host, then
 * calls Initialize. Initialize reads this plugin's XML settings for the active environment, picks
 * one server, builds the plain and secure service URLs and creates the shared TradeLibrary. Logon,
 * AgencyLogon, chgPWD and CheckUser all send requests through that library and report failures as
 * text in the ref info argument. GetForm builds the TMainForm once the user passes CheckUser. The
 * Set* methods attach host callbacks to mainForm, so they only work after GetForm has run. Dispose
 * closes the forms, logs off if a login succeeded, and then frees the library.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using TradeClientApp;
using PluginInterface;
using HttpTrade.Zenvovel.MEBS.Lib;
using System.Xml;
using System.ComponentModel;
using ToolsLibrary.util;
using TradeInterface.Zenvovel.DataVO;

using TradeClientApp.Library;


namespace AgencyTradePlugin
{

    /// <summary>
    /// Public entry point the host loads. The host reads the fixed identity fields declared at the
    /// bottom of the class through the properties.
    /// </summary>
    public class AgencyTradePlugin : IPlugin
    {
        #region 字段
        /// <summary>
        /// 交易界面
        /// </summary>
        public TMainForm mainForm;
 
        /// <summary>
        /// 界面消息事件
        /// </summary>
        private EventHandler MessageEvent;

        /// <summary>
        /// 登录界面
        /// </summary>
        private System.Windows.Forms.Form myPreLoginForm;
        /// <summary>
        /// 交易界面
        /// </summary>
        private System.Windows.Forms.Form myLoginedForm;
 
        /// <summary>
        /// 前置机端口
        /// </summary>
        private int myPort;
        /// <summary>
        /// Port used in the https URL. Initialize falls back to myPort when the chosen server node
        /// has no SafePort child.
        /// </summary>
        private int mySafePort;
 
        /// <summary>
        /// 插件拥有者(客户端主程序)
        /// </summary>
        private IPluginHost myHost;
        /// <summary>
        /// Created only in Initialize when a server entry matches. While it is null, every request
        /// method returns false with a "not initialised" message.
        /// </summary>
        private TradeLibrary tradeLibrary;
       
        #endregion

        #region 属性
        public int PluginNO
        {
            get
            {
                return myPluginNO;
            }
        }
        public string Name
        {
            get
            {
                return myName;
            }
        }
        public string ConfigFileName
        {
            get
            {
                return myConfigFileName;
            }
        }
        public string Description
        {
            get
            {
                return myDescription;
            }
        }
        public string Author
        {
            get
            {
                return myAuthor;
            }
        }
        public string Version
        {
            get
            {
                // Gives this assembly's version followed by InterFace.AssemblyVersion in square
                // brackets, in the form "a.b.c.d[x]".
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()+"["+InterFace.AssemblyVersion+"]";
            }
        }
        public string Text
        {
            get
            {
                return myText;
            }
        }

        /// <summary>
        /// Does nothing until GetForm has created mainForm.
        /// </summary>
        public void SetUnLock(bool _UnLock)
        {
            if (mainForm != null)            
                mainForm.SetUnLock(_UnLock);           

        }

 
        public bool IsEnable
        {
            get
            {
                return myIsEnable;
            }
        }
        public bool IsNeedLoad
        {
            get
            {
                return myIsNeedLoad;
            }
        }
        public IPluginHost Host
        {
            get
            {
                return myHost;
            }
            set
            {
                myHost = value;
            }
        }
        /// <summary>
        /// Defaults to ShowMenuForeTask. Initialize replaces it when the config has a DisplayTypes
        /// node holding an integer.
        /// </summary>
        public DisplayTypes DisplayType
        {
            get
            {
                return myDisplayType;
            }
        }
        public string IpAddress
        {
            get
            {
                return myIpAddress;
            }
        }
        public int Port
        {
            get
            {
                return myPort;
            }
        }
        public int SafePort
        {
            get
            {
                return mySafePort;
            }
        }
        /// <summary>
        /// The https form of CommunicationUrl, built with SafePort; see Initialize.
        /// </summary>
        public string SafeCommunicationUrl
        {
            get
            {
                return mySafeCommunicationUrl;
            }
        }
        public string CommunicationUrl
        {
            get
            {
                return myCommunicationUrl;
            }
        }
        
        #endregion

        #region 方法
        /// <summary>
        /// 设置退出系统代理事件
        /// </summary>
        /// <param name="_LogoutEvent"></param>
        public void SetLogoutEvent(EventLogOut _LogoutEvent)
        {
            // Each call adds one more handler with +=, so calling this twice makes the host
            // callback fire twice per logout.
            if (mainForm != null && _LogoutEvent != null)
            {
                mainForm.LogOutEvent += new TMainForm.LogOut(_LogoutEvent.Invoke);  
            }
        }

        /// <summary>
        /// 提供给主程序手工关闭交易界面
        /// </summary>
        public void CloseForm()
        {
            // Closes and disposes the logged-in window. myLoginedForm keeps pointing at the
            // disposed form, and GetForm's IsDisposed check then builds a new one.
            if (myLoginedForm != null)
            {
                if (!myLoginedForm.IsDisposed)
                {
                    TMainForm form = (TMainForm)myLoginedForm;
                    form.CloseMainForm();
                    form.Dispose();
                    form = null;
                }
            }
        }

        /// <summary>
        /// Ignores the callback it is given.
        /// </summary>
        public void SetPlayMessage(EventPlayMessage _PlayMessage)
        {
        }
        /// <summary>
        /// Same pattern as SetLogoutEvent: it attaches only when both mainForm and the callback
        /// exist, and repeated calls stack handlers.
        /// </summary>
        public void SetAgencyLogoutEvent(EventAgencyLogOut _AgencyLogoutEvent)
        {
            if (mainForm != null && _AgencyLogoutEvent != null)
            {
                mainForm.AgencyLogOut += new TMainForm.EventAgencyLogOut(_AgencyLogoutEvent.Invoke);
            }
        }
        /// <summary>
        /// Forwards the form's tree-lock requests to the host, under the same conditions as
        /// SetLogoutEvent.
        /// </summary>
        public void SetLockTree(EventLockTree _LogoutEvent)
        {
            if (mainForm != null && _LogoutEvent != null)
            {
                mainForm.LockTreeEvent += new TMainForm.LockTree(_LogoutEvent.Invoke);
            }
        }

        /// <summary>
        /// Lets the form ask the host to reload. It attaches only after GetForm has built mainForm.
        /// </summary>
        public void SetReLoad(EventReLoad _ReLoad)
        {
            if (mainForm != null && _ReLoad != null)
            {
                mainForm.ReLoad += new TMainForm.ReLoadHanlder(_ReLoad.Invoke);
            }
        }
        /// <summary>
        /// Must run before any login. If the host has no config document for this plugin, it
        /// disables the plugin and returns, which leaves tradeLibrary null.
        /// </summary>
        public void Initialize()
        {
            #region 系统配置信息，主要包括当前布局方式和插件配置信息
            XmlDocument xmlDoc = null;
            PluginConfigInfo _pluginConfigInfo;
            // The host's config table is keyed by myName, here "AgencyTrade".
            if (myHost != null && myHost.HtConfigInfo != null)
            {
                _pluginConfigInfo = myHost.HtConfigInfo[myName] as PluginConfigInfo;
                xmlDoc = _pluginConfigInfo.XmlDoc;
            }
            if (xmlDoc == null)
            {
                myIsEnable = false;
                return;
            }
            #endregion

            //系统配置文件
            string _sEnable = string.Empty;
            string _sText = string.Empty;
            string _sCurServer = string.Empty, _sCommunicationUrl = string.Empty;
            XmlElement root = (XmlElement)xmlDoc.SelectSingleNode("Root");

            // The environment chosen by the Systems section's CurEnvironmentKey is kept only if it
            // also appears in the Envrionment list; otherwise this default is used.
            String _sCurEnvironmentKey = "DefaultEnvironment";
            Hashtable htSystem = myHost.ConfigurationInfo.getSection("Systems");
            //判断配置系统中，环境变量。如果没有，使用默认的
            if (htSystem["CurEnvironmentKey"] != null)
            {
                _sCurEnvironmentKey = (String)htSystem["CurEnvironmentKey"];
            }
            bool _isExistCurEnvironmentKey = false;
            // Envrionment holds '|'-separated "label:key" pairs. For "A:Prod|B:Test" with
            // CurEnvironmentKey "Test", the second pair matches and "Test" is kept. A key absent
            // from the list falls back to DefaultEnvironment.
            String Envrionment = htSystem["Envrionment"].ToString();
            String[] arrEnvirkeys = Envrionment.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (String s in arrEnvirkeys)
            {
                String[] _item = s.Split(new char[] { ':' });
                String _tmpEnvironment = _item[1];
                if (_sCurEnvironmentKey.Equals(_tmpEnvironment))
                {
                    _isExistCurEnvironmentKey = true;
                    break;

                }
            }
            if (!_isExistCurEnvironmentKey)
            {
                _sCurEnvironmentKey = "DefaultEnvironment";
            }
            // Selects the ConfigInfo child of the environment element under Root, for example
            // Root/Test/ConfigInfo.
            XmlElement xeTrade = (XmlElement)root.SelectSingleNode(string.Format("{0}/ConfigInfo",_sCurEnvironmentKey));


            if (xeTrade.SelectSingleNode("Enable") != null)
                _sEnable = xeTrade.SelectSingleNode("Enable").InnerText.Trim();
            if (xeTrade.SelectSingleNode("Text") != null)
                _sText = xeTrade.SelectSingleNode("Text").InnerText.Trim();

            if (xeTrade.SelectSingleNode("Http") != null)
                strHttp = xeTrade.SelectSingleNode("Http").InnerText.Trim();
            if (xeTrade.SelectSingleNode("CommunicationUrl") != null)
                _sCommunicationUrl = xeTrade.SelectSingleNode("CommunicationUrl").InnerText.Trim();

            // The node's text is parsed as an integer and cast straight to the enum.
            if (xeTrade.SelectSingleNode("DisplayTypes") != null)
                myDisplayType = (DisplayTypes)Int32.Parse(xeTrade.SelectSingleNode("DisplayTypes").InnerText.Trim());

            myIsEnable = Tools.StrToBool(_sEnable);
            myText = _sText;

            //用配置文件中的CurServer参数过滤AllServer节点
            int _iCurServer = Tools.StrToInt(( String)htSystem["CurServer"]);
            XmlNode _xnAllServer = xeTrade.SelectSingleNode("AllServer");

            int _iServerGetWayNo = -1;
            foreach (XmlNode _xn in _xnAllServer.ChildNodes)
            {
                if (_iCurServer == Int32.Parse(_xn.Attributes["Type"].Value))
                {
                    if (_xn.SelectSingleNode("CurServer") != null)
                        _sCurServer = _xn.SelectSingleNode("CurServer").InnerText.Trim();
                    // The matching child's own CurServer node gives a server index. When StrToInt
                    // yields -1, one is chosen at random.
                    _iServerGetWayNo = Tools.StrToInt(_sCurServer);
                    if (_iServerGetWayNo == -1)
                    {
                        //选择一个不固定的node
                        Random r = new Random();
                        // Next(n) returns 0..n-1, and the +1 below skips child 0. With 4 children,
                        // Next(3) gives 0, 1 or 2, so child 1, 2 or 3 is used. A configured index
                        // of 0 likewise selects child 1.
                        _iServerGetWayNo = r.Next(_xn.ChildNodes.Count - 1);
                    }
                    XmlElement xePreTrade = (XmlElement)_xn.ChildNodes[_iServerGetWayNo+1];
                    if (xePreTrade.SelectSingleNode("IPAddress") != null)
                        myIpAddress = xePreTrade.SelectSingleNode("IPAddress").InnerText.Trim();
                    if (xePreTrade.SelectSingleNode("Port") != null)
                        myPort = Tools.StrToInt(xePreTrade.SelectSingleNode("Port").InnerText.Trim());
                    if (xePreTrade.SelectSingleNode("SafePort") != null)
                        mySafePort = Tools.StrToInt(xePreTrade.SelectSingleNode("SafePort").InnerText.Trim());
                    else
                        mySafePort = myPort;
                    myCommunicationUrl = strHttp + myIpAddress + ":" + myPort + "/" + _sCommunicationUrl;
                    mySafeCommunicationUrl = strHttp.Replace("http://", "https://") + myIpAddress + ":" + mySafePort + "/" + _sCommunicationUrl;
                    // The Trade section's IsWriteLog flag is stored globally and also copied onto
                    // the library below.
                    Global.IsWriteLog = Tools.StrToBool((String)myHost.ConfigurationInfo.getSection("Trade")["IsWriteLog"]);
                    myHost.TradeUrl = myCommunicationUrl;
                    myHost.TradeSafeUrl = mySafeCommunicationUrl;
                    tradeLibrary = new TradeLibrary();
                    tradeLibrary.CommunicationUrl = myCommunicationUrl;
                    tradeLibrary.SafeCommunicationUrl = mySafeCommunicationUrl;
                    tradeLibrary.IsWriteLog = Global.IsWriteLog;
                    // The library is initialised only after both URLs are set on it. The break
                    // stops at the first server type that matches; if none match, tradeLibrary
                    // stays null.
                    tradeLibrary.Initialize();
                    break;
                }
            }
        }

        /// <summary>
        /// Sends the host's stored trader credentials. On RetCode 0 it copies last login time, last
        /// IP and the password-change flag back into the host's logon info. It then sets isLogin,
        /// so Dispose will log off later.
        /// </summary>
        public Boolean Logon(ref String info)
        {
            Boolean _bResult = false;

            if (myHost == null)
            {
                info = "没有发现插件拥有者，登录失败！";
                return _bResult;
            }
            if (tradeLibrary == null)
            {
                info = "没有初始化通讯对象，登录失败！";
                return _bResult; 
            }
            try
            {
                LogonRequestVO logonRequestVO = new LogonRequestVO();
                logonRequestVO.UserID = myHost.SysLogonInfo.TraderID;
                logonRequestVO.Password = myHost.SysLogonInfo.Password;
                logonRequestVO.RegisterWord = myHost.SysLogonInfo.RegisterWord;
                logonRequestVO.VersionInfo = myHost.SysLogonInfo.VersionInfo;
                TradeInterface.Zenvovel.DataVO.LogonResponseVO tempLogonResponse = tradeLibrary.Logon(logonRequestVO);
                if (tempLogonResponse != null && tempLogonResponse.RetCode == 0)
                {
                    myHost.SysLogonInfo.LastTime = tempLogonResponse.LastTime;
                    myHost.SysLogonInfo.LastIP = tempLogonResponse.LastIP;
                    myHost.SysLogonInfo.ChgPWD = tempLogonResponse.ChgPWD;
                    // The response's Identity is kept both here as an integer and on the host.
                    this.iIdentity = Convert.ToInt32(tempLogonResponse.Identity);
                    myHost.IdentityType = tempLogonResponse.Identity;
                    _bResult = true;
                    isLogin = true;
                }
                else
                {
                    // A null response reaches this branch too, and is reported as no response.
                    info = "登录失败！" + (tempLogonResponse == null ? "无响应" : tempLogonResponse.RetMessage);
                    return _bResult; 
                }
            }
            catch (Exception e)
            {
                info = e.Message;
            }

            return _bResult;
        }


        /// <summary>
        /// Sends the agency number, phone password and trader ID. Success sets both isAgencyLogin
        /// and isLogin, so Dispose logs off as for a normal login.
        /// </summary>
        public Boolean AgencyLogon(ref String info){
            Boolean _bResult = false;
            if (myHost == null)
            {
                info = "没有发现插件拥有者，登录失败！";
                return _bResult;
            }
            if (tradeLibrary == null)
            {
                info = "没有初始化通讯对象，登录失败！";
                return _bResult;
            }
            try
            {
                AgencyLogonRequestVO logonRequestVO = new AgencyLogonRequestVO();
                logonRequestVO.AgencyNo = myHost.SysLogonInfo.AgencyNo;
                logonRequestVO.AgencyPhonePassword = myHost.SysLogonInfo.AgencyPhonePassword;
                logonRequestVO.UserID = myHost.SysLogonInfo.TraderID;
                TradeInterface.Zenvovel.DataVO.ResponseVO result = tradeLibrary.AgencyLogon(logonRequestVO);
                if (result != null && result.RetCode == 0)
                {
                    _bResult = true;
                    isAgencyLogin = true;
                    isLogin = true;
                }
                else
                {
                    info = "登录失败！" + (result == null ? "无响应" : result.RetMessage);
                }
            }
            catch (Exception e)
            {
                info = e.Message;
            }
            return _bResult;
        }

        /// <summary>
        /// PasswordType is "1" for the trader password and "0" for any other kind. Only an
        /// operator-password change updates Global.Password, so code that later reads
        /// Global.Password gets the new value.
        /// </summary>
        public Boolean chgPWD(ChgPWD chgpwd,String newPWD,String oldPWD, ref String info)
        {
            Boolean _bResult = false;

            if (myHost == null)
            {
                info = "没有发现插件拥有者，验证失败！";
                return _bResult;
            }
            if (tradeLibrary == null)
            {
                info = "没有初始化通讯对象，验证失败！";
                return _bResult;
            }
            try
            {
                ChgPwdRequestVO chgPwdRequestVO = new ChgPwdRequestVO();
                chgPwdRequestVO.UserID = myHost.SysLogonInfo.TraderID;
                chgPwdRequestVO.OldPassword = oldPWD;
                chgPwdRequestVO.NewPassword = newPWD;
                if (chgpwd == ChgPWD.TraderPWD)
                {
                    chgPwdRequestVO.PasswordType = "1";
                }
                else
                {
                    chgPwdRequestVO.PasswordType = "0";
                }
                TradeInterface.Zenvovel.DataVO.ResponseVO result = tradeLibrary.ChangePwd(chgPwdRequestVO);
                if (result != null && result.RetCode==0)
                {
                            if (chgpwd == ChgPWD.OperatorPWD)
                            {
                                Global.Password = newPWD;
                            }
                            _bResult = true;
                            info = "密码修改信息：成功！";
                }
                else
                {
                    info = "密码修改信息：失败！原因：" + (result == null ? "无响应" : result.RetMessage);
                }
            }
            catch (Exception e)
            {
                info = e.Message;
            }

            return _bResult;
        }

        /// <summary>
        /// 验证用户身份
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private Boolean CheckUser(ref String info)
        {
            Boolean _bResult = false;

            if (myHost == null)
            {
                info = "没有发现插件拥有者，验证失败！";
                return _bResult;
            }
            if (tradeLibrary == null)
            {
                info = "没有初始化通讯对象，验证失败！";
                return _bResult;
            }

            try
            {
                TradeInterface.Zenvovel.DataVO.ResponseVO responseVO = tradeLibrary.CheckUser(myHost.SysLogonInfo.TraderID);

                if (responseVO != null)
                {
                    if (responseVO.RetCode == 0)
                    {
                        _bResult = true;
                        isLogin = true;

                        info = "通过身份验证！";
                    }
                    else
                    {
                        info = string.Format("身份验证失败！{0}({1})", responseVO.RetMessage, responseVO.RetCode);
                        MELNOTOR.Log.Logger.wirte(MELNOTOR.Log.MsgType.Error, info);
                    }
                }
                else
                {
                    info = "身份验证无响应，请重试！";
                    MELNOTOR.Log.Logger.wirte(MELNOTOR.Log.MsgType.Error, info + "responseVO为null");
                }
            }
            catch (Exception e)
            {
                info = e.Message;
                    MELNOTOR.Log.Logger.wirte(MELNOTOR.Log.MsgType.Error, e.Message);
            }

            return _bResult;
        }
        /// <summary>
        /// 退出系统
        /// </summary>
        /// <returns></returns>
        private Boolean Logoff(ref String info)
        {
            Boolean _bResult = false;

            if (myHost == null)
            {
                info = "没有发现插件拥有者，注销失败！";
                return _bResult;
            }
            if (tradeLibrary == null)
            {
                info = "没有初始化通讯对象，退出失败！";
                return _bResult;
            }
            try
            {
                TradeInterface.Zenvovel.DataVO.ResponseVO responseVO = tradeLibrary.Logoff(myHost.SysLogonInfo.TraderID);

                if (responseVO != null && responseVO.RetCode == 0)
                {
                    _bResult = true;
                    info = "注销成功！";
                    MELNOTOR.Log.Logger.wirte(MELNOTOR.Log.MsgType.OtherMsg, "AgencyTradePlugin 注销成功");
                }
                else
                {
                    info = "注销失败！" + (responseVO == null ? "无响应" : responseVO.RetMessage);
                }

                if (myLoginedForm != null)
                {
                    if (!myLoginedForm.IsDisposed)
                    {
                        TMainForm form = (TMainForm)myLoginedForm;
                        form.CloseMainForm();
                        form.Dispose();
                        form = null;
                    }
                }
            }
            catch (Exception e)
            {
                info = e.Message;
            }

            return _bResult;
        }
        /// <summary>
        ///  获取主界面
        /// </summary>
        /// <param name="isLoad"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public System.Windows.Forms.Form GetForm(Boolean isLoad, ref String info)
        {
            
            if (!isLoad) {
                return myPreLoginForm;
            }

            if (myHost.ConfigurationInfo.getSection("Trade") == null)
            {
                info = "交易系统没有发现配置信息！";
                return null;
            }

            if (CheckUser(ref info))
            {
                if (myLoginedForm == null || myLoginedForm.IsDisposed)
                {
                    // Host settings and logon data are copied into Global, and the screen size is
                    // recorded, before the form is constructed.
                    Global.HTConfig = myHost.ConfigurationInfo.getSection("Trade");
                    Global.M_ResourceManager = myHost.SysResourceManager;
                    Global.m_PMESResourceManager = myHost.PMESResourceManager;

                    Global.UserID = myHost.SysLogonInfo.TraderID;
                    Global.Password = myHost.SysLogonInfo.Password;
                    Global.RegisterWord = myHost.SysLogonInfo.RegisterWord;
                    Global.SystamIcon = myHost.SystemIcon;
                    Global.AgencyNo = myHost.SysLogonInfo.AgencyNo;
                    Global.AgencyPhonePassword = myHost.SysLogonInfo.AgencyPhonePassword;
                    setScreenSize();
                    try
                    {
                        // A failure while building the window is reported in info, and the caller
                        // gets null.
                        mainForm = new TMainForm(true, this.tradeLibrary, ((int)TradeInterface.Zenvovel.DataVO.Identity.A).ToString("d"));
                        mainForm.LockFormEvent += new EventHandler(mainForm_LockFormEvent);
                        mainForm.KLineEvent += mainForm_KLineEvent;
                        mainForm.MinLineEvent += mainForm_MinLineEvent;
                        //设置无边框模式
                        InterFace.TopLevel = false;
                        // mainForm and myLoginedForm then refer to the same window.
                        myLoginedForm = mainForm;
                    }
                    catch (Exception e)
                    {
                        info = e.Message;
                        return null;
                    }
                
                }
                return myLoginedForm;
            }
            else
            {
                // The reason that CheckUser put into info is appended after the plugin's display
                // text.
                info = "没有权限登录" + myText + "错误原因：" + info;
                return null;
            }
        }

        /// <summary>
        /// Asks the host to lock the trading window by sending an Order message named
        /// "LockTradeForm". The content is a fixed marker.
        /// </summary>
        private void mainForm_LockFormEvent(object sender, EventArgs e)
        {
            PluginCommunicateInfo pinfo = new PluginCommunicateInfo();
            pinfo.InfoName = "LockTradeForm";
            pinfo.InfoType = PluginInfoType.Order;
            pinfo.InfoContent = "Lock";//不用发送任何东西，直接锁定界面。
            myHost.Feedback(pinfo, this);
           

        }
        /// <summary>
        /// Passes a chart request to the host: the event's name becomes InfoName and the commodity
        /// code becomes the content.
        /// </summary>
        private void mainForm_KLineEvent(object sender, InterFace.CommodityInfoEventArgs e)
        {
            PluginCommunicateInfo pinfo = new PluginCommunicateInfo();
            pinfo.InfoName = e.EventInfo;
            pinfo.InfoType = PluginInfoType.Order;
            pinfo.InfoContent = e.CommodityCode;
            myHost.Feedback(pinfo, this);
        }

        /// <summary>
        /// Same forwarding as the K-line handler, for minute-line requests.
        /// </summary>
        private void mainForm_MinLineEvent(object sender, InterFace.CommodityInfoEventArgs e)
        {
            PluginCommunicateInfo pinfo = new PluginCommunicateInfo();
            pinfo.InfoName = e.EventInfo;
            pinfo.InfoType = PluginInfoType.Order;
            pinfo.InfoContent = e.CommodityCode;
            myHost.Feedback(pinfo, this);
        }

        /// <summary>
        /// 得到屏幕分辨率大小
        /// </summary>
        private ScreenSize getScreenSize() {
            Form1 form1 = new Form1();
            Rectangle borders = Screen.GetWorkingArea(form1);
            form1.Dispose();
            int width = borders.Width;  //取得屏幕宽度
            int hight = borders.Height; //取得屏幕高度
            ScreenSize screenSize = new ScreenSize();
            screenSize.width = width;
            screenSize.hight = hight;
            return screenSize;
        
        }
        /// <summary>
        /// 设置交易系统界面大小
        /// </summary>
        /// <param name="screenSize"></param>

        private void setSize(ScreenSize screenSize){
            // Warns only when the working-area width is exactly 800. Since the taskbar is
            // excluded, other small screens pass without a warning.
            if (screenSize.width == 800) {
                MessageBox.Show("不建议使用800*600分辨率", "提示");
            
            }
            Global.screenWidth = screenSize.width;
            Global.screenHight = screenSize.hight;
        
        }

        /// <summary>
        /// GetForm runs this before building TMainForm, so Global.screenWidth and
        /// Global.screenHight are set by then.
        /// </summary>
        private void setScreenSize() {
            ScreenSize screenSize = getScreenSize();
            setSize(screenSize);
        
        }

        /// <summary>
        /// 设置消息事件
        /// </summary>
        /// <param name="_messageEvent"></param>
        public void SetMessageEvent(EventHandler _messageEvent)
        {
            // Passes the handler to the form, and only after GetForm has created mainForm.
            if (mainForm != null && _messageEvent != null)
            {
                mainForm.SetMessageEvent(_messageEvent);
            }
        }

        
        #region 补充预警信息需要的实现方法
        /// <summary>
        /// 想当前交易界面发送信息
        /// </summary>
        /// <param name="pluginCommunicateInfo"></param>
        /// <param name="Plugin"></param>
        public void AcceptInfo(PluginCommunicateInfo pluginCommunicateInfo, IPlugin Plugin)
        {
            // Reacts only to an "HQSelCommodity" message of type Info. The XML is loaded with
            // XmlResolver null, so no external entities are fetched. Any missing COMMODITYID,
            // BUYPRICE or SELLPRICE node becomes an empty string, and any parse or form error is
            // swallowed.
            if (pluginCommunicateInfo.InfoName.Equals("HQSelCommodity") && pluginCommunicateInfo.InfoType == PluginInfoType.Info)
            {
                try
                {
                    string _sCommodityId = String.Empty;
                    string _sBuyPrice = String.Empty;
                    string _sSellPrice = String.Empty;

                    XmlDocument m_XmlDoc = new XmlDocument();
                    m_XmlDoc.XmlResolver = null;
                    m_XmlDoc.LoadXml(pluginCommunicateInfo.InfoContent);
                    if (m_XmlDoc.SelectSingleNode("/ZENVOVEL/COMMODITYID") != null)
                        _sCommodityId = m_XmlDoc.SelectSingleNode("/ZENVOVEL/COMMODITYID").InnerText;
                    if (m_XmlDoc.SelectSingleNode("/ZENVOVEL/BUYPRICE") != null)
                        _sBuyPrice = m_XmlDoc.SelectSingleNode("/ZENVOVEL/BUYPRICE").InnerText;
                    if (m_XmlDoc.SelectSingleNode("/ZENVOVEL/SELLPRICE") != null)
                        _sSellPrice = m_XmlDoc.SelectSingleNode("/ZENVOVEL/SELLPRICE").InnerText;
                    // The selection is passed on only when a logged-in window exists.
                    if (myLoginedForm != null)
                    {
                        TMainForm _tmpMainForm = (TMainForm)myLoginedForm;
                        _tmpMainForm.SetSelCommodity(_sCommodityId, _sBuyPrice, _sSellPrice);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region 设置进度条状态
        /// <summary>
        /// 设置进度条状态
        /// </summary>
        /// <param name="_initDataMainForm"></param>
        public void SetProgressEvent(EventInitData _initDataMainForm)
        {
            // The handler is attached before Initdata runs, so it can receive progress reported
            // during loading. Without mainForm, neither step happens.
            if (mainForm != null)
            {
                if (_initDataMainForm != null)
                {
                    mainForm.InitData += new TradeClientApp.TMainForm.InitDataMainForm(_initDataMainForm.Invoke);
                }
                mainForm.Initdata();
            }
        }
        #endregion

        /// <summary>
        /// 退出插件时调用
        /// </summary>
        public void Dispose()
        {
            // Closes both windows without disposing them. It then logs off when a login succeeded
            // and writes any logoff failure to the log as a warning. The library is freed last
            // because Logoff still needs it.
            if (myPreLoginForm != null)
            {
                
                if (!myPreLoginForm.IsDisposed)
                {
                    TMainForm form = (TMainForm)myPreLoginForm;
                    form.CloseMainForm();
                }
            }
            if (myLoginedForm != null)
            {
                if (!myLoginedForm.IsDisposed)
                {
                    TMainForm form = (TMainForm)myLoginedForm;
                    form.CloseMainForm();
                }
            }
            if (isLogin)
            {
                String info = String.Empty;
                Boolean _bResult = Logoff(ref info);
                if (!_bResult)
                    MELNOTOR.Log.Logger.wirte(MELNOTOR.Log.MsgType.Warning, myText + "注销用户时发生错误，错误信息：" + info);
            }
            //释放DLL对象
            if (tradeLibrary != null)
            {
                tradeLibrary.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Fixed identity values returned by the properties. myName is also the key into the host's
        /// config table.
        /// </summary>
        private int myPluginNO = 2;

        private string myName = "AgencyTrade";
        private string myConfigFileName = "TradePlugin.xml";
        private string myDescription = "示例市场";
        private string myAuthor = "";
        private string myText = string.Empty;
        private Boolean myIsEnable = true;
        private Boolean myIsNeedLoad = true;
        private DisplayTypes myDisplayType = DisplayTypes.ShowMenuForeTask;
        private string myIpAddress = string.Empty;
        private string myCommunicationUrl = string.Empty;
        private string mySafeCommunicationUrl = string.Empty;
        /// <summary>
        /// Default scheme prefix, which Initialize replaces if the config has an Http node.
        /// </summary>
        private string strHttp = "http://";
        /// <summary>
        /// Set by a successful Logon, AgencyLogon or CheckUser; tells Dispose whether to call
        /// Logoff.
        /// </summary>
        private Boolean isLogin = false;
        private Boolean isAgencyLogin = false;
        /// <summary>
        /// Holds the working-area size that getScreenSize measures, before setSize copies it into
        /// Global.
        /// </summary>
        private class ScreenSize
        {
            public int width;
            public int hight;
        }
        /// <summary>
        /// Set from the Identity field of a successful Logon response.
        /// </summary>
        private int iIdentity = 0;


        public delegate void InitDataMainForm(string str, int val);
    }
}

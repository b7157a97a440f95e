// 替身交易服务器：代替本项目之外、这里无法获得的交易服务器，供插件和示例主机在本机联调。
// 账户读自同目录的Accounts.xml；会话和修改后的密码只存在内存中。
// 启动：mono TradeServer.exe 127.0.0.1 16908（TradePlugin.xml中的IPAddress和Port）
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace TradeServer
{
    /// <summary>
    /// One background thread reads each HTTP request body as XML, finds the trader by its UserID
    /// child, acts on the root's Name attribute, and answers with a Response element whose RetCode
    /// is 0 on success. Logon and AgencyLogon set an Online attribute on the trader's element,
    /// which CheckUser and Logoff then read. Logon returns the previous LastTime and LastIP before
    /// overwriting them, with ChgPWD set to 1 when the account had no LastTime yet.
    /// </summary>
    public class TradeServer
    {
        private Dictionary<string, XmlElement> accounts = new Dictionary<string, XmlElement>();
        private HttpListener listener = new HttpListener();

        public static void Main(string[] args)
        {
            TradeServer server = new TradeServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Accounts.xml"));
            server.Start(args[0], int.Parse(args[1]));
            Console.WriteLine("交易服务器已启动：{0}:{1}", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public TradeServer(string accountsFile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(accountsFile);
            foreach (XmlElement trader in xmlDoc.DocumentElement.SelectNodes("Trader"))
                accounts[trader.GetAttribute("ID")] = trader;
        }

        public void Start(string address, int port)
        {
            listener.Prefixes.Add(string.Format("http://{0}:{1}/", address, port));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                XmlDocument request = new XmlDocument();
                request.XmlResolver = null;
                request.Load(new StreamReader(context.Request.InputStream, Encoding.UTF8));
                byte[] answer = Encoding.UTF8.GetBytes(Handle(request.DocumentElement, context.Request.RemoteEndPoint.Address.ToString()).ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private XElement Handle(XmlElement request, string ip)
        {
            XmlElement trader;
            if (!accounts.TryGetValue(Value(request, "UserID"), out trader))
                return Answer(1, "交易员不存在");
            switch (request.GetAttribute("Name"))
            {
                case "Logon":
                    if (Value(request, "Password") != trader.GetAttribute("LoginPassword"))
                        return Answer(2, "密码错误");
                    XElement answer = Answer(0, "登录成功");
                    answer.Add(new XElement("LastTime", trader.GetAttribute("LastTime")), new XElement("LastIP", trader.GetAttribute("LastIP")),
                        new XElement("ChgPWD", trader.HasAttribute("LastTime") ? "0" : "1"), new XElement("Identity", trader.GetAttribute("Identity")));
                    trader.SetAttribute("LastTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    trader.SetAttribute("LastIP", ip);
                    trader.SetAttribute("Online", "1");
                    return answer;
                case "AgencyLogon":
                    if (Value(request, "AgencyNo") != trader.GetAttribute("AgencyNo") || Value(request, "AgencyPhonePassword") != trader.GetAttribute("AgencyPhonePassword"))
                        return Answer(3, "代理编号或电话密码错误");
                    trader.SetAttribute("Online", "1");
                    return Answer(0, "代理登录成功");
                case "CheckUser":
                    return trader.GetAttribute("Online") == "1" ? Answer(0, "已登录") : Answer(4, "交易员未登录");
                case "Logoff":
                    if (trader.GetAttribute("Online") != "1")
                        return Answer(4, "交易员未登录");
                    trader.RemoveAttribute("Online");
                    return Answer(0, "注销成功");
                case "ChangePwd":
                    string passwordName = Value(request, "PasswordType") == "1" ? "TraderPassword" : "LoginPassword";
                    if (Value(request, "OldPassword") != trader.GetAttribute(passwordName))
                        return Answer(5, "原密码错误");
                    trader.SetAttribute(passwordName, Value(request, "NewPassword"));
                    return Answer(0, "密码已修改");
            }
            return Answer(9, "未知请求");
        }

        private static string Value(XmlElement request, string name)
        {
            XmlNode node = request.SelectSingleNode(name);
            return node == null ? string.Empty : node.InnerText;
        }

        private static XElement Answer(long retCode, string retMessage)
        {
            return new XElement("Response", new XElement("RetCode", retCode), new XElement("RetMessage", retMessage));
        }
    }
}

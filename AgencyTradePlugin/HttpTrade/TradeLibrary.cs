/*
 * Turns each trade call into one XML exchange. The public methods only choose a request name and a
 * response type. Send builds the request document from the request object's properties, posts it
 * to CommunicationUrl with one shared WebClient, and copies the answer's child nodes onto a new
 * response object by property name. Initialize must run before any request, because it creates
 * that WebClient and gives it UTF-8 encoding and the XML content type; Dispose releases it.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using MELNOTOR.Log;
using TradeInterface.Zenvovel.DataVO;

namespace HttpTrade.Zenvovel.MEBS.Lib
{
    /// <summary>
    /// 通讯对象：每个请求是一个小的XML文档，用HTTP POST发给交易服务器，再由应答XML构造应答对象
    /// </summary>
    public class TradeLibrary
    {
        /// <summary>
        /// Null until Initialize runs, and every request method goes through it.
        /// </summary>
        private WebClient webClient;

        public string CommunicationUrl { get; set; }
        public string SafeCommunicationUrl { get; set; }
        public bool IsWriteLog { get; set; }

        public void Initialize()
        {
            webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
        }

        public LogonResponseVO Logon(LogonRequestVO req)
        {
            return Send<LogonResponseVO>("Logon", req);
        }

        public ResponseVO AgencyLogon(AgencyLogonRequestVO req)
        {
            return Send<ResponseVO>("AgencyLogon", req);
        }

        public ResponseVO ChangePwd(ChgPwdRequestVO req)
        {
            return Send<ResponseVO>("ChangePwd", req);
        }

        public ResponseVO CheckUser(string userId)
        {
            // An anonymous object works here because Send reads only its public properties; this
            // gives a single UserID child node.
            return Send<ResponseVO>("CheckUser", new { UserID = userId });
        }

        public ResponseVO Logoff(string userId)
        {
            return Send<ResponseVO>("Logoff", new { UserID = userId });
        }

        public void Dispose()
        {
            webClient.Dispose();
        }

        #region 收发
        /// <summary>
        /// 请求：&lt;Request Name="名称"&gt;每个属性一个子节点&lt;/Request&gt;；应答：&lt;Response&gt;与应答对象属性同名的子节点&lt;/Response&gt;
        /// </summary>
        private T Send<T>(string name, object request) where T : ResponseVO, new()
        {
            XmlDocument xmlRequest = new XmlDocument();
            XmlElement root = xmlRequest.CreateElement("Request");
            root.SetAttribute("Name", name);
            xmlRequest.AppendChild(root);
            // Every public property becomes a child element named after it. Convert.ToString turns
            // a null value into an empty string, so a null Password is still sent as an empty
            // Password element.
            foreach (PropertyInfo property in request.GetType().GetProperties())
                root.AppendChild(xmlRequest.CreateElement(property.Name)).InnerText = Convert.ToString(property.GetValue(request, null));

            if (IsWriteLog)
                Logger.wirte(MsgType.OtherMsg, "发送请求：" + name + " " + CommunicationUrl);
            // UploadString sends a POST and throws a WebException when the server cannot be
            // reached or answers with an HTTP error; nothing here catches it, so the caller gets
            // the exception.
            string answer = webClient.UploadString(CommunicationUrl, xmlRequest.OuterXml);
            if (IsWriteLog)
                Logger.wirte(MsgType.OtherMsg, "收到应答：" + answer);

            XmlDocument xmlResponse = new XmlDocument();
            // With no resolver, the answer cannot make the parser load external DTDs or entities.
            xmlResponse.XmlResolver = null;
            xmlResponse.LoadXml(answer);
            T response = new T();
            // Only properties that have a matching node are set; the rest keep their defaults, so
            // an error answer holding only RetCode and RetMessage leaves LastTime null and
            // Identity at A.
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                // A bare name selects only direct children of the root, whatever the root element
                // is called.
                XmlNode node = xmlResponse.DocumentElement.SelectSingleNode(property.Name);
                // Non-enum values go through Convert.ChangeType, so RetCode text "0" becomes 0L;
                // text that does not parse to the property type throws instead of being skipped.
                if (node != null)
                    property.SetValue(response, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, node.InnerText) : Convert.ChangeType(node.InnerText, property.PropertyType), null);
            }
            return response;
        }
        #endregion
    }
}

/*
 * Builds a list of server addresses from the XML file TradePlugin.xml, choosing the environment
 * section named by the "Systems" section of the static GainConfiguration. ReadXMLOperation is a
 * lazily created singleton whose constructor does all parsing, so GainConfiguration must be
 * assigned before the first GetInstance call; otherwise the resulting exception is logged and the
 * list stays empty. Each parsed server becomes an IPAderrssInfo appended to the public
 * ipAdreessInfoList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Xml;
using PluginInterface;
using System.Data;
using System.Windows.Forms;
using System.Collections.Concurrent;
using ToolsLibrary.util;

namespace NetSetWork
{
    public class ReadXMLOperation
    {
        /// <summary>
        /// 读取插件配置文件
        /// </summary>
        public static Configuration GainConfiguration = null;

        #region 声明变量

        DataTable xmlDt;

        #endregion

        #region 单例模式

        private static volatile ReadXMLOperation readXMLOperation = null;

        /// <summary>
        /// Double-checked locking: the volatile field plus the second null check under the lock
        /// ensure that concurrent first callers create only one instance, and later calls skip the
        /// lock.
        /// </summary>
        public static ReadXMLOperation GetInstance()
        {
            if (readXMLOperation == null)
            {//双检查
                lock (typeof(ReadXMLOperation))
                {//互斥锁定
                    if (readXMLOperation == null)
                    {
                        try
                        {
                            readXMLOperation = new ReadXMLOperation();
                        }
                        catch (Exception ex)
                        {
                            
                        }
                    }
                }
            }
            return readXMLOperation;
        }

        #endregion

        #region 声明变量

       

        /// <summary>
        /// A relative name, so XmlDocument.Load resolves it against the process's current working
        /// directory.
        /// </summary>
        private string ServerSetXML = "TradePlugin.xml";

        /// <summary>
        /// Only appended to; calling InitServerSetXml again adds every server a second time.
        /// </summary>
        public List<IPAderrssInfo> ipAdreessInfoList = new List<IPAderrssInfo>();

        #endregion

         #region 初始化方法

        /// <summary>
        /// 初始化构造函数，解析插件需要的配置信息
        /// </summary>
        public ReadXMLOperation()
        {
            InitServerSetXml();
        }

     

        #region 服务器信息

        public void InitServerSetXml()
        {
            // Any failure, including a missing file, node or attribute, is written to the log,
            // leaving ipAdreessInfoList with the servers added before the error, possibly none.
            try
            {
                XmlDocument Xmldoc = new XmlDocument();
                Xmldoc.Load(ServerSetXML);
                XmlElement rootNode = (XmlElement)Xmldoc.SelectSingleNode("Root");

                Hashtable systemSet = GainConfiguration.getSection("Systems");

                // The environment key starts as "DefaultEnvironment" and is replaced by
                // CurEnvironmentKey when that setting is present.
                String dealFrontKey = "DefaultEnvironment";
                if (systemSet["CurEnvironmentKey"] != null)
                {
                    dealFrontKey = (String)systemSet["CurEnvironmentKey"];
                }
                #region 检查dealfrontkey
                Boolean exists = false;
                // Envrionment holds '|'-separated pairs, and the part after each pair's first ':'
                // is the key. For "A:Env1|B:Env2", the keys are Env1 and Env2, so
                // CurEnvironmentKey "Env2" is kept. A pair without ':' throws and ends parsing.
                String environments = systemSet["Envrionment"].ToString();
                String[] environmentPairs = environments.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String s in environmentPairs)
                {
                    String environmentKey = s.Split(new char[] { ':' })[1];
                    if (dealFrontKey.Equals(environmentKey))
                    {
                        exists = true;
                        break;
                    }
                }
                // An unknown key falls back to the default section instead of reading a node that
                // may not exist.
                if (!exists)
                {
                    dealFrontKey = "DefaultEnvironment";
                }
                #endregion
                //允许最大连接数(暂时没用)
                if (rootNode != null)
                {
                    //选择相应的交易环境配置节点，然后读取其孩子节点里面的内容
                    XmlElement eSection = (XmlElement)rootNode.SelectSingleNode(String.Format("{0}/ConfigInfo", dealFrontKey));


                    //允许最大连接数 未使用
                    string AllowMaxConnctions = "1";
                    if (eSection.SelectSingleNode("AllServer") != null)
                    {
                        AllowMaxConnctions = eSection.SelectSingleNode("AllServer").InnerText.Trim();
                    }
                    //解析处赌具有的服务器信息
                    string ServerIntfo = "AllServer";
                    if (eSection.SelectSingleNode("AllServer/ServerIntfos") != null)
                    {
                        ServerIntfo = eSection.SelectSingleNode("AllServer/ServerIntfos").InnerText.Trim();
                    }

                    //解析各类服务器的地址
                    XmlNode AllServerNode = eSection.SelectSingleNode("AllServer");
                    // Each child of AllServer is one server group whose Type attribute is copied
                    // onto every server in it; a child without that attribute throws.
                    foreach (XmlNode ServerTypeNode in AllServerNode.ChildNodes)
                    {
                        string serverType = ServerTypeNode.Attributes["Type"].Value;
                        // Starts from the second child: with three children, only children 1 and 2
                        // become entries, and the first child is never read.
                        for (int i = 0; i < ServerTypeNode.ChildNodes.Count - 1; i++)
                        {
                            // The cast requires every read child to be an element; a comment or
                            // text node here throws.
                            XmlElement serverInfoNode = (XmlElement)ServerTypeNode.ChildNodes[i + 1];

                            IPAderrssInfo IPAderrssItem = new IPAderrssInfo();
                            IPAderrssItem.Type = serverType;
                            IPAderrssItem.ipName = serverInfoNode.SelectSingleNode("ServerName").InnerText;
                            IPAderrssItem.ipAdreess = serverInfoNode.SelectSingleNode("IPAddress").InnerText;
                            // The port comes from SafePort.
                            IPAderrssItem.port = Tools.StrToInt(serverInfoNode.SelectSingleNode("SafePort").InnerText);
                            ipAdreessInfoList.Add(IPAderrssItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MELNOTOR.Log.Logger.wirte(MELNOTOR.Log.MsgType.Error, "读取服务器信息失败：" + ex.Message);
            }
        }

        #endregion
        #endregion
    }

    #region IP地址类

    /// <summary>
    /// Holds one server read from the XML; ms starts at -1 and line at "---".
    /// </summary>
    public class IPAderrssInfo
    {
        public string ipName = string.Empty;
        public string ipAdreess = string.Empty;
        public int port;

        public int ms = -1;
        public string line = "---";
        public string Type;
    }

    #endregion
}

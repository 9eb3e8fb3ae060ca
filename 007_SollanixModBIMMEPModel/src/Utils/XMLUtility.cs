/*
 * Writes typed values into XML attributes and reads them back, falling back to a default on any
 * failure, and gets or sets the text of child elements under a "globalconfigration" root in an XML
 * file. Booleans are written as lower-case "true"/"false", and the bool reader compares
 * case-insensitively, so they round-trip. Numbers are written with ToString and read with Parse,
 * which both use the current culture. The file methods load the whole document on every call, and
 * the setter saves it back only when the target element already exists.
 */
using System;
using Autodesk.Revit.DB;
using System.IO;
using System.Xml;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// XML操作工具类
    /// </summary>
    public class XMLUtility 
    {

        #region 生成Xml元素属性子节点值

        /// <summary>
        /// 生成Xml元素属性子节点值
        /// </summary>
        /// <param name="xmlDoc">XmlDocument文档</param>
        /// <param name="strKey">XmlNode属性</param>
        /// <param name="strValue">bool值</param>
        /// <param name="xmlNode">要附加到的元素节点</param>
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, bool strValue, XmlElement xmlNode)
        {
            XmlAttribute xmlAttr = xmlDoc.CreateAttribute(strKey);
            // The lower-case text is matched by the bool GetAttributeValue overload through
            // ToUpper, so a written value reads back unchanged.
            xmlAttr.Value = strValue ? "true" : "false";
            xmlNode.Attributes.Append(xmlAttr);
        }

        /// <summary>
        /// 生成Xml元素属性子节点值
        /// </summary>
        /// <param name="xmlDoc">XmlDocument文档</param>
        /// <param name="strKey">XmlNode属性</param>
        /// <param name="strValue">double值</param>
        /// <param name="xmlNode">要附加到的元素节点</param>
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, double strValue, XmlElement xmlNode)
        {
            XmlAttribute xmlAttr = xmlDoc.CreateAttribute(strKey);
            // Culture-dependent formatting: 1.5 becomes "1,5" under a culture that uses a comma
            // separator, and Double.Parse in the reader expects the same form.
            xmlAttr.Value = strValue.ToString();
            xmlNode.Attributes.Append(xmlAttr);
        }

        /// <summary>
        /// 生成Xml元素属性子节点值
        /// </summary>
        /// <param name="xmlDoc">XmlDocument文档</param>
        /// <param name="strKey">XmlNode属性</param>
        /// <param name="strValue">int值</param>
        /// <param name="xmlNode">要附加到的元素节点</param>
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, int strValue, XmlElement xmlNode)
        {
            XmlAttribute xmlAttr = xmlDoc.CreateAttribute(strKey);
            xmlAttr.Value = strValue.ToString();
            xmlNode.Attributes.Append(xmlAttr);
        }

        /// <summary>
        /// 生成Xml元素属性子节点值
        /// </summary>
        /// <param name="xmlDoc">XmlDocument文档</param>
        /// <param name="strKey">XmlNode属性</param>
        /// <param name="strValue">string值</param>
        /// <param name="xmlNode">要附加到的元素节点</param>
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, string strValue, XmlElement xmlNode)
        {
            XmlAttribute xmlAttr = xmlDoc.CreateAttribute(strKey);
            xmlAttr.Value = strValue;
            xmlNode.Attributes.Append(xmlAttr);
        }
        #endregion

        #region 操作Xml文件
        /// <summary>
        /// 获取XML属性值
        /// </summary>
        /// <param name="fileFullName">XML文件路径</param>
        /// <param name="attrName">属性名</param>
        /// <returns>属性值</returns>
        public static string GetAttributeValue(string fileFullName, string attrName)
        {
            // A missing file, a load or parse error and a missing element all return empty string,
            // so callers cannot tell these cases apart.
            if (!File.Exists(fileFullName))
            {
                return string.Empty;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fileFullName);
                // The path is relative to the document node, so the root must be named exactly
                // "globalconfigration" and attrName names a child element, not an attribute;
                // attrName "Height" reads <globalconfigration><Height>…</Height>.
                XmlNode node = xmlDoc.SelectSingleNode("globalconfigration/" + attrName);
                if (node != null)
                {
                    return node.InnerText;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取节点属性值
        /// </summary>
        /// <param name="nodeElement">节点</param>
        /// <param name="attName">属性名</param>
        /// <param name="defaultValue">异常默认值</param>
        /// <returns>属性值</returns>
        public static bool GetAttributeValue(XmlElement nodeElement, string attName, bool defaultValue = false)
        {
            try
            {
                // A missing attribute makes the indexer return null and .Value throw, which falls
                // to defaultValue; present text such as "1" or "yes" yields false rather than the
                // default.
                return nodeElement.Attributes[attName].Value.ToUpper().Equals("TRUE");
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取节点属性值
        /// </summary>
        /// <param name="nodeElement">节点</param>
        /// <param name="attName">属性名</param>
        /// <param name="defaultValue">异常默认值</param>
        /// <returns>属性值</returns>
        public static double GetAttributeValue(XmlElement nodeElement, string attName, double defaultValue = 0)
        {
            try
            {
                // Both a missing attribute and unparsable text such as "abc" return defaultValue,
                // which is 0 unless given.
                return Double.Parse(nodeElement.Attributes[attName].Value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取节点属性
        /// </summary>
        /// <param name="nodeElement">节点</param>
        /// <param name="attName">属性名</param>
        /// <param name="defaultValue">异常默认值</param>
        /// <returns>属性值</returns>
        public static int GetAttributeValue(XmlElement nodeElement, string attName, int defaultValue = 0)
        {
            try
            {
                // Text with a fraction, such as "3.5", or a value beyond the Int32 range fails to
                // parse and returns defaultValue.
                return Int32.Parse(nodeElement.Attributes[attName].Value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取节点属性值
        /// </summary>
        /// <param name="nodeElement">节点</param>
        /// <param name="attName">属性名</param>
        /// <param name="defaultValue">异常默认值</param>
        /// <returns>属性值</returns>
        public static string GetAttributeValue(XmlElement nodeElement, string attName, string defaultValue = "")
        {
            try
            {
                // The value is returned as written; only a missing attribute falls back to
                // defaultValue.
                return nodeElement.Attributes[attName].Value;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 修改XML属性值
        /// </summary>
        /// <param name="fileFullName">XML文件路径</param>
        /// <param name="attrName">属性名</param>
        /// <param name="value">属性值</param>
        /// <returns>操作是否成功</returns>
        public static bool SetAttributeValue(string fileFullName, string attrName, string value)
        {
            // The file is never created here; it must already exist.
            if (!File.Exists(fileFullName))
            {
                return false;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fileFullName);
                // The same root-relative lookup as the string getter, so reads and writes address
                // the same element.
                XmlNode node = xmlDoc.SelectSingleNode("globalconfigration/" + attrName);
                if (node != null)
                {
                    // Setting InnerText replaces any child content of the element with the plain
                    // text value.
                    node.InnerText = value;
                    // The whole document is rewritten, and a save failure is caught below and
                    // reported as false.
                    xmlDoc.Save(fileFullName);
                    return true;
                }
                // A missing element is not created, so only keys already present in the file can
                // be set.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}

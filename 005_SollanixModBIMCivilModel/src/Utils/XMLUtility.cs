/*
 * Helpers that write typed attributes onto XmlElements, read them back with a fallback default,
 * and read or replace the text of the first element with a given name in an XML file. The add
 * overloads turn bool, double and int into text that the matching readers parse back: bools as
 * lowercase true or false, numbers by ToString and Parse under the current culture. The readers
 * and the file methods catch every exception and turn any failure into the default, an empty
 * string or false.
 */
using System;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;
namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// xml操作辅助类
    /// </summary>
    public class XMLUtility
    {
        #region 添加属性
        /// <summary>
        /// 添加xml节点属性
        /// </summary>
        /// <param name="xmlDoc">XML对象</param>
        /// <param name="strKey">属性名</param>
        /// <param name="strValue">属性值</param>
        /// <param name="xmlNode">元素节点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, bool strValue, XmlElement xmlNode)
        {
            // CreateAttribute ties the attribute to xmlDoc, so xmlNode must belong to xmlDoc;
            // appending a name that already exists replaces the old attribute instead of adding a
            // second one.
            XmlAttribute newAttribute = xmlDoc.CreateAttribute(strKey);
            newAttribute.Value = strValue ? "true" : "false";
            xmlNode.Attributes.Append(newAttribute);
        }
        /// <summary>
        /// 添加xml节点属性
        /// </summary>
        /// <param name="xmlDoc">XML对象</param>
        /// <param name="strKey">属性名</param>
        /// <param name="strValue">属性值</param>
        /// <param name="xmlNode">元素节点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, double strValue, XmlElement xmlNode)
        {
            XmlAttribute newAttribute = xmlDoc.CreateAttribute(strKey);
            // ToString uses the current culture, so 1.5 may be written as 1,5; the double reader
            // parses under the same culture.
            newAttribute.Value = strValue.ToString();
            xmlNode.Attributes.Append(newAttribute);
        }

        /// <summary>
        /// 添加xml节点属性
        /// </summary>
        /// <param name="xmlDoc">XML对象</param>
        /// <param name="strKey">属性名</param>
        /// <param name="strValue">属性值</param>
        /// <param name="xmlNode">元素节点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, int strValue, XmlElement xmlNode)
        {
            XmlAttribute newAttribute = xmlDoc.CreateAttribute(strKey);
            newAttribute.Value = (strValue).ToString();
            xmlNode.Attributes.Append(newAttribute);
        }
        /// <summary>
        /// 添加xml节点属性
        /// </summary>
        /// <param name="xmlDoc">XML对象</param>
        /// <param name="strKey">属性名</param>
        /// <param name="strValue">属性值</param>
        /// <param name="xmlNode">元素节点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddXmlAttribute(XmlDocument xmlDoc, string strKey, string strValue, XmlElement xmlNode)
        {
            XmlAttribute newAttribute = xmlDoc.CreateAttribute(strKey);
            newAttribute.Value = strValue;
            xmlNode.Attributes.Append(newAttribute);
        }
        #endregion
        #region 读取属性值
        /// <summary>
        /// 读取元素的节点属性值，如果为空不会报错。
        /// </summary>
        /// <param name="fileFullName">文件名称</param>
        /// <param name="attrName">属性名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAttributeValue(string fileFullName, string attrName)
        {
            // A missing file gives an empty string, as do a missing element and any load or XPath
            // error, so an empty result cannot be told apart from an element with empty text.
            if (File.Exists(fileFullName) == false)
                return string.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileFullName);
                // The XPath //attrName selects the first element of that name at any depth, and
                // its InnerText, the joined text of all its descendants, is returned; a name that
                // is not a valid XPath step throws and lands in the catch.
                XmlNode node = doc.SelectSingleNode("//" + attrName);
                if (node != null)
                    return node.InnerText;
                else
                    return string.Empty;
            }
            catch (Exception ex)
            {
                string emsg = ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// 读取元素的bool节点属性值，如果为空不会报错。
        /// </summary>
        /// <param name="nodeElement">元素</param>
        /// <param name="attName">属性名称</param>
        /// <param name="defaultValue">属性默认值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetAttributeValue(XmlElement nodeElement, string attName, bool defaultValue = false)
        {
            try
            {
                // A missing attribute makes the indexer yield null and the access throw, which
                // gives defaultValue; a present attribute gives true only for true in any letter
                // case, so yes or 1 give false rather than the default.
                return nodeElement.Attributes[attName].Value.ToUpper().Equals("TRUE");
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 读取元素的double节点属性值，如果为空不会报错。
        /// </summary>
        /// <param name="nodeElement">元素</param>
        /// <param name="attName">属性名称</param>
        /// <param name="defaultValue">属性默认值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetAttributeValue(XmlElement nodeElement, string attName, double defaultValue = 0)
        {
            try
            {
                // Double.Parse uses the current culture; a missing attribute, empty text or an
                // unparsable number all give defaultValue.
                return Double.Parse(nodeElement.Attributes[attName].Value);
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 读取元素的int节点属性值，如果为空不会报错。
        /// </summary>
        /// <param name="nodeElement">元素</param>
        /// <param name="attName">属性名称</param>
        /// <param name="defaultValue">属性默认值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetAttributeValue(XmlElement nodeElement, string attName, int defaultValue = 0)
        {
            try
            {
                // int.Parse rejects decimals and values outside the int range, so 2.5 or
                // 3000000000 also give defaultValue.
                return int.Parse(nodeElement.Attributes[attName].Value);
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 读取元素的string节点属性值，如果为空不会报错。
        /// </summary>
        /// <param name="nodeElement">元素</param>
        /// <param name="attName">属性名称</param>
        /// <param name="defaultValue">属性默认值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAttributeValue(XmlElement nodeElement, string attName, string defaultValue = "")
        {
            try
            {
                // Only a missing attribute or a null element gives defaultValue; a present but
                // empty attribute returns an empty string.
                return nodeElement.Attributes[attName].Value;
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }
        #endregion
        #region 写入属性
        /// <summary>
        /// 设置元素的节点属性值
        /// </summary>
        /// <param name="fileFullName">文件名称</param>
        /// <param name="attrName">属性名称</param>
        /// <param name="value">值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetAttributeValue(string fileFullName, string attrName, string value)
        {
            // Returns false for a missing file, a missing element or any load, XPath or save
            // error; on success the file is rewritten in place.
            if (File.Exists(fileFullName) == false)
                return false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileFullName);
                XmlNode node = doc.SelectSingleNode("//" + attrName);
                if (node != null)
                {
                    // Setting InnerText replaces every child node of the element with one text
                    // node, so nested elements under it are lost before the whole document is
                    // saved back to the same path.
                    node.InnerText = value;
                    doc.Save(fileFullName);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                string emsg = ex.Message;
                return false;
            }
        }
        #endregion
    }
}

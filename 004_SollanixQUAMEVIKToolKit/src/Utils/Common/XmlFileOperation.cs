using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// XML File Operation
    /// </summary>
    public static class XmlFileOperation
    {
        /// <summary>
        /// Only the first child is checked, which may be a text, comment or whitespace node; its
        /// Attributes is then null and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ChildHasAttribute(XmlNode xmlNode, String attriName)
        {
            bool result = false;
            // A node with no children gives false without touching FirstChild.
            if (xmlNode.HasChildNodes && (xmlNode.FirstChild.Attributes != null))
            {
                foreach (XmlAttribute aa in xmlNode.FirstChild.Attributes)
                {
                    if (aa.Name == attriName)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ClearXmlNodeAttributeValue(XmlDocument xmlDocument, XmlNode xmlNode, String attributeName)
        {
            bool result = false;
            // Clearing sets the value to empty but keeps the attribute on the node, unlike
            // RemoveXmlNodeAttribute.
            if ((xmlDocument != null) && (xmlNode != null) && (xmlNode.Attributes != null) && (!String.IsNullOrEmpty(attributeName)))
            {
                var xmlAttribute = xmlNode.Attributes.GetNamedItem(attributeName);
                if (xmlAttribute != null)
                {
                    // True means the attribute existed, whatever its earlier value was.
                    result = true;
                    xmlAttribute.Value = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Create XML document
        /// </summary>
        /// <param name="xmlFilePath">XML file path</param>
        /// <param name="rootNodeName">Root node name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlDocument CreateXmlDocument(String xmlFilePath, String rootNodeName)
        {
            // Returns null only when the path is null or empty; the document is built in memory
            // and not saved here.
            XmlDocument result = null;
            if (!String.IsNullOrEmpty(xmlFilePath))
            {
                // For a bare file name, the directory part is empty, and the existence check and
                // creation are then skipped through the empty catch.
                String directoryPath = System.IO.Path.GetDirectoryName(xmlFilePath);
                if (!System.IO.Directory.Exists((directoryPath)))
                {
                    // Failures to create the directory are swallowed, so the error surfaces later
                    // when the document is saved.
                    try
                    {
                        System.IO.Directory.CreateDirectory((directoryPath));
                    }
                    catch
                    {
                    }
                }

                result = new XmlDocument();
                if (result != null)
                {
                    XmlDeclaration xmlDeclaration = result.CreateXmlDeclaration("1.0", "UTF-8", null);
                    if (xmlDeclaration != null)
                    {
                        result.AppendChild(xmlDeclaration);
                    }

                    // Without a root name the document holds only the declaration.
                    if (!String.IsNullOrEmpty(rootNodeName))
                    {
                        XmlElement xmlElement = result.CreateElement(rootNodeName);
                        if (xmlElement != null)
                        {
                            result.AppendChild(xmlElement);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Create XML file
        /// </summary>
        /// <param name="xmlFilePath">XML file path</param>
        /// <param name="rootNodeName">Root node name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateXmlFile(String xmlFilePath, String rootNodeName)
        {
            bool result = false;
            // The file is written only when the document was built, so a null or empty path
            // returns false without touching the disk.
            var xmlDocument = CreateXmlDocument(xmlFilePath, rootNodeName);
            if (xmlDocument != null)
            {
                try
                {
                    // Save overwrites an existing file at this path, and any IO or access error
                    // becomes a false result.
                    xmlDocument.Save(xmlFilePath);
                    result = true;
                }
                catch
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Create XmlNode by node name
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="nodeName">NodeName</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode CreateXmlNodeByNodeName(XmlDocument xmlDocument, XmlNode parentXmlNode, String nodeName)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (parentXmlNode != null) && (!String.IsNullOrEmpty(nodeName)))
            {
                // The element is always appended, even when a child with the same name already
                // exists.
                XmlElement newXmlElement = xmlDocument.CreateElement(nodeName);
                if (newXmlElement != null)
                {
                    parentXmlNode.AppendChild(newXmlElement);
                    result = newXmlElement;
                }
            }
            return result;
        }

        /// <summary>
        /// Create XmlNode by node path
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode CreateXmlNodeByNodePath(XmlDocument xmlDocument, XmlNode parentXmlNode, String xPath)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (!String.IsNullOrEmpty(xPath)))
            {
                XmlNode tempXmlNode = parentXmlNode;
                if (tempXmlNode == null)
                {
                    tempXmlNode = xmlDocument;
                }

                if (tempXmlNode != null)
                {
                    // The path is split on '/', and empty segments from leading, trailing or
                    // doubled slashes are skipped, as in the write-by-path walk.
                    var nodePathArray = xPath.Split('/');
                    int nodePathArrayLength = nodePathArray.GetLength(0);
                    for (int i = 0; i < nodePathArrayLength; i++)
                    {
                        String nodeName = nodePathArray[i];
                        if (!(String.IsNullOrEmpty(nodeName)))
                        {
                            // A missing intermediate segment is created and the walk continues
                            // from it, so later segments are also created below the new element.
                            bool createXmlNode = false;
                            // Every segment but the last reuses an existing child when one exists,
                            // while the last segment is always appended as a new element, so
                            // calling this twice with "a/b" leaves one a holding two b children.
                            if (i < (nodePathArrayLength - 1))
                            {
                                var oldXmlNode = tempXmlNode.SelectSingleNode(nodeName);
                                if (oldXmlNode == null)
                                {
                                    createXmlNode = true;
                                }
                                else
                                {
                                    tempXmlNode = oldXmlNode;
                                }
                            }
                            else
                            {
                                createXmlNode = true;
                            }

                            if (createXmlNode)
                            {
                                var xmlElement = xmlDocument.CreateElement(nodeName);
                                if (xmlElement != null)
                                {
                                    tempXmlNode.AppendChild(xmlElement);
                                    tempXmlNode = xmlElement;
                                }
                            }
                        }
                    }
                }

                // When no segment was created or found, the starting node, which may be the
                // document itself, is returned unchanged.
                result = tempXmlNode;
            }
            return result;
        }

        /// <summary>
        /// Find Single XmlNode by node path
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xPath">Xpath</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindSingleXmlNodeByNodePath(XmlDocument xmlDocument, String xPath)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (!String.IsNullOrEmpty(xPath)))
            {
                // Only the first node in document order is returned; null when nothing matches or
                // the inputs are null or empty.
                result = xmlDocument.SelectSingleNode(xPath);
            }
            return result;
        }

        /// <summary>
        /// Find Single XmlNode by node path
        /// </summary>
        /// <param name="parentNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindSingleXmlNodeByNodePath(XmlNode parentNode, String xPath)
        {
            XmlNode result = null;
            if ((parentNode != null) && (!String.IsNullOrEmpty(xPath)))
            {
                result = parentNode.SelectSingleNode(xPath);
            }
            return result;
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlDocument xmlDocument, String xPath, String attributeName, String attributeValue)
        {
            return FindXmlNodeByNodePath(xmlDocument, xPath, attributeName, attributeValue, false);
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <param name="inverse">Whether to inverse the search order</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlDocument xmlDocument, String xPath, String attributeName, String attributeValue, bool inverse)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (!String.IsNullOrEmpty(xPath)) && (!String.IsNullOrEmpty(attributeName)) && (!String.IsNullOrEmpty(attributeValue)))
            {
                // All matches are gathered first, and then the first one in document order, or the
                // last when inverse is set, whose attribute equals the value is returned.
                var xmlNodeList = xmlDocument.SelectNodes(xPath);
                if (xmlNodeList != null)
                {
                    if (inverse)
                    {
                        for (int i = xmlNodeList.Count - 1; i >= 0; i--)
                        {
                            var tempXmlNode = xmlNodeList[i];
                            // The comparison is ordinal and case-sensitive, and nodes without the
                            // attribute read null and never match, because attributeValue must be
                            // non-empty.
                            if ((tempXmlNode != null) && (ReadXmlNodeAttributeValue(tempXmlNode, attributeName) == attributeValue))
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (XmlNode tempXmlNode in xmlNodeList)
                        {
                            if ((tempXmlNode != null) && (ReadXmlNodeAttributeValue(tempXmlNode, attributeName) == attributeValue))
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="parentNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlNode parentNode, String xPath, String attributeName, String attributeValue)
        {
            return FindXmlNodeByNodePath(parentNode, xPath, attributeName, attributeValue, false);
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="parentNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <param name="inverse">Whether to inverse the search order</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlNode parentNode, String xPath, String attributeName, String attributeValue, bool inverse)
        {
            XmlNode result = null;
            if ((parentNode != null) && (!String.IsNullOrEmpty(xPath)) && (!String.IsNullOrEmpty(attributeName)) && (!String.IsNullOrEmpty(attributeValue)))
            {
                // Same search as the document overload, but the XPath is evaluated relative to
                // parentNode, so a path starting with '/' still searches from the document root.
                var xmlNodeList = parentNode.SelectNodes(xPath);
                if (xmlNodeList != null)
                {
                    if (inverse)
                    {
                        for (int i = xmlNodeList.Count - 1; i >= 0; i--)
                        {
                            var tempXmlNode = xmlNodeList[i];
                            if ((tempXmlNode != null) && (ReadXmlNodeAttributeValue(tempXmlNode, attributeName) == attributeValue))
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (XmlNode tempXmlNode in xmlNodeList)
                        {
                            if ((tempXmlNode != null) && (ReadXmlNodeAttributeValue(tempXmlNode, attributeName) == attributeValue))
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlDocument xmlDocument, String xPath, List<String> attributeNameList, List<String> attributeValueList)
        {
            return FindXmlNodeByNodePath(xmlDocument, xPath, attributeNameList, attributeValueList, false);
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <param name="inverse">Whether to inverse the search order</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlDocument xmlDocument, String xPath, List<String> attributeNameList, List<String> attributeValueList, bool inverse)
        {
            XmlNode result = null;
            // The name and value lists are paired by index and must have the same non-zero length,
            // or the search returns null.
            if ((xmlDocument != null) && (!String.IsNullOrEmpty(xPath)) && (attributeNameList != null) && (attributeValueList != null) && (attributeNameList.Count == attributeValueList.Count) && (attributeNameList.Count > 0))
            {
                var xmlNodeList = xmlDocument.SelectNodes(xPath);
                if (xmlNodeList != null)
                {
                    if (inverse)
                    {
                        for (int i = xmlNodeList.Count - 1; i >= 0; i--)
                        {
                            var tempXmlNode = xmlNodeList[i];
                            // Every named attribute must equal its paired value; list entries with
                            // an empty name are ignored.
                            bool tempXmlNodeAttributeListIdentical = XmlNodeAttributeListIdentical(tempXmlNode, attributeNameList, attributeValueList);
                            if (tempXmlNodeAttributeListIdentical)
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (XmlNode tempXmlNode in xmlNodeList)
                        {
                            bool tempXmlNodeAttributeListIdentical = XmlNodeAttributeListIdentical(tempXmlNode, attributeNameList, attributeValueList);
                            if (tempXmlNodeAttributeListIdentical)
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="parentNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlNode parentNode, String xPath, List<String> attributeNameList, List<String> attributeValueList)
        {
            return FindXmlNodeByNodePath(parentNode, xPath, attributeNameList, attributeValueList, false);
        }

        /// <summary>
        /// Find XmlNode by node path
        /// </summary>
        /// <param name="parentNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <param name="inverse">Whether to inverse the search order</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode FindXmlNodeByNodePath(XmlNode parentNode, String xPath, List<String> attributeNameList, List<String> attributeValueList, bool inverse)
        {
            XmlNode result = null;
            if ((parentNode != null) && (!String.IsNullOrEmpty(xPath)) && (attributeNameList != null) && (attributeValueList != null) && (attributeNameList.Count == attributeValueList.Count) && (attributeNameList.Count > 0))
            {
                var xmlNodeList = parentNode.SelectNodes(xPath);
                if (xmlNodeList != null)
                {
                    if (inverse)
                    {
                        for (int i = xmlNodeList.Count - 1; i >= 0; i--)
                        {
                            var tempXmlNode = xmlNodeList[i];
                            bool tempXmlNodeAttributeListIdentical = XmlNodeAttributeListIdentical(tempXmlNode, attributeNameList, attributeValueList);
                            if (tempXmlNodeAttributeListIdentical)
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (XmlNode tempXmlNode in xmlNodeList)
                        {
                            bool tempXmlNodeAttributeListIdentical = XmlNodeAttributeListIdentical(tempXmlNode, attributeNameList, attributeValueList);
                            if (tempXmlNodeAttributeListIdentical)
                            {
                                result = tempXmlNode;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// xmlNode must not be null and must have an attribute collection, since Attributes is
        /// enumerated without a check; names are compared exactly, including case and prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasAttribute(XmlNode xmlNode, String attriName)
        {
            bool result = false;
            foreach (XmlAttribute attribute in xmlNode.Attributes)
            {
                if (attribute.Name == attriName)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ReadXmlNodeAttributeValue(XmlNode xmlNode, String attributeName)
        {
            String result = null;
            // Returns null when the node, its attributes or the name is missing, or the attribute
            // does not exist, so callers cannot tell an absent attribute from a null node.
            if ((xmlNode != null) && (xmlNode.Attributes != null) && (!String.IsNullOrEmpty(attributeName)))
            {
                var xmlAttribute = xmlNode.Attributes.GetNamedItem(attributeName);
                if (xmlAttribute != null)
                {
                    result = xmlAttribute.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of bool type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ReadXmlNodeAttributeValueBoolean(XmlNode xmlNode, String attributeName)
        {
            bool result = false;

            // Missing, empty and unparsable values all give false; bool.TryParse accepts "true"
            // and "false" in any case, with surrounding white space.
            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            bool value;
            if ((!String.IsNullOrEmpty(stringValue)) && bool.TryParse(stringValue, out value))
            {
                result = value;
            }


            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of byte type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte? ReadXmlNodeAttributeValueByte(XmlNode xmlNode, String attributeName)
        {
            // The nullable types return null when the value is missing or fails to parse, so
            // out-of-range text such as "256" gives null rather than a wrapped value.
            byte? result = null;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            byte value;
            if ((!String.IsNullOrEmpty(stringValue)) && byte.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of DateTime type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ReadXmlNodeAttributeValueDateTime(XmlNode xmlNode, String attributeName)
        {
            // A missing or unparsable value gives DateTime.MinValue, and parsing follows the
            // current culture.
            DateTime result = DateTime.MinValue;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            DateTime value;
            if ((!String.IsNullOrEmpty(stringValue)) && DateTime.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of double type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ReadXmlNodeAttributeValueDouble(XmlNode xmlNode, String attributeName)
        {
            // A missing or unparsable value gives 0, which a caller cannot tell apart from a
            // stored 0; parsing uses the current culture, so the decimal separator depends on the
            // machine.
            double result = 0;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            double value;
            if ((!String.IsNullOrEmpty(stringValue)) && double.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of float type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float? ReadXmlNodeAttributeValueFloat(XmlNode xmlNode, String attributeName)
        {
            // A missing or unparsable value gives null; parsing uses the current culture.
            float? result = null;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            float value;
            if ((!String.IsNullOrEmpty(stringValue)) && float.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of int type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadXmlNodeAttributeValueInt(XmlNode xmlNode, String attributeName)
        {
            // A missing, unparsable or out-of-range value such as "2147483648" gives 0.
            int result = 0;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            int value;
            if ((!String.IsNullOrEmpty(stringValue)) && Int32.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of long type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ReadXmlNodeAttributeValueLong(XmlNode xmlNode, String attributeName)
        {
            // A missing, unparsable or out-of-range value gives 0.
            long result = 0;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            long value;
            if ((!String.IsNullOrEmpty(stringValue)) && Int64.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Read XmlNode attribute value of ushort type
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort? ReadXmlNodeAttributeValueUShort(XmlNode xmlNode, String attributeName)
        {
            // A value outside 0 to 65535, such as "-1" or "65536", gives null.
            ushort? result = null;

            String stringValue = ReadXmlNodeAttributeValue(xmlNode, attributeName);
            ushort value;
            if ((!String.IsNullOrEmpty(stringValue)) && ushort.TryParse(stringValue, out value))
            {
                result = value;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveSingleXmlNodeByNodePath(XmlDocument xmlDocument, String xPath)
        {
            // Only the first node matching xPath is removed; if there is no match, the null node
            // is passed on and nothing is removed.
            var xmlNode = FindSingleXmlNodeByNodePath(xmlDocument, xPath);
            var result = RemoveXmlNode(xmlNode);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveSingleXmlNodeByNodePath(XmlNode parentNode, String xPath)
        {
            var xmlNode = FindSingleXmlNodeByNodePath(parentNode, xPath);
            var result = RemoveXmlNode(xmlNode);
            return result;
        }

        /// <summary>
        /// Remove XmlNode
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveXmlNode(XmlNode xmlNode)
        {
            return RemoveXmlNode(xmlNode, false);
        }

        /// <summary>
        /// Remove XmlNode
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveXmlNode(XmlNode xmlNode, bool removeParentIfNoChildren)
        {
            // The result is true once the node has been removed from its parent.
            bool result = false;
            if (xmlNode != null)
            {
                var parentNode = xmlNode.ParentNode;
                if (parentNode != null)
                {
                    // Removing a node that has no parent, such as a detached node or the document,
                    // does nothing.
                    parentNode.RemoveChild(xmlNode);
                    result = true;

                    if (removeParentIfNoChildren)
                    {
                        // Only the immediate parent is removed when it is left empty; the removal
                        // does not climb further, and whitespace or text children keep the parent
                        // in place.
                        if ((parentNode.ChildNodes != null) && (parentNode.ChildNodes.Count == 0))
                        {
                            // A parent with no parent of its own, such as the document node, is
                            // never removed.
                            var grandParentNode = parentNode.ParentNode;
                            if (grandParentNode != null)
                            {
                                grandParentNode.RemoveChild(parentNode);
                            }
                        }
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RemoveXmlNodeAttribute(XmlDocument xmlDocument, XmlNode xmlNode, String attributeName)
        {
            // The result is true only when an attribute was removed.
            bool result = false;
            if ((xmlDocument != null) && (xmlNode != null) && (xmlNode.Attributes != null) && (!String.IsNullOrEmpty(attributeName)))
            {
                var xmlAttribute = xmlNode.Attributes.GetNamedItem(attributeName);
                if (xmlAttribute != null)
                {
                    // The attribute is removed only when GetNamedItem finds it; a missing
                    // attribute is a no-op.
                    xmlNode.Attributes.RemoveNamedItem(attributeName);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Write value to XmlNode attribute
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="attributeValue">Attribute value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WriteXmlNodeAttributeValue(XmlDocument xmlDocument, XmlNode xmlNode, String attributeName, String attributeValue)
        {
            bool result = false;
            // Nodes without an attribute collection, such as text nodes, return false without
            // writing.
            if ((xmlDocument != null) && (xmlNode != null) && (xmlNode.Attributes != null) && (!String.IsNullOrEmpty(attributeName)))
            {
                var xmlAttribute = xmlNode.Attributes.GetNamedItem(attributeName);
                if (xmlAttribute != null)
                {
                    // A write of an unchanged value returns false, so the result tells whether the
                    // document was modified.
                    if (xmlAttribute.Value != attributeValue)
                    {
                        result = true;
                        xmlAttribute.Value = attributeValue;
                    }
                }
                else
                {
                    // A missing attribute is always created, even with a null or empty value, and
                    // is appended after the node's existing attributes.
                    result = true;
                    var newXmlAttribute = xmlDocument.CreateAttribute(attributeName);
                    newXmlAttribute.Value = attributeValue;
                    xmlNode.Attributes.Append(newXmlAttribute);
                }
            }
            return result;
        }

        /// <summary>
        /// Write value to XmlNode attribute
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WriteXmlNodeAttributeValue(XmlDocument xmlDocument, XmlNode xmlNode, List<String> attributeNameList, List<String> attributeValueList)
        {
            // The result stays false here whatever the writes do.
            bool result = false;
            if ((xmlDocument != null) && (xmlNode != null) && (attributeNameList != null) && (attributeValueList != null) && (attributeNameList.Count == attributeValueList.Count) && (attributeNameList.Count > 0))
            {
                // Entries are written one by one in list order; a later duplicate name overwrites
                // the value written earlier.
                int attributeNameListCount = attributeNameList.Count;
                for (int index = 0; index < attributeNameListCount; index++)
                {
                    String attributeName = attributeNameList[index];
                    if (!String.IsNullOrEmpty(attributeName))
                    {
                        WriteXmlNodeAttributeValue(xmlDocument, xmlNode, attributeName, attributeValueList[index]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Write value to XmlNode attribute
        /// If no value is given, no write operation
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="attributeValue">Attribute value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WriteXmlNodeAttributeValueNotExistEmptyValue(XmlDocument xmlDocument, XmlNode xmlNode, String attributeName, String attributeValue)
        {
            // Returns true only when the document was changed.
            bool result = false;
            if ((xmlDocument != null) && (xmlNode != null) && (xmlNode.Attributes != null) && (!String.IsNullOrEmpty(attributeName)))
            {
                var xmlAttribute = xmlNode.Attributes.GetNamedItem(attributeName);
                if (xmlAttribute != null)
                {
                    // An existing attribute is overwritten even when the new value is null or
                    // empty; only a missing attribute is left uncreated for an empty value.
                    if (xmlAttribute.Value != attributeValue)
                    {
                        result = true;
                        xmlAttribute.Value = attributeValue;
                    }
                }
                else if (!String.IsNullOrEmpty(attributeValue))
                {
                    result = true;
                    var newXmlAttribute = xmlDocument.CreateAttribute(attributeName);
                    newXmlAttribute.Value = attributeValue;
                    xmlNode.Attributes.Append(newXmlAttribute);
                }
            }
            return result;
        }

        /// <summary>
        /// Write XmlNode by node name
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="nodeName">Node name</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodeName(XmlDocument xmlDocument, XmlNode parentXmlNode, String nodeName)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (parentXmlNode != null) && (!String.IsNullOrEmpty(nodeName)))
            {
                // nodeName is evaluated as XPath against the parent, so the first matching child
                // is reused and duplicates are never added for a plain name.
                var xmlNode = parentXmlNode.SelectSingleNode(nodeName);
                if (xmlNode == null)
                {
                    XmlElement newXmlElement = xmlDocument.CreateElement(nodeName);
                    if (newXmlElement != null)
                    {
                        parentXmlNode.AppendChild(newXmlElement);
                        // After appending, the node is found again by name; this finds the first
                        // match, which is the new element only when no earlier child matched.
                        result = parentXmlNode.SelectSingleNode(nodeName);
                    }
                }
                else
                {
                    result = xmlNode;
                }
            }
            return result;
        }

        /// <summary>
        /// Write XmlNode by node name
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="nodeName">Node name</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodeName(XmlDocument xmlDocument, XmlNode parentXmlNode, String nodeName, String attributeName, String attributeValue)
        {
            return WriteXmlNodeByNodeName(xmlDocument, parentXmlNode, nodeName, attributeName, attributeValue, false);
        }

        /// <summary>
        /// Write XmlNode by node name
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="nodeName">Node name</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodeName(XmlDocument xmlDocument, XmlNode parentXmlNode, String nodeName, String attributeName, String attributeValue, bool writeAttributeValue)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (parentXmlNode != null) && (!String.IsNullOrEmpty(nodeName)))
            {
                // The lookup needs both the attribute name and value to be non-empty; otherwise it
                // returns null and a new element is appended on every call.
                var xmlNode = FindXmlNodeByNodePath(parentXmlNode, nodeName, attributeName, attributeValue);
                if (xmlNode == null)
                {
                    XmlElement newXmlElement = xmlDocument.CreateElement(nodeName);
                    if (newXmlElement != null)
                    {
                        parentXmlNode.AppendChild(newXmlElement);
                        result = newXmlElement;

                        // Only a newly created node receives the attribute; when a match is found
                        // it is returned unchanged.
                        if (writeAttributeValue)
                        {
                            WriteXmlNodeAttributeValue(xmlDocument, result, attributeName, attributeValue);
                        }
                    }
                }
                else
                {
                    result = xmlNode;
                }
            }
            return result;
        }

        /// <summary>
        /// Write XmlNode by node name
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="nodeName">Node name</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodeName(XmlDocument xmlDocument, XmlNode parentXmlNode, String nodeName, List<String> attributeNameList, List<String> attributeValueList)
        {
            return WriteXmlNodeByNodeName(xmlDocument, parentXmlNode, nodeName, attributeNameList, attributeValueList, false);
        }

        /// <summary>
        /// Write XmlNode by node name
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="nodeName">Node name</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodeName(XmlDocument xmlDocument, XmlNode parentXmlNode, String nodeName, List<String> attributeNameList, List<String> attributeValueList, bool writeAttributeValue)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (parentXmlNode != null) && (!String.IsNullOrEmpty(nodeName)))
            {
                // Unequal list lengths or empty lists make the lookup return null, so a new
                // element is appended every time.
                var xmlNode = FindXmlNodeByNodePath(parentXmlNode, nodeName, attributeNameList, attributeValueList);
                if (xmlNode == null)
                {
                    XmlElement newXmlElement = xmlDocument.CreateElement(nodeName);
                    if (newXmlElement != null)
                    {
                        parentXmlNode.AppendChild(newXmlElement);
                        result = newXmlElement;

                        if (writeAttributeValue)
                        {
                            // The list writer skips entries whose name is empty and pairs names
                            // and values by index.
                            WriteXmlNodeAttributeValue(xmlDocument, result, attributeNameList, attributeValueList);
                        }
                    }
                }
                else
                {
                    result = xmlNode;
                }
            }
            return result;
        }

        /// <summary>
        /// Write XmlNode by node path
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodePath(XmlDocument xmlDocument, XmlNode parentXmlNode, String xPath)
        {
            // With a null parent the walk starts at the document itself, so the first segment
            // names the root element; if the document already has a different root, appending a
            // second element throws.
            XmlNode result = null;
            if ((xmlDocument != null) && (!String.IsNullOrEmpty(xPath)))
            {
                XmlNode tempXmlNode = parentXmlNode;
                if (tempXmlNode == null)
                {
                    tempXmlNode = xmlDocument;
                }

                if (tempXmlNode != null)
                {
                    // Splitting on '/' drops empty segments, so "/a/b", "a/b/" and "a//b" all walk
                    // a then b; a segment holding a predicate or an axis is still handed to
                    // CreateElement as a name.
                    String[] nodePathArray = xPath.Split('/');
                    foreach (String nodeName in nodePathArray)
                    {
                        if (!(String.IsNullOrEmpty(nodeName)))
                        {
                            // Each segment is treated as an XPath step relative to the current
                            // node, so an existing first match is reused and the path is only
                            // extended below it.
                            var xmlNode = tempXmlNode.SelectSingleNode(nodeName);
                            if (xmlNode == null)
                            {
                                XmlElement newXmlElement = xmlDocument.CreateElement(nodeName);
                                if (newXmlElement != null)
                                {
                                    tempXmlNode.AppendChild(newXmlElement);
                                    // The new element is looked up again by name rather than taken
                                    // directly, so if nodeName is an expression that the new
                                    // element does not satisfy, tempXmlNode becomes null and the
                                    // next segment throws.
                                    tempXmlNode = tempXmlNode.SelectSingleNode(nodeName);
                                }
                            }
                            else
                            {
                                tempXmlNode = xmlNode;
                            }
                        }
                    }
                }

                // When xPath holds only slashes, no segment is processed and the starting node, or
                // the document itself, is returned.
                result = tempXmlNode;
            }
            return result;
        }

        /// <summary>
        /// Write XmlNode by node path
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="xPath">Xpath</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodePath(XmlDocument xmlDocument, String xPath)
        {
            return WriteXmlNodeByNodePath(xmlDocument, null, xPath);
        }

        /// <summary>
        /// Write XmlNode by node path
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodePath(XmlDocument xmlDocument, XmlNode parentXmlNode, String xPath, String attributeName, String attributeValue)
        {
            // This overload passes xPath to the path method with writeAttributeValue false, so a
            // missing node is created without the attribute.
            return WriteXmlNodeByNodePath(xmlDocument, parentXmlNode, xPath, attributeName, attributeValue, false);
        }

        /// <summary>
        /// Write XmlNode by node path
        /// If the node does not exist, it will be automatically added
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="parentXmlNode">Parent XmlNode</param>
        /// <param name="xPath">Xpath</param>
        /// <param name="attributeName">The name of attribute list</param>
        /// <param name="attributeValue">The value of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode WriteXmlNodeByNodePath(XmlDocument xmlDocument, XmlNode parentXmlNode, String xPath, String attributeName, String attributeValue, bool writeAttributeValue)
        {
            XmlNode result = null;
            if ((xmlDocument != null) && (!String.IsNullOrEmpty(xPath)))
            {
                XmlNode xmlNode;

                if (parentXmlNode != null)
                {
                    // The lookup runs against the parent when one is given and against the whole
                    // document otherwise, and only the first node whose attribute equals
                    // attributeValue counts as a match.
                    xmlNode = FindXmlNodeByNodePath(parentXmlNode, xPath, attributeName, attributeValue);
                }
                else
                {
                    xmlNode = FindXmlNodeByNodePath(xmlDocument, xPath, attributeName, attributeValue);
                }

                // An empty attribute name or value makes the lookup return null, so a new path is
                // created on every call in that case.
                if (xmlNode == null)
                {
                    // Creation goes through CreateXmlNodeByNodePath, which always appends a new
                    // last element, so each miss adds a fresh node even when an element of that
                    // name already exists without the attribute.
                    var tempXmlNode = CreateXmlNodeByNodePath(xmlDocument, parentXmlNode, xPath);
                    if (tempXmlNode != null)
                    {
                        result = tempXmlNode;

                        // The attribute is written only on the new node; an existing match is
                        // returned as found.
                        if (writeAttributeValue)
                        {
                            WriteXmlNodeAttributeValue(xmlDocument, result, attributeName, attributeValue);
                        }
                    }
                }
                else
                {
                    result = xmlNode;
                }
            }
            return result;
        }


        /// <summary>
        /// Whether the attribute list of the Xml node is identical
        /// </summary>
        /// <param name="xmlNode">XmlNode</param>
        /// <param name="attributeNameList">The name list of attribute list</param>
        /// <param name="attributeValueList">The value list of attribute list</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool XmlNodeAttributeListIdentical(XmlNode xmlNode, List<String> attributeNameList, List<String> attributeValueList)
        {
            // All listed attributes must match for the node to count; a null node, unequal list
            // lengths or empty lists give false.
            bool result = false;
            if ((xmlNode != null) && (attributeNameList != null) && (attributeValueList != null) && (attributeNameList.Count == attributeValueList.Count) && (attributeNameList.Count > 0))
            {
                int attributeNameListCount = attributeNameList.Count;
                for (int index = 0; index < attributeNameListCount; index++)
                {
                    String attributeName = attributeNameList[index];
                    // Entries with a null or empty name are skipped, so they neither fail the
                    // match nor count toward it; a list whose names are all empty returns false.
                    if (!String.IsNullOrEmpty(attributeName))
                    {
                        // Both sides are compared as strings with ==, so a missing attribute
                        // (null) matches only a null expected value, and an empty expected value
                        // matches only an attribute that is present and empty.
                        if (ReadXmlNodeAttributeValue(xmlNode, attributeName) != attributeValueList[index])
                        {
                            result = false;
                            break;
                        }
                        else
                        {
                            // The result turns true only once at least one named attribute has
                            // matched, and any later mismatch resets it to false and stops the
                            // loop.
                            if (!result)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}

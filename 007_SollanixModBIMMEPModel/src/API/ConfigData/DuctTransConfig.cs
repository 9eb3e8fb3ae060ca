using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    /// <summary>
    /// Holds the duct recognition settings as a single shared instance, loaded from its XML
    /// file on first use and written back by SaveData.
    /// </summary>
    public class DuctTransConfig
    {
        private static string filePath = string.Empty;
        private static DuctTransConfig ductTransConfig = null;

        /// <summary>
        /// Largest gap, in millimetres, over which segments of one system are merged.
        /// </summary>
        public int maxLen = 1000;
        /// <summary>
        /// Height in millimetres given to ducts whose height the drawing does not label.
        /// </summary>
        public int defHeight = 100;
        /// <summary>
        /// Standard widths in millimetres that recognised widths snap to.
        /// </summary>
        public List<double> listWidth = new List<double>();
        /// <summary>
        /// How the given offset places a duct: 0 at its bottom, 1 at its top, 2 at its centre.
        /// </summary>
        public int AlignType = 0;

        private DuctTransConfig()
        {
        }

        public static DuctTransConfig Intance()
        {
            if (ductTransConfig == null)
            {
                ductTransConfig = new DuctTransConfig();
                filePath = Path.Combine(FolderVisitor.GetDataFolderByName("MEP模型改移-风管"), "Config", "ConfigData.xml");
                ductTransConfig.ReadData();
            }
            return ductTransConfig;
        }

        public bool ReadData()
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }

            XmlNode root = xmlDoc.SelectSingleNode("DuctTrans");
            if (root == null)
            {
                return false;
            }
            listWidth.Clear();
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                switch (element.Name)
                {
                    case "Config":
                        maxLen = XMLUtility.GetAttributeValue(element, "MaxLen", 1000);
                        defHeight = XMLUtility.GetAttributeValue(element, "DefHeight", 100);
                        AlignType = XMLUtility.GetAttributeValue(element, "AlignType", 0);
                        break;
                    case "Width":
                        listWidth.Add(XMLUtility.GetAttributeValue(element, "Value", 0.0));
                        break;
                }
            }
            return true;
        }

        public void SaveData()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xmlDoc.CreateElement("DuctTrans");
            xmlDoc.AppendChild(root);
            XmlElement config = xmlDoc.CreateElement("Config");
            XMLUtility.AddXmlAttribute(xmlDoc, "MaxLen", maxLen, config);
            XMLUtility.AddXmlAttribute(xmlDoc, "DefHeight", defHeight, config);
            XMLUtility.AddXmlAttribute(xmlDoc, "AlignType", AlignType, config);
            root.AppendChild(config);
            foreach (double width in listWidth)
            {
                XmlElement widthNode = xmlDoc.CreateElement("Width");
                XMLUtility.AddXmlAttribute(xmlDoc, "Value", width, widthNode);
                root.AppendChild(widthNode);
            }
            xmlDoc.Save(filePath);
        }
    }
}

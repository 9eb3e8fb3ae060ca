/*
 * Keeps one shared set of auto-bend settings in memory and persists it as XML. The first call to
 * Intance creates the instance, fixes the file path and loads the file. Callers then read or
 * change the public fields and call SaveData, which writes them back to that same path. ReadData
 * and SaveData use the same root, element and attribute names, so a saved file reads back into the
 * same fields.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.IO;
using System.Windows;
using System.Xml;


namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class AutoBendConfig
    {
        static AutoBendConfig autoBendConfig = null;
        static string filePath = string.Empty;
        /// <summary>
        /// Both the path and the loaded values are set only on the first call. Later calls return
        /// the same object and do not re-read the file. The path must be set before ReadData runs,
        /// because ReadData loads from it.
        /// </summary>
        public static AutoBendConfig Intance()
        {
            if (autoBendConfig == null)
            {
                autoBendConfig = new AutoBendConfig();
                filePath = Path.Combine(FolderVisitor.GetDataFolderByName("Data"), "Config", AutoConnectConfigs.FileName);
                autoBendConfig.ReadData();
            }
            return autoBendConfig;
        }
        /// <summary>
        /// Sets the fallback values that stay in place if the file cannot be loaded.
        /// </summary>
        private AutoBendConfig()
        {
            this.BendAngle = 90;
            this.Height = this.Height2 = 800;
        }
        /// <summary>
        /// 转角类型，0:以角度形式；1:高程形式
        /// </summary>
        public int BendType;
        public int Height;
        public int Height2;
        public int BendDir;
        public int BendAngleType;
        public double BendAngle;
        /// <summary>
        /// If loading fails, the error is shown to the user and false is returned, and the fields
        /// keep their current values.
        /// </summary>
        public bool ReadData()
        {
            XmlDocument xDoc = new XmlDocument();
            try
            {
                xDoc.Load(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            // Every "config" child is applied in turn, so when there are several, the last one's
            // attributes win.
            foreach (XmlElement node in xDoc.SelectSingleNode("autobend").ChildNodes)
            {
                if (node.Name.Equals("config"))
                {
                    BendType = XMLUtility.GetAttributeValue(node, "BendType", 0);
                    Height = XMLUtility.GetAttributeValue(node, "Height", 800);
                    Height2 = XMLUtility.GetAttributeValue(node, "Height2", 800);
                    BendDir = XMLUtility.GetAttributeValue(node, "BendDir", 0);
                    BendAngleType = XMLUtility.GetAttributeValue(node, "BendAngleType", 0);
                    BendAngle = XMLUtility.GetAttributeValue(node, "BendAngle", 90);
                }

            }
            return true;
        }

        /// <summary>
        /// Builds a new document on each call and overwrites the file, holding one "config" element
        /// under the "autobend" root.
        /// </summary>
        public void SaveData()
        {
            XmlDocument xDoc = new XmlDocument();
            XmlDeclaration newXmldecl;
            newXmldecl = xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            //加入到XML文档中
            xDoc.AppendChild(newXmldecl);
            //加入根节点 
            XmlElement root = xDoc.CreateElement("autobend");
            xDoc.AppendChild(root);
            //加入二级节点 
            XmlElement _node = xDoc.CreateElement("config");
            XMLUtility.AddXmlAttribute(xDoc, "BendType", BendType, _node);
            XMLUtility.AddXmlAttribute(xDoc, "Height", Height, _node);
            XMLUtility.AddXmlAttribute(xDoc, "Height2", Height2, _node);
            XMLUtility.AddXmlAttribute(xDoc, "BendDir", BendDir, _node);
            XMLUtility.AddXmlAttribute(xDoc, "BendAngleType", BendAngleType, _node);
            XMLUtility.AddXmlAttribute(xDoc, "BendAngle", BendAngle, _node);
            root.AppendChild(_node);

            xDoc.Save(filePath);
        }
    }
}

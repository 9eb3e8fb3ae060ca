/*
 * Keeps four integer settings in one lazily created shared instance, which loads them from an XML
 * data file on first access and writes them back when asked. Intance creates the object, sets the
 * static file path, then calls ReadData; SaveData rebuilds the whole file from the current field
 * values. Each setting keeps its initializer value until ReadData finds a matching element for it.
 */
using System;
using System.Xml;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.IO;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    public class PipeLineTransConfig
    {
        private static string filePath = string.Empty;
        private static PipeLineTransConfig pipeLineTransConfig = null;
        /// <summary>
        /// These starting values stay in effect when the file cannot be loaded or has no element
        /// for a setting.
        /// </summary>
        public int CombinedMaxDistance = 1000;
        public int PipleLineDiameter = 100;
        public int ArcPipeMaxSegmentLen = 4000;
        public int PipeSpacing = 100;
        private PipeLineTransConfig()
        {

        }

        public static PipeLineTransConfig Intance()
        {
            if (pipeLineTransConfig == null)
            {
                pipeLineTransConfig = new PipeLineTransConfig();
                // The path must be set before ReadData runs, since both ReadData and SaveData read
                // it from this static field.
                filePath = Path.Combine(FolderVisitor.GetDataFolderByName("寳丑媶妒兽ө"), "妶", "寤万婶妺丱娾兪乾詔中嗱");
                // The bool result is ignored, so a failed load still returns the instance, holding
                // its default values.
                pipeLineTransConfig.ReadData();
            }
            return pipeLineTransConfig;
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
                // A missing or malformed file is reported in a message box rather than thrown, and
                // leaves every field untouched.
                MessageBox.Show(ex.Message);
                return false;
            }

            // Each child element of the root is matched by name; unknown names are skipped, and a
            // repeated name overwrites the earlier value.
            XmlNode PipeLineTranslators = xmlDoc.SelectSingleNode("(丸，-战-14妻中婟乢");
            foreach(XmlElement node in PipeLineTranslators.ChildNodes)
            {
                string elementName = node.Name;
                switch(elementName)
                {
                    case "者乺妣":
                        // The attribute is read as an int, with 0 passed as the fallback value.
                        this.CombinedMaxDistance = Utils.XMLUtility.GetAttributeValue(node, "乭乲", 0);
                        break;
                    case "堰堳乷":
                        this.PipleLineDiameter = Utils.XMLUtility.GetAttributeValue(node, "乭乲", 0);
                        break;
                    case "婹婼妾乁婖峔婾乽婨嵲":
                        this.ArcPipeMaxSegmentLen = Utils.XMLUtility.GetAttributeValue(node, "乭乲", 0);
                        break;
                    case "婪婓妈丑妁":
                        this.PipeSpacing = Utils.XMLUtility.GetAttributeValue(node, "乭乲", 0);
                        break;
                }
            }
            return true;
        }

        public void SaveData()
        {
            System.Xml.XmlDocument pDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            // SaveData always writes all four settings into a fresh document, using the same
            // element and attribute names that ReadData matches, so a saved file reads back to the
            // same values.
            xmldecl = pDoc.CreateXmlDeclaration("婦", "中娩", "峩崤丩娱娭娳崤丩");
            pDoc.AppendChild(xmldecl);

            XmlElement rootNode = pDoc.CreateElement("(丸，-战-14妻中婟乢");
            pDoc.AppendChild(rootNode);
            XmlElement distanceNode = pDoc.CreateElement("者乺妣");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this.CombinedMaxDistance, distanceNode);
            rootNode.AppendChild(distanceNode);
            XmlElement diameterNode = pDoc.CreateElement("堰堳乷");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this.PipleLineDiameter, diameterNode);
            rootNode.AppendChild(diameterNode);
            XmlElement segmentLengthNode = pDoc.CreateElement("婹婼妾乁婖峔婾乽婨嵲");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this.ArcPipeMaxSegmentLen, segmentLengthNode);
            rootNode.AppendChild(segmentLengthNode);
            XmlElement pipeSpacingNode = pDoc.CreateElement("婪婓妈丑妁");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this.PipeSpacing, pipeSpacingNode);
            rootNode.AppendChild(pipeSpacingNode);
            // Overwrites the file at the path set by Intance.
            pDoc.Save(filePath);
        }
    }
}

/*
 * Holds eight speed-connect settings in one lazily created shared instance, which is loaded from
 * an XML data file on first access and saved back on request. The file has two group elements
 * under the root: one holds the angle, fitting-distance and four process flags, the other holds
 * only the chamfer distance. ReadData picks each group by element name and then each setting
 * inside it, while SaveData writes both groups again in the same order. Instance must run first,
 * because it sets the static path that both methods use.
 */
using System;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    public class SpeedConnectConfigData
    {
        private static string filePath;
        private static SpeedConnectConfigData speedConnectConfigData;
        private SpeedConnectConfigData()
        {
        }

        /// <summary>
        /// Backing fields start at 0 or false, and they keep those values if the file fails to
        /// load.
        /// </summary>
        private int _AngleType;
        private int _DegreeBySelf;
        private int _FittingDistance;
        private bool _IsProcessCableTray;
        private bool _IsProcessDuct;
        private bool _IsProcessPipe;
        private bool _IsProcessConduit;
        private int _ChamferDistance;

        #region 设置
        /// <summary>
        /// Setters change only the in-memory value; nothing reaches the file until SaveData is
        /// called.
        /// </summary>
        public int AngleType { get => this._AngleType; set => this._AngleType = value; }
        public int DegreeBySelf { get => this._DegreeBySelf; set => this._DegreeBySelf = value; }
        public int FittingDistance { get => this._FittingDistance; set => this._FittingDistance = value; }
        public bool IsProcessCableTray { get => this._IsProcessCableTray; set => this._IsProcessCableTray = value; }
        public bool IsProcessConduit { get => this._IsProcessConduit; set => this._IsProcessConduit = value; }
        public bool IsProcessDuct { get => this._IsProcessDuct; set => this._IsProcessDuct = value; }
        public bool IsProcessPipe { get => this._IsProcessPipe; set => this._IsProcessPipe = value; }
        public int ChamferDistance { get => this._ChamferDistance; set => this._ChamferDistance = value; }

        #endregion

        public static SpeedConnectConfigData Instance()
        {
            if (speedConnectConfigData == null)
            {
                speedConnectConfigData = new SpeedConnectConfigData();
                // Same data folder and subfolder as the other config class, but a separate file
                // name.
                filePath = Path.Combine(FolderVisitor.GetDataFolderByName("寳丑媶妒兽ө"), "妶", "寤而孲娷兦孲孺乤孳年啶乀乑");
                // The result is ignored; on a load failure the caller gets an instance with every
                // int at 0 and every flag false.
                speedConnectConfigData.ReadData();
            }
            return speedConnectConfigData;
        }

        public bool ReadData()
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(filePath);
            }
            catch(Exception ex)
            {
                // The load error is shown in a message box instead of being thrown, and the method
                // reports false.
                MessageBox.Show(ex.Message);
                return false;
            }
            XmlNode SpeedConnectConfig = xmlDoc.SelectSingleNode("傇僋儒儕");
            // Each root child is tested against both group names; a child that matches neither is
            // ignored.
            foreach (XmlElement rootNode in SpeedConnectConfig.ChildNodes)
            {
                if (rootNode.Name.Equals("偀傁傑儋傖"))
                {
                    foreach (XmlElement childNode in rootNode.ChildNodes)
                    {
                        string elementName = childNode.Name;
                        switch (elementName)
                        {
                            // Inside the group, unknown element names are skipped, and a repeated
                            // name keeps the last value it reads.
                            case "偐係偎":
                                this._AngleType = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", 0);
                                break;
                            case "做偒傏傆僎傝傃":
                                this._DegreeBySelf = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", 0);
                                break;
                            case "傅傋傜傂傚傎傎債僇債僌傃":
                                this._FittingDistance = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", 0);
                                break;
                            case "傺僂僆僜偙價儊儏偱儅傃兜":
                                // Flag settings pass true as their fallback, whereas int settings
                                // pass 0, so flags and ints fall back differently when an
                                // attribute is missing.
                                this._IsProcessCableTray = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", true);
                                break;
                            case "傚傘傕備傔儖乱嵲倲倰児债兤":
                                this._IsProcessDuct = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", true);
                                break;
                            case "倨偭倢偦倛倖偤儁儜":
                                this._IsProcessPipe = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", true);
                                break;
                            case "傭傐傎傚傞癄凯乻乸乺乩":
                                this._IsProcessConduit = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", true);
                                break;
                        }
                    }
                }
                // This is a separate if, not an else, so both group checks run for every root
                // child.
                if(rootNode.Name.Equals("儴儧儚僰僀儚儲儖傍倨儎傉僂儊倎債倮"))
                {
                    foreach(XmlElement childNode in rootNode.ChildNodes)
                    {
                        string elementName = childNode.Name;
                        switch (elementName)
                        {
                            // This group is scanned only for the chamfer distance; any other child
                            // element is skipped.
                            case "僊僈債僰僀債僉儆債僑":
                                this._ChamferDistance = Utils.XMLUtility.GetAttributeValue(childNode, "乭乲", 0);
                                break;
                        }
                    }
                }
            }
            return true;
        }

        public void SaveData()
        {
            System.Xml.XmlDocument pDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = pDoc.CreateXmlDeclaration("婦", "中娩", "峩崤丩娱娭娳崤丩");
            pDoc.AppendChild(xmldecl);

            // The root and group names match the ones ReadData looks for, so a saved file reads
            // back to the same values.
            XmlElement rootNode = pDoc.CreateElement("傇僋儒儕");
            pDoc.AppendChild(rootNode);
            // The first group is attached to the root before its setting elements are added to it.
            XmlElement childNodes = pDoc.CreateElement("偀傁傑儋傖");
            rootNode.AppendChild(childNodes);
            XmlElement angleTypeNode = pDoc.CreateElement("偐係偎");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._AngleType, angleTypeNode);
            childNodes.AppendChild(angleTypeNode);
            XmlElement degreeRangeNode = pDoc.CreateElement("做偒傏傆僎傝傃");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._DegreeBySelf, degreeRangeNode);
            childNodes.AppendChild(degreeRangeNode);
            XmlElement fittingDistanceNode = pDoc.CreateElement("傅傋傜傂傚傎傎債僇債僌傃");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._FittingDistance, fittingDistanceNode);
            childNodes.AppendChild(fittingDistanceNode);
            XmlElement cableTrayNode = pDoc.CreateElement("傺僂僆僜偙價儊儏偱儅傃兜");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._IsProcessCableTray, cableTrayNode);
            childNodes.AppendChild(cableTrayNode);
            XmlElement ductNode = pDoc.CreateElement("傚傘傕備傔儖乱嵲倲倰児债兤");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._IsProcessDuct, ductNode);
            childNodes.AppendChild(ductNode);
            XmlElement pipeNode = pDoc.CreateElement("倨偭倢偦倛倖偤儁儜");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._IsProcessPipe, pipeNode);
            childNodes.AppendChild(pipeNode);
            XmlElement conduitNode = pDoc.CreateElement("傭傐傎傚傞癄凯乻乸乺乩");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._IsProcessConduit, conduitNode);
            childNodes.AppendChild(conduitNode);

            // The second group holds only the chamfer distance and is written after the first
            // group.
            XmlElement cutNode = pDoc.CreateElement("儴儧儚僰僀儚儲儖傍倨儎傉僂儊倎債倮");
            rootNode.AppendChild(cutNode);
            XmlElement cutDistance = pDoc.CreateElement("僊僈債僰僀債僉儆債僑");
            Utils.XMLUtility.AddXmlAttribute(pDoc, "乭乲", this._ChamferDistance, cutDistance);
            cutNode.AppendChild(cutDistance);
            // Replaces the whole file at the path set by Instance.
            pDoc.Save(filePath);
        }
    }
}

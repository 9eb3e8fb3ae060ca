/*
 * Keeps the turn-over settings for three sections (single side, double side and "much" side) in
 * one shared object and stores them as an XML file. Instance() creates that object on the first
 * call, builds the file path and loads the file. Every later call returns the same object.
 * ReadData goes through SpeedTurnOver/CurTab and hands each section element to a reader for that
 * section, which sets properties from each child's "Value" attribute. SaveData rebuilds the whole
 * document from the fields and overwrites the same file. The "much" section has no turn direction
 * and no batch flag, in either reading or writing.
 */
using System;
using System.IO;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.ModBIM.MEPModel.Utils;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    public class SpeedTurnOverConfigData
    {
        /// <summary>
        /// Static, and set only inside Instance() before ReadData runs. The constructor is private,
        /// so no instance can exist before this path has been set.
        /// </summary>
        private static string filePath;

        /// <summary>
        /// Saved as the "Index" attribute of the CurTab element. The other fields are saved as
        /// "Value" attributes of the child elements in each section.
        /// </summary>
        private int curTabIndex;
        private int singleDegreeBySelf;
        private int singleStartTurnOverHeight;
        private int singleTurnDirect;
        private int singleTurnOverAngle;
        private bool singleIsBatchTurnOver;

        private int doubleDegreeBySelf;
        private int doubleStartTurnOverHeight;
        private int doubleTurnDirect;
        private int doubleTurnOverAngle;
        private bool doubleIsBatchTurnOver;

        private int muchDegreeBySelf;
        private int muchStartTurnOverHeight;
        private int muchTurnOverAngle;

        public int CurTabIndex
        {
            get { return curTabIndex; }
            set { curTabIndex = value; }
        }
        public int SingleDegreeBySelf
        {
            get { return singleDegreeBySelf; }
            set { singleDegreeBySelf = value; }
        }
        public int SingleStartTurnOverHeight {
            get { return singleStartTurnOverHeight; }
            set { singleStartTurnOverHeight = value; }
        }
        public int SingleTurnDirect
        {
            get { return singleTurnDirect; }
            set { singleTurnDirect = value; }
        }
        public int SingleTurnOverAngle {
            get { return singleTurnOverAngle; }
            set { singleTurnOverAngle = value; }
        }
        public bool SingleIsBatchTurnOver {
            get { return singleIsBatchTurnOver; }
            set { singleIsBatchTurnOver = value; }
        }
        public int DoubleDegreeBySelf {
            get { return doubleDegreeBySelf; }
            set { doubleDegreeBySelf = value; }
        }
        public int DoubleStartTurnOverHeight {
            get { return doubleStartTurnOverHeight; }
            set { doubleStartTurnOverHeight = value; }
        }
        public int DoubleTurnDirect
        {
            get { return doubleTurnDirect; }
            set { doubleTurnDirect = value; }
        }
        public int DoubleTurnOverAngle {
            get { return doubleTurnOverAngle; }
            set { doubleTurnOverAngle = value; }
        }
        public bool DoubleIsBatchTurnOver {
            get { return doubleIsBatchTurnOver; }
            set { doubleIsBatchTurnOver = value; }
        }
        public int MuchDegreeBySelf {
            get { return muchDegreeBySelf; }
            set { muchDegreeBySelf = value; }
        }
        public int MuchStartTurnOverHeight {
            get { return muchStartTurnOverHeight; }
            set { muchStartTurnOverHeight = value; }
        }
        public int MuchTurnOverAngle {
            get { return muchTurnOverAngle; }
            set { muchTurnOverAngle = value; }
        }

        /// <summary>
        /// Stays null until the first call to Instance(). From then on it holds the one object that
        /// all callers share.
        /// </summary>
        private static SpeedTurnOverConfigData speedConnectConfigData = null;

        /// <summary>
        /// Being private means objects can only come from Instance(). Fields keep their defaults (0
        /// and false) until ReadData overwrites them.
        /// </summary>
        private SpeedTurnOverConfigData()
        {
        }

        /// <summary>
        /// The path is built and the file is read only on the first call. If that read fails, the
        /// object is still cached with default values, and later calls never retry the read.
        /// </summary>
        public static SpeedTurnOverConfigData Instance()
        {
            if (speedConnectConfigData == null)
            {
                speedConnectConfigData = new SpeedTurnOverConfigData();
                // The path joins three parts with Path.Combine: the data folder found by name,
                // then the config subfolder, then the file name.
                filePath = Path.Combine(FolderVisitor.GetDataFolderByName(ConstStr.ModBIM), ConstStr.ConfigData,
                   ConstStr.SpeedTurnOverFileName);

                speedConnectConfigData.ReadData();
            }

            return speedConnectConfigData;
        }

        /// <summary>
        /// Fills only the properties whose elements appear in the file, so any setting that is
        /// absent keeps its current value. Example: for &lt;SpeedTurnOver&gt;&lt;CurTab
        /// Index="2"&gt;&lt;MuchSide&gt;&lt;TurnOverAngle
        /// Value="45"/&gt;&lt;/MuchSide&gt;&lt;/CurTab&gt;&lt;/SpeedTurnOver&gt;, CurTabIndex
        /// becomes 2 and MuchTurnOverAngle becomes 45, and nothing else changes.
        /// </summary>
        public bool ReadData()
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            try
            {
                // Any load failure, such as a missing file or malformed XML, is shown to the user
                // in a message box and reported as false. No setting is touched in that case.
                xmlDoc.Load(filePath);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return false;
            }

            // Looks for a document element named SpeedTurnOver. If it is not found, the method
            // returns false and reads nothing.
            System.Xml.XmlNode root = xmlDoc.SelectSingleNode("SpeedTurnOver");
            if (root != null)
            {
                foreach (var node in root.ChildNodes)
                {
                    System.Xml.XmlElement element = node as System.Xml.XmlElement;
                    // Only CurTab children of the root are read, and any other element is skipped.
                    // If there are several CurTab elements, they are handled in order, so later
                    // values overwrite earlier ones.
                    if (element.Name.Equals("CurTab"))
                    {
                        // 0 is passed as the fallback value for the Index attribute.
                        CurTabIndex = XMLUtility.GetAttributeValue(element, "Index", 0);

                        foreach (var item in element.ChildNodes)
                        {
                            System.Xml.XmlElement ele = item as System.Xml.XmlElement;
                            // Section names other than the three listed match no case, so they are
                            // ignored.
                            switch (ele.Name)
                            {
                                case "SingleSide":
                                    ReadSingleSide(ele);
                                    break;
                                case "DoubleSide":
                                    ReadDoubleSide(ele);
                                    break;
                                case "MuchSide":
                                    ReadMuchSide(ele);
                                    break;
                            }
                        }
                    }
                }
                // Returns true once the root exists, even when no CurTab or section was found.
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Matches each child by element name and stores its "Value" attribute in the matching
        /// Single* property. The children may come in any order, and when a name repeats, the last
        /// one wins.
        /// </summary>
        private void ReadSingleSide(System.Xml.XmlElement sNode)
        {
            foreach (var item in sNode.ChildNodes)
            {
                System.Xml.XmlElement ele = item as System.Xml.XmlElement;
                switch (ele.Name)
                {
                    case "DegreeBySelf":
                        SingleDegreeBySelf = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "StartTurnOverHeight":
                        SingleStartTurnOverHeight = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "TurnDirect":
                        SingleTurnDirect = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "TurnOverAngle":
                        SingleTurnOverAngle = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "IsBatchTurnOver":
                        // Unlike the integer settings, which pass 0 as their fallback, the batch
                        // flag passes true.
                        SingleIsBatchTurnOver = XMLUtility.GetAttributeValue(ele, "Value", true);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the same five element names as the single-side reader but stores them in the
        /// Double* properties, so the two sections can differ.
        /// </summary>
        private void ReadDoubleSide(System.Xml.XmlElement sNode)
        {

            foreach (var item in sNode.ChildNodes)
            {
                System.Xml.XmlElement ele = item as System.Xml.XmlElement;
                switch (ele.Name)
                {
                    case "DegreeBySelf":
                        DoubleDegreeBySelf = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "StartTurnOverHeight":
                        DoubleStartTurnOverHeight = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "TurnDirect":
                        DoubleTurnDirect = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "TurnOverAngle":
                        DoubleTurnOverAngle = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "IsBatchTurnOver":
                        // As on the single side, true is passed as the fallback for the batch
                        // flag.
                        DoubleIsBatchTurnOver = XMLUtility.GetAttributeValue(ele, "Value", true);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Recognises only three names. A TurnDirect or IsBatchTurnOver element under MuchSide
        /// reaches the default case and is ignored.
        /// </summary>
        private void ReadMuchSide(System.Xml.XmlElement sNode)
        {
            foreach (var item in sNode.ChildNodes)
            {
                System.Xml.XmlElement ele = item as System.Xml.XmlElement;
                switch (ele.Name)
                {
                    case "DegreeBySelf":
                        MuchDegreeBySelf = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "StartTurnOverHeight":
                        MuchStartTurnOverHeight = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    case "TurnOverAngle":
                        MuchTurnOverAngle = XMLUtility.GetAttributeValue(ele, "Value", 0);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes all fourteen fields whatever the current file holds, then replaces the file. It
        /// uses the same element names and nesting that ReadData expects, so saving and then
        /// reading gives back the same values.
        /// </summary>
        public void SaveData()
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            //创建类型声明节点
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null));

            // The nesting is SpeedTurnOver > CurTab > section > setting. This is the path ReadData
            // follows, which is why the root is the document's only top-level element.
            System.Xml.XmlElement root = xmlDoc.CreateElement("SpeedTurnOver");
            xmlDoc.AppendChild(root);

            System.Xml.XmlElement curTab = xmlDoc.CreateElement("CurTab");
            XMLUtility.AddXmlAttribute(xmlDoc, "Index", curTabIndex, curTab);
            root.AppendChild(curTab);

            #region SingleSide
            System.Xml.XmlElement singleSideElement = xmlDoc.CreateElement("SingleSide");
            // The sections go inside CurTab and not directly under the root, because ReadData
            // looks for sections only among CurTab's children.
            curTab.AppendChild(singleSideElement);

            System.Xml.XmlElement singleDegreeBySelfEle = xmlDoc.CreateElement("DegreeBySelf");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", singleDegreeBySelf, singleDegreeBySelfEle);
            singleSideElement.AppendChild(singleDegreeBySelfEle);

            System.Xml.XmlElement singleStartTurnOverHeightEle = xmlDoc.CreateElement("StartTurnOverHeight");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", singleStartTurnOverHeight, singleStartTurnOverHeightEle);
            singleSideElement.AppendChild(singleStartTurnOverHeightEle);

            System.Xml.XmlElement singleTurnDirectEle = xmlDoc.CreateElement("TurnDirect");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", singleTurnDirect, singleTurnDirectEle);
            singleSideElement.AppendChild(singleTurnDirectEle);

            System.Xml.XmlElement singleTurnOverAngleEle = xmlDoc.CreateElement("TurnOverAngle");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", singleTurnOverAngle, singleTurnOverAngleEle);
            singleSideElement.AppendChild(singleTurnOverAngleEle);

            System.Xml.XmlElement singleIsBatchTurnOverEle = xmlDoc.CreateElement("IsBatchTurnOver");
            // The boolean goes through the same attribute helper as the integers. On reading, a
            // missing attribute here falls back to true.
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", singleIsBatchTurnOver, singleIsBatchTurnOverEle);
            singleSideElement.AppendChild(singleIsBatchTurnOverEle);
            #endregion

            #region DoubleSide
            // The double-side block mirrors the single-side one element for element, with each
            // value taken from its double* field.
            System.Xml.XmlElement doubleSideElement = xmlDoc.CreateElement("DoubleSide");
            curTab.AppendChild(doubleSideElement);

            System.Xml.XmlElement doubleDegreeBySelfEle = xmlDoc.CreateElement("DegreeBySelf");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", doubleDegreeBySelf, doubleDegreeBySelfEle);
            doubleSideElement.AppendChild(doubleDegreeBySelfEle);

            System.Xml.XmlElement doubleStartTurnOverHeightEle = xmlDoc.CreateElement("StartTurnOverHeight");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", doubleStartTurnOverHeight, doubleStartTurnOverHeightEle);
            doubleSideElement.AppendChild(doubleStartTurnOverHeightEle);

            System.Xml.XmlElement doubleTurnDirectEle= xmlDoc.CreateElement("TurnDirect");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", doubleTurnDirect, doubleTurnDirectEle);
            doubleSideElement.AppendChild(doubleTurnDirectEle);

            System.Xml.XmlElement doubleTurnOverAngleEle = xmlDoc.CreateElement("TurnOverAngle");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", doubleTurnOverAngle, doubleTurnOverAngleEle);
            doubleSideElement.AppendChild(doubleTurnOverAngleEle);

            System.Xml.XmlElement doubleIsBatchTurnOverEle = xmlDoc.CreateElement("IsBatchTurnOver");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", doubleIsBatchTurnOver, doubleIsBatchTurnOverEle);
            doubleSideElement.AppendChild(doubleIsBatchTurnOverEle);
            #endregion

            #region MuchSide
            // Only three settings are written for this section, which matches the three cases
            // ReadMuchSide recognises.
            System.Xml.XmlElement muchSideElement = xmlDoc.CreateElement("MuchSide");
            curTab.AppendChild(muchSideElement);

            System.Xml.XmlElement muchDegreeBySelfEle = xmlDoc.CreateElement("DegreeBySelf");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", muchDegreeBySelf, muchDegreeBySelfEle);
            muchSideElement.AppendChild(muchDegreeBySelfEle);

            System.Xml.XmlElement muchStartTurnOverHeightEle = xmlDoc.CreateElement("StartTurnOverHeight");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", muchStartTurnOverHeight, muchStartTurnOverHeightEle);
            muchSideElement.AppendChild(muchStartTurnOverHeightEle);

            System.Xml.XmlElement muchTurnOverAngleEle = xmlDoc.CreateElement("TurnOverAngle");
            XMLUtility.AddXmlAttribute(xmlDoc, "Value", muchTurnOverAngle, muchTurnOverAngleEle);
            muchSideElement.AppendChild(muchTurnOverAngleEle);
            #endregion
            // Overwrites the file at the path set by Instance(). There is no try/catch here, so
            // any write failure propagates to the caller, unlike load failures in ReadData.
            xmlDoc.Save(filePath);
        }
    }
}

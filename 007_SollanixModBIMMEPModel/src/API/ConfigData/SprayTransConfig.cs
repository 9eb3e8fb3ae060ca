/*
 * Loads and saves spray-pipe conversion settings for one shared instance, backed by ConfigData.xml
 * in the "Config" subfolder of a named data folder resolved through FolderVisitor. Intance creates
 * that instance and fixes the file path on its first call. ReadData then fills the per-level
 * diameter table and the scalar pipe settings from the file. SaveData writes the current values
 * back in the same element layout that ReadData parses. Call Intance before ReadData or SaveData,
 * because filePath is assigned only inside Intance.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    public class SprayTransConfig
    {
        /// <summary>
        /// Cached instance, created lazily by Intance and returned on every later call.
        /// </summary>
        private static SprayTransConfig sprayTransConfig = null;
        /// <summary>
        /// Shared by ReadData and SaveData; it stays empty until Intance first runs, so both
        /// methods depend on that call having happened.
        /// </summary>
        private static string filePath = string.Empty;

        /// <summary>
        /// Maps each Key attribute found under DangerousLevelDiameters to its list of diameter
        /// items, with one collection per key.
        /// </summary>
        private Dictionary<string, ObservableCollection<PipeDiameterReferenceItem>>
            dangerousLevelReferences
           = new Dictionary<string, ObservableCollection<PipeDiameterReferenceItem>>();

        /// <summary>
        /// ReadData clears and refills whichever dictionary is current when it runs, so a
        /// dictionary assigned here is the one that the next read empties.
        /// </summary>
        public Dictionary<string, ObservableCollection<PipeDiameterReferenceItem>> DangerousLevelReferences
        {

            get
            {
                return dangerousLevelReferences;
            }

            set
            {
                dangerousLevelReferences = value;
            }
        }

        private string dangerousLevel;

        public string DangerousLevel
        {
            get
            {
                return dangerousLevel;
            }

            set
            {
                dangerousLevel = value;
            }
        }

        private bool isSprayNoDouble;

        public bool IsSprayNoDouble
        {
            get
            {
                return isSprayNoDouble;
            }

            set
            {
                isSprayNoDouble = value;
            }
        }

        private int sprayType;

        public int SprayType
        {
            get
            {
                return sprayType;
            }

            set
            {
                sprayType = value;
            }
        }

        private string speadTypeName;

        public string SpeadTypeName
        {
            get
            {
                return speadTypeName;
            }

            set
            {
                speadTypeName = value;
            }
        }

        private int mainPipeMaxMergeLen;

        public int MainPipeMaxMergeLen
        {
            get
            {
                return mainPipeMaxMergeLen;
            }

            set
            {
                mainPipeMaxMergeLen = value;
            }
        }

        private int maxMergeLen;

        public int MaxMergeLen
        {
            get
            {
                return maxMergeLen;
            }

            set
            {
                maxMergeLen = value;
            }
        }

        private int verPipeDiameter;

        public int VerPipeDiameter
        {
            get
            {
                return verPipeDiameter;
            }

            set
            {
                verPipeDiameter = value;
            }
        }

        private int pipeSepLength;

        public int PipeSepLength
        {
            get
            {
                return pipeSepLength;
            }

            set
            {
                pipeSepLength = value;
            }
        }

        private int fittingDistance;

        public int FittingDistance
        {
            get
            {
                return fittingDistance;
            }

            set
            {
                fittingDistance = value;
            }
        }

        private bool isOnlyMainSprPipe;

        public bool IsOnlyMainSprPipe
        {
            get
            {
                return isOnlyMainSprPipe;
            }

            set
            {
                isOnlyMainSprPipe = value;
            }
        }

        private int mainPipeDiameter;

        public int MainPipeDiameter
        {
            get
            {
                return mainPipeDiameter;
            }

            set
            {
                mainPipeDiameter = value;
            }
        }

        private int spreadDiameter;

        public int SpreadDiameter
        {
            get
            {
                return spreadDiameter;
            }

            set
            {
                spreadDiameter = value;
            }
        }

        /// <summary>
        /// The path is computed only on the first call, together with the instance, so later calls
        /// reuse the same file location.
        /// </summary>
        public static SprayTransConfig Intance()
        {
            if (sprayTransConfig == null)
            {
                sprayTransConfig = new SprayTransConfig();
                filePath = Path.Combine(FolderVisitor.GetDataFolderByName("MEP模型改移-喷淋"), "Config", "ConfigData.xml");
            }
            return sprayTransConfig;
        }

        /// <summary>
        /// Returns false only when the file cannot be loaded, after showing the exception message.
        /// On success it overwrites the fields for every section present and returns true.
        /// </summary>
        public bool ReadData()
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, Load does not fetch external resources such as DTDs referenced by
            // the file.
            xmlDocument.XmlResolver = null;
            try
            {
                xmlDocument.Load(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }

            PipeDiameterReferenceItem eleMode;
            // Clearing happens only after a successful load, so a failed read leaves the
            // previously loaded table intact.
            dangerousLevelReferences.Clear();
            // Children of the RevitMap root are matched by element name, and names not listed here
            // are ignored. A section absent from the file leaves its properties at their prior
            // values, and a repeated section means the last one wins for the scalar settings.
            foreach (XmlElement element in xmlDocument.SelectSingleNode("RevitMap").ChildNodes)
            {
                if (element.Name.Equals("DangerousLevelDiameters"))
                {
                    foreach (XmlElement levelElement in element.ChildNodes)
                    {
                        // A level element without a Key attribute is stored under the empty-string
                        // key.
                        string key = XMLUtility.GetAttributeValue(levelElement, "Key", "");
                        ObservableCollection<PipeDiameterReferenceItem> observableCollection = new ObservableCollection<PipeDiameterReferenceItem>();

                        // The names of child elements are not checked, so the "Pro" and "Item"
                        // names written by SaveData are not required for reading.
                        foreach (XmlElement itemElement in levelElement.ChildNodes)
                        {
                            // Missing attributes fall back to defaults. An Item with only
                            // PipeDiameter="50" yields an entry of (50, 1), and an empty Item
                            // yields (25, 1).
                            int verticalPipeDiameter = XMLUtility.GetAttributeValue(itemElement, "PipeDiameter", 25);
                            int mainPipeMaxLengthWhenSpraySpreadMaxNum = XMLUtility.GetAttributeValue(itemElement, "SpraySpreadMaxNum", 1);
                            eleMode = new PipeDiameterReferenceItem(verticalPipeDiameter, mainPipeMaxLengthWhenSpraySpreadMaxNum);
                            // Each item keeps a reference to the collection that holds it.
                            eleMode.owner = observableCollection;

                            observableCollection.Add(eleMode);
                        }
                        // Dictionary.Add throws ArgumentException if two level elements share a
                        // Key, and ReadData does not catch it.
                        DangerousLevelReferences.Add(key, observableCollection);
                    }
                }
                else if (element.Name.Equals("SelectConfig"))
                {
                    // Defaults apply per attribute. For example, a SelectConfig element with only
                    // SprayType="2" sets DangerousLevel to "", IsSprayNoDouble to false and
                    // SpeadTypeName to "DN65".
                    DangerousLevel = XMLUtility.GetAttributeValue(element, "DangerousLevel", "");
                    IsSprayNoDouble = XMLUtility.GetAttributeValue(element, "IsSprayNoDouble", false);
                    SprayType = XMLUtility.GetAttributeValue(element, "SprayType", 0);
                    SpeadTypeName = XMLUtility.GetAttributeValue(element, "SpeadTypeName", "DN65");
                }
                else if (element.Name.Equals("MainPipe"))
                {
                    // Same per-attribute defaults. For example, a MainPipe element carrying only
                    // MaxMergeLen="2500" gives MainPipeMaxMergeLen 1000, MaxMergeLen 2500,
                    // PipeSepLength 4000 and FittingDistance 100.
                    MainPipeMaxMergeLen = XMLUtility.GetAttributeValue(element, "MainPipeMaxMergeLen", 1000);
                    MaxMergeLen = XMLUtility.GetAttributeValue(element, "MaxMergeLen", 3000);
                    VerPipeDiameter = XMLUtility.GetAttributeValue(element, "VerPipeDiameter", 25);
                    PipeSepLength = XMLUtility.GetAttributeValue(element, "PipeSepLength", 4000);
                    FittingDistance = XMLUtility.GetAttributeValue(element, "FittingDistance", 100);
                    IsOnlyMainSprPipe = XMLUtility.GetAttributeValue(element, "IsOnlyMainSprPipe", false);
                    // The attribute named PipeDiameter on MainPipe feeds MainPipeDiameter. It is
                    // distinct from the PipeDiameter attribute on the level items.
                    MainPipeDiameter = XMLUtility.GetAttributeValue(element, "PipeDiameter", 80);
                    SpreadDiameter = XMLUtility.GetAttributeValue(element, "SpreadDiameter", 800);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a new document from the in-memory state rather than editing the loaded file, so
        /// anything in the file that ReadData ignores is dropped on save. Load or write errors are
        /// not caught here.
        /// </summary>
        public void SaveData()
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement xmlElement = xmlDocument.CreateElement("RevitMap");
            xmlDocument.AppendChild(xmlElement);

            XmlElement eleDangerousLevelDiameters = xmlDocument.CreateElement("DangerousLevelDiameters");
            xmlElement.AppendChild(eleDangerousLevelDiameters);

            foreach (var item in DangerousLevelReferences)
            {
                // Each dictionary entry becomes one "Pro" element. ReadData reads it back through
                // the Key attribute alone.
                XmlElement eleDangerousLevel = xmlDocument.CreateElement("Pro");
                eleDangerousLevelDiameters.AppendChild(eleDangerousLevel);

                // The key is written as-is, so an entry stored under "" round-trips as an empty
                // Key attribute.
                XMLUtility.AddXmlAttribute(xmlDocument, "Key", item.Key, eleDangerousLevel);

                // Item order within each level is preserved, and ReadData rebuilds the collection
                // in the same order.
                foreach (var mode in item.Value)
                {
                    XmlElement eleDiameterItem = xmlDocument.CreateElement("Item");
                    eleDangerousLevel.AppendChild(eleDiameterItem);

                    XMLUtility.AddXmlAttribute(xmlDocument, "PipeDiameter", mode.PipeDiameter, eleDiameterItem);
                    XMLUtility.AddXmlAttribute(xmlDocument, "SpraySpreadMaxNum", mode.SpraySpreadMaxNum, eleDiameterItem);
                }
            }


            // Section order in the output does not matter to ReadData, which dispatches on element
            // names.
            XmlElement eleSelectConfig = xmlDocument.CreateElement("SelectConfig");
            xmlElement.AppendChild(eleSelectConfig);
            XMLUtility.AddXmlAttribute(xmlDocument, "DangerousLevel", DangerousLevel, eleSelectConfig);
            XMLUtility.AddXmlAttribute(xmlDocument, "IsSprayNoDouble", IsSprayNoDouble, eleSelectConfig);
            XMLUtility.AddXmlAttribute(xmlDocument, "SprayType", SprayType, eleSelectConfig);
            XMLUtility.AddXmlAttribute(xmlDocument, "SpeadTypeName", SpeadTypeName, eleSelectConfig);

            // Attribute names must stay identical to those read in ReadData, or the saved value
            // will be replaced by its default on the next read.
            XmlElement eleMainPipe = xmlDocument.CreateElement("MainPipe");
            xmlElement.AppendChild(eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "MainPipeMaxMergeLen", MainPipeMaxMergeLen, eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "MaxMergeLen", MaxMergeLen, eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "VerPipeDiameter", VerPipeDiameter, eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "PipeSepLength", PipeSepLength, eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "FittingDistance", FittingDistance, eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "IsOnlyMainSprPipe", IsOnlyMainSprPipe, eleMainPipe);
            // Written under the name PipeDiameter so that ReadData maps it back to
            // MainPipeDiameter.
            XMLUtility.AddXmlAttribute(xmlDocument, "PipeDiameter", MainPipeDiameter, eleMainPipe);
            XMLUtility.AddXmlAttribute(xmlDocument, "SpreadDiameter", SpreadDiameter, eleMainPipe);

            // Overwrites the file at filePath, which is the same path ReadData loads from.
            xmlDocument.Save(filePath);
        }
    }
}

/*
 * Holds one shared set of options for placing structural columns, loaded from and saved to an XML
 * file in the ".CVL" data folder's config directory. Instance() builds the object with built-in
 * defaults on first use, then overlays whatever ReadFromConfigFile finds; SaveParamToFile writes
 * the current values back to the same path. The XML holds a LabelStructColumn element for column
 * size and the MYC options, and a LabelPlacement element for placement rules. The size lists only
 * grow, so they can offer previously used values as choices.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    public class CColumnConfigData
    {
        /// <summary>
        /// Picks which of the two height flags is on: Floor sets GzzHeightByFloor, DoorWindow sets
        /// GzzHeightByWindoor.
        /// </summary>
        public enum HoleHeightStructuralColumnType
        {
            Floor,  //楼板层
            DoorWindow, //门窗高度
        }

        /// <summary>
        /// Option text meaning the size follows the wall width. The constructor and
        /// ReadFromConfigFile spell the same text out as literals, so a change here must be
        /// repeated there.
        /// </summary>
        public const string SFollowWallWidth = "随墙宽";

        /// <summary>
        /// Created lazily by Instance() and then reused for every later call.
        /// </summary>
        private static CColumnConfigData instance;
        /// <summary>
        /// These public fields back the properties below and are also what the XML reader and
        /// writer touch. Writing _bGzzHeightByFloor or _bGzzHeightByWindoor directly skips the
        /// syncing done by HoleHeightType.
        /// </summary>
        public bool _bCraeteMYC;
        public bool _bCreateAtEnd;
        public bool _bCreateAtInter;
        public bool _bCreateWhenLongMoreThan5m;
        public bool _bCreateWhenLongMoreThanDbLevelHeight;
        public bool _bCreateWhenWindoorLongMoreThan2m;
        public bool _bFilderWallWidth;
        public bool _bGzzHeightByFloor;
        public bool _bGzzHeightByWindoor;
        public bool _bNoMYCOnWindoorSide;
        public bool _bOnlyJZQ;
        public double _dMaxLength;
        /// <summary>
        /// Not among the attributes read or saved, so it keeps 200 unless set through MycDistance.
        /// </summary>
        public int _dMYCDistance;
        public int _dMYCHeight;
        public int _dMYCThick;
        public double _dWindoorWidth;
        public double _dWindoorWidth2;
        public string _GZZLength;
        public string _GZZWidth;
        public double _iMutil;
        public int _nWallCoreWidth;
        /// <summary>
        /// Not set in the constructor, so it starts as Floor, the enum's first member, matching
        /// _bGzzHeightByFloor = true.
        /// </summary>
        private HoleHeightStructuralColumnType holeHeightType;
        private ObservableCollection<string> ic;
        private ObservableCollection<string> ie;

        /// <summary>
        /// Fields not assigned here start at false: _bCraeteMYC and _bGzzHeightByWindoor.
        /// </summary>
        private CColumnConfigData()
        {
            _bCreateAtEnd = true;
            _bCreateAtInter = true;
            _bCreateWhenLongMoreThan5m = true;
            _bCreateWhenLongMoreThanDbLevelHeight = true;
            _bCreateWhenWindoorLongMoreThan2m = true;
            _bFilderWallWidth = true;
            _bGzzHeightByFloor = true;
            _bNoMYCOnWindoorSide = true;
            _bOnlyJZQ = true;
            _dMaxLength = 5.0;
            _dMYCDistance = 200;
            _dMYCHeight = 200;
            _dMYCThick = 60;
            _dWindoorWidth = 2.0;
            _dWindoorWidth2 = 2.0;
            _GZZLength = "随墙宽";
            _GZZWidth = "随墙宽";
            _iMutil = 2.0;
            _nWallCoreWidth = 100;
            // Both lists start with the follow-wall-width option, so it is always the first
            // choice. ReadFromConfigFile relies on this and never adds that text again.
            sColumnLengthList = new ObservableCollection<string>();
            sColumnLengthList.Add("随墙宽");
            sColumnWidthList = new ObservableCollection<string>();
            sColumnWidthList.Add("随墙宽");
        }

        public bool CreateAtEnd
        {
            get { return _bCreateAtEnd; }
            set { _bCreateAtEnd = value; }
        }

        public bool CreateAtInter
        {
            get { return _bCreateAtInter; }
            set { _bCreateAtInter = value; }
        }

        public bool CreateWhenLongMoreThan5m
        {
            get { return _bCreateWhenLongMoreThan5m; }
            set { _bCreateWhenLongMoreThan5m = value; }
        }

        public bool CreateWhenLongMoreThanDbLevelHeight
        {
            get { return _bCreateWhenLongMoreThanDbLevelHeight; }
            set { _bCreateWhenLongMoreThanDbLevelHeight = value; }
        }

        public bool CreateWhenWindoorLongMoreThan2m
        {
            get { return _bCreateWhenWindoorLongMoreThan2m; }
            set { _bCreateWhenWindoorLongMoreThan2m = value; }
        }

        public bool FilderWallWidth
        {
            get { return _bFilderWallWidth; }
            set { _bFilderWallWidth = value; }
        }

        public bool GzzHeightByFloor
        {
            get { return _bGzzHeightByFloor; }
            set { _bGzzHeightByFloor = value; }
        }

        public bool GzzHeightByWindoor
        {
            get { return _bGzzHeightByWindoor; }
            set { _bGzzHeightByWindoor = value; }
        }

        /// <summary>
        /// 构造柱长
        /// </summary>
        public string GzzLength
        {
            get { return _GZZLength; }
            // Any new value typed in is also appended to the length list, so it stays available as
            // a choice; a value already present is not added twice.
            set
            {
                _GZZLength = value;
                if (!sColumnLengthList.Contains(value))
                {
                    sColumnLengthList.Add(value);
                }
            }
        }

        /// <summary>
        /// 构造柱宽
        /// </summary>
        public string GzzWidth
        {
            get { return _GZZWidth; }
            // Same rule as GzzLength, applied to the width list.
            set
            {
                _GZZWidth = value;
                if (!sColumnWidthList.Contains(value))
                {
                    sColumnWidthList.Add(value);
                }
            }
        }

        public HoleHeightStructuralColumnType HoleHeightType
        {
            get { return holeHeightType; }
            // Keeps the two height flags opposite each other, e.g. setting DoorWindow gives
            // _bGzzHeightByFloor = false and _bGzzHeightByWindoor = true.
            set
            {
                holeHeightType = value;
                if (holeHeightType == HoleHeightStructuralColumnType.Floor)
                {
                    _bGzzHeightByFloor = true;
                    _bGzzHeightByWindoor = false;
                }
                else
                {
                    _bGzzHeightByFloor = false;
                    _bGzzHeightByWindoor = true;
                }
            }
        }

        public bool IsCreateMyc
        {
            get { return _bCraeteMYC; }
            set { _bCraeteMYC = value; }
        }

        public double MaxLength
        {
            get { return _dMaxLength; }
            set { _dMaxLength = value; }
        }

        public double Mutil
        {
            get { return _iMutil; }
            set { _iMutil = value; }
        }

        public int MycDistance
        {
            get { return _dMYCDistance; }
            set { _dMYCDistance = value; }
        }

        public int MycHeight
        {
            get { return _dMYCHeight; }
            set { _dMYCHeight = value; }
        }

        public int MycThick
        {
            get { return _dMYCThick; }
            set { _dMYCThick = value; }
        }

        public bool NoMYCOnWindoorSide
        {
            get { return _bNoMYCOnWindoorSide; }
            set { _bNoMYCOnWindoorSide = value; }
        }

        /// <summary>
        /// 构造柱长
        /// </summary>
        public ObservableCollection<string> sColumnLengthList
        {
            get { return ic; }
            set { ic = value; }
        }

        /// <summary>
        /// 构造柱宽
        /// </summary>
        public ObservableCollection<string> sColumnWidthList
        {
            get { return ie; }
            set { ie = value; }
        }

        public int WallCoreWidth
        {
            get { return _nWallCoreWidth; }
            set { _nWallCoreWidth = value; }
        }

        public double WindoorWidth
        {
            get { return _dWindoorWidth; }
            set { _dWindoorWidth = value; }
        }

        public double WindoorWidth2
        {
            get { return _dWindoorWidth2; }
            set { _dWindoorWidth2 = value; }
        }

        /// <summary>
        /// The first call loads from the config path and shows a message box if loading fails. The
        /// object keeps its constructor defaults in that case and is still returned.
        /// </summary>
        public static CColumnConfigData Instance()
        {
            if (instance == null)
            {
                instance = new CColumnConfigData();
                // This path must stay the same as the one in SaveParamToFile, or saved settings
                // will not be read back.
                var str = Path.Combine(FolderVisitor.GetDataFolderByName(".CVL"), "config", "构造柱配置.xml");
                instance.ReadFromConfigFile(str);
            }
            return instance;
        }

        /// <summary>
        /// Returns false only when the file cannot be loaded; values stay as they were. Otherwise
        /// each known element overwrites the matching fields, and unknown element names are
        /// skipped.
        /// </summary>
        public bool ReadFromConfigFile(string filePath)
        {
            var doc = new XmlDocument();
            // With no resolver, loading does not fetch external resources that the XML refers to.
            doc.XmlResolver = null;
            try
            {
                doc.Load(filePath);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message);
                return false;
            }
            // Expects a Root element at the top, with the two option elements as its children.
            XmlNodeList xmlNodeList = doc.SelectSingleNode("Root").ChildNodes;
            foreach (XmlElement xmlelement in xmlNodeList)
            {
                if (xmlelement.Name.Equals("LabelStructColumn"))
                {
                    // The third argument's type selects the GetAttributeValue overload, e.g. 5d
                    // makes MaxLength a double. Most of these literals equal the constructor's
                    // values. The exceptions are GzzHeightByWindoor, true here but false in the
                    // constructor, and NoMYCOnWindoorSide, false here but true in the constructor.
                    _GZZLength = XMLUtility.GetAttributeValue(xmlelement, "GZZLength", "随墙宽");
                    // A size other than follow-wall-width is appended without a Contains check.
                    // Reading a file twice, or a file with two LabelStructColumn elements, can
                    // therefore list the same size twice.
                    if (!"随墙宽".Equals(_GZZLength))
                    {
                        sColumnLengthList.Add(_GZZLength);
                    }
                    _GZZWidth = XMLUtility.GetAttributeValue(xmlelement, "GZZWidth", "随墙宽");
                    if (!"随墙宽".Equals(_GZZWidth))
                    {
                        sColumnWidthList.Add(_GZZWidth);
                    }
                    _bCraeteMYC = XMLUtility.GetAttributeValue(xmlelement, "CreateMYC", false);
                    _dMYCThick = XMLUtility.GetAttributeValue(xmlelement, "MYCThick", 60);
                    _dMYCHeight = XMLUtility.GetAttributeValue(xmlelement, "MYCHeight", 200);
                }
                else if (xmlelement.Name.Equals("LabelPlacement"))
                {
                    _bCreateAtInter = XMLUtility.GetAttributeValue(xmlelement, "CreateAtInter", true);
                    _bCreateAtEnd = XMLUtility.GetAttributeValue(xmlelement, "CreateAtEnd", true);
                    _bCreateWhenLongMoreThan5m = XMLUtility.GetAttributeValue(xmlelement, "CreateWhenLongMoreThan5m", true);
                    _dMaxLength = XMLUtility.GetAttributeValue(xmlelement, "MaxLength", 5d);
                    _bCreateWhenLongMoreThanDbLevelHeight = XMLUtility.GetAttributeValue(xmlelement, "CreateWhenLongMoreThanDbLevelHeight", true);
                    _iMutil = XMLUtility.GetAttributeValue(xmlelement, "Mutil", 2d);
                    _bCreateWhenWindoorLongMoreThan2m = XMLUtility.GetAttributeValue(xmlelement, "CreateWhenWindoorLongMoreThan2m", true);
                    _dWindoorWidth = XMLUtility.GetAttributeValue(xmlelement, "WindoorWidth", 2d);
                    // Both height flags are read on their own. A file that sets both to "false"
                    // leaves both false, yet the branch below still picks DoorWindow.
                    _bGzzHeightByFloor = XMLUtility.GetAttributeValue(xmlelement, "GzzHeightByFloor", true);
                    _bGzzHeightByWindoor = XMLUtility.GetAttributeValue(xmlelement, "GzzHeightByWindoor", true);
                    // HoleHeightType is not stored in the file; it is rebuilt from the floor flag
                    // alone, e.g. GzzHeightByFloor="true" gives Floor whatever GzzHeightByWindoor
                    // says.
                    if (_bGzzHeightByFloor)
                    {
                        holeHeightType = HoleHeightStructuralColumnType.Floor;
                    }
                    else
                    {
                        holeHeightType = HoleHeightStructuralColumnType.DoorWindow;
                    }
                    _dWindoorWidth2 = XMLUtility.GetAttributeValue(xmlelement, "WindoorWidth2", 2.0);
                    _bNoMYCOnWindoorSide = XMLUtility.GetAttributeValue(xmlelement, "NoMYCOnWindoorSide", false);
                    _bOnlyJZQ = XMLUtility.GetAttributeValue(xmlelement, "OnlyJZQ", true);
                    _bFilderWallWidth = XMLUtility.GetAttributeValue(xmlelement, "FilderWallWidth", true);
                    _nWallCoreWidth = XMLUtility.GetAttributeValue(xmlelement, "WallCoreWidth", 100);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes to the same path Instance() reads from.
        /// </summary>
        public void SaveParamToFile()
        {
            var configFilePath = Path.Combine(FolderVisitor.GetDataFolderByName(".CVL"), "config", "构造柱配置.xml");
            SaveToFile(configFilePath);
        }

        /// <summary>
        /// Replaces the whole file with the current field values. The attribute names match the
        /// ones ReadFromConfigFile looks for, so a save followed by a read restores them. The size
        /// lists, MycDistance and HoleHeightType are not written; the hole type comes back from
        /// GzzHeightByFloor.
        /// </summary>
        public void SaveToFile(string filePath)
        {
            var xmlDoc = new XmlDocument();
            // The declaration goes in first, before the root element, as XML requires.
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlElement root = xmlDoc.CreateElement("Root");
            xmlDoc.AppendChild(root);
            var node = xmlDoc.CreateElement("LabelStructColumn");
            XMLUtility.AddXmlAttribute(xmlDoc, "GZZLength", _GZZLength, node);
            XMLUtility.AddXmlAttribute(xmlDoc, "GZZWidth", _GZZWidth, node);
            XMLUtility.AddXmlAttribute(xmlDoc, "CreateMYC", _bCraeteMYC, node);
            XMLUtility.AddXmlAttribute(xmlDoc, "MYCThick", _dMYCThick, node);
            XMLUtility.AddXmlAttribute(xmlDoc, "MYCHeight", _dMYCHeight, node);
            root.AppendChild(node);
            var node1 = xmlDoc.CreateElement("LabelPlacement");
            XMLUtility.AddXmlAttribute(xmlDoc, "CreateAtInter", _bCreateAtInter, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "CreateAtEnd", _bCreateAtEnd, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "CreateWhenLongMoreThan5m", _bCreateWhenLongMoreThan5m, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "MaxLength", _dMaxLength, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "CreateWhenLongMoreThanDbLevelHeight", _bCreateWhenLongMoreThanDbLevelHeight, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "Mutil", _iMutil, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "CreateWhenWindoorLongMoreThan2m", _bCreateWhenWindoorLongMoreThan2m, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "WindoorWidth", _dWindoorWidth, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "GzzHeightByFloor", _bGzzHeightByFloor, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "GzzHeightByWindoor", _bGzzHeightByWindoor, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "WindoorWidth2", _dWindoorWidth2, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "NoMYCOnWindoorSide", _bNoMYCOnWindoorSide, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "OnlyJZQ", _bOnlyJZQ, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "FilderWallWidth", _bFilderWallWidth, node1);
            XMLUtility.AddXmlAttribute(xmlDoc, "WallCoreWidth", _nWallCoreWidth, node1);
            root.AppendChild(node1);
            // Overwrites any existing file at the path.
            xmlDoc.Save(filePath);
        }
    }
}

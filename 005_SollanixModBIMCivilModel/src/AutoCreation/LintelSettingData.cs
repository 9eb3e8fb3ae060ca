/*
 * Keeps one shared lintel configuration in memory, loaded from an XML file the first time Instance
 * is called and written back by SaveParamToFile or SaveToFile. Loading builds a list of
 * LintelTypeItem rows, each mapping a hole-width range to a lintel width and height. It also reads
 * two option pairs, each a flag with a distance, from a second group of elements.
 * GetLintelHeightByHoleWidth searches those rows in list order for the first range that contains a
 * given hole width. SaveToFile writes the same element names that ReadFromConfigFile looks for, so
 * a saved file reads back into the same values.
 */
namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using DevExpress.Xpf.Core;
    using Sollanix.QUAMEVIK.ToolKit.Revit;
    using Utils;

    public class LintelSettingData
    {
        /// <summary>
        /// Shared instance, null until the first call to Instance creates and loads it.
        /// </summary>
        private static LintelSettingData lintelSettingData;
        /// <summary>
        /// Filled from MaxDistance under UseSetting and written back to the same place.
        /// </summary>
        private int _betweenHoleDistance;
        /// <summary>
        /// Filled from MaxDistance under CantileverSetting and written back to the same place.
        /// </summary>
        private int _cantileverLength;
        private bool _isMergeLintelBetweenHole;
        private bool _isSelectCantilever;
        private ObservableCollection<LintelTypeItem> _lintelTypeItems;

        /// <summary>
        /// Private, so Instance is the only way to get an object. The list starts empty so
        /// ReadFromConfigFile can append to it, and a failed load leaves it empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LintelSettingData()
        {
            this.LintelTypeItems = new ObservableCollection<LintelTypeItem>();
        }

        public int BetweenHoleDistance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._betweenHoleDistance; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._betweenHoleDistance = value; }
        }

        public int CantileverLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._cantileverLength; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._cantileverLength = value; }
        }

        public bool IsMergeLintelBetweenHole
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._isMergeLintelBetweenHole; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._isMergeLintelBetweenHole = value; }
        }

        public bool IsSelectCantilever
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._isSelectCantilever; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._isSelectCantilever = value; }
        }

        public ObservableCollection<LintelTypeItem> LintelTypeItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._lintelTypeItems; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._lintelTypeItems = value; }
        }

        /// <summary>
        /// Creates and loads the object only on the first call; later calls return the same object
        /// without reading the file again. The result of ReadFromConfigFile is not checked, so
        /// after a failed load the instance keeps an empty list and default options.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LintelSettingData Instance()
        {
            if (lintelSettingData == null)
            {
                lintelSettingData = new LintelSettingData();
                // Same path that SaveParamToFile writes to, so saved changes are what the next
                // load sees.
                string path = Path.Combine(Sollanix.QUAMEVIK.ToolKit.Utils.Common.FolderVisitor.GetDataFolderByName("StdConfig"), "Civil", "NetBeam.xml");
                lintelSettingData.ReadFromConfigFile(path);
            }

            return lintelSettingData;
        }

        /// <summary>
        /// Returns true with both outputs set from the first matching row, or false with both left
        /// at 0 when no row matches. The lower bound counts as inside, with 0.001 of slack, and the
        /// upper bound does not. With rows 900~1200 and 1200~1500, a converted width of 1200 skips
        /// the first row and matches the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetLintelHeightByHoleWidth(double dHoleWidth, out int lintelWidth, out int lintelHeight)
        {
            lintelWidth = 0;
            lintelHeight = 0;
            // MathTool.RevitTomm converts the width before it is compared with the integer bounds
            // stored in each row.
            var dMmHoleWidth = MathTool.RevitTomm(dHoleWidth);
            foreach (var item in this.LintelTypeItems)
            {
                if ((dMmHoleWidth > item.MinHoleWidth - 0.001) && (dMmHoleWidth < item.MaxHoleWidth))
                {
                    // The stored width may be this fixed text instead of a number. In that case -1
                    // is returned in place of a parsed width.
                    if (item.LintelWidth.Equals("自动设定"))
                    {
                        lintelWidth = -1;
                    }
                    else
                    {
                        // If the text does not parse, TryParse sets lintelWidth to 0 and the
                        // method still returns true.
                        int.TryParse(item.LintelWidth, out lintelWidth);
                    }

                    lintelHeight = item.LintelHeight;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends rows to LintelTypeItems without clearing it first, so a second call on the same
        /// object adds duplicate rows. Returns false only when the file cannot be loaded. int.Parse
        /// throws on any numeric field whose text is not an integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadFromConfigFile(string filePath)
        {
            var xmlDoc = new XmlDocument();
            // A null resolver stops external entities and DTD references from being resolved while
            // the document loads.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(filePath);
            }
            catch (Exception ex)
            {
                // The load error is shown to the user in a message box instead of being thrown to
                // the caller.
                DXMessageBox.Show(ex.Message);
                return false;
            }

            var rootNode = xmlDoc.SelectSingleNode("CivilConfig");
            // Every root child other than EncryptionItems is treated as the options group.
            // SaveToFile names that group RemoveSettings.
            foreach (XmlElement element in rootNode.ChildNodes)
            {
                if (element.Name.Equals("EncryptionItems"))
                {
                    // Each child element becomes one row, whatever its name. Unknown child names
                    // are ignored, and missing ones leave the row's defaults of 0 or null.
                    foreach (XmlElement encryptionEle in element)
                    {
                        var item = new LintelTypeItem();
                        foreach (XmlNode node in encryptionEle.ChildNodes)
                        {
                            if (node.Name.Equals("MinHoleWidth"))
                            {
                                item.MinHoleWidth = int.Parse(node.InnerText);
                            }
                            else if (node.Name.Equals("MaxHoleWidth"))
                            {
                                item.MaxHoleWidth = int.Parse(node.InnerText);
                            }
                            else if (node.Name.Equals("LintelWidth"))
                            {
                                // Kept as text because it can hold the marker string checked in
                                // GetLintelHeightByHoleWidth.
                                item.LintelWidth = node.InnerText;
                            }
                            else if (node.Name.Equals("LintelHeight"))
                            {
                                item.LintelHeight = int.Parse(node.InnerText);
                            }
                        }

                        // Rows keep their file order, which is the order
                        // GetLintelHeightByHoleWidth searches, so the earlier of two overlapping
                        // ranges wins.
                        LintelTypeItems.Add(item);
                    }
                }
                else
                {
                    foreach (XmlElement removeEle in element)
                    {
                        if (removeEle.Name.Equals("UseSetting"))
                        {
                            foreach (XmlNode node in removeEle.ChildNodes)
                            {
                                if (node.Name.Equals("IsUse"))
                                {
                                    // The upper-cased compare accepts the "True" that
                                    // bool.ToString writes in SaveToFile. Any other text gives
                                    // false.
                                    this.IsMergeLintelBetweenHole = node.InnerText.ToUpper().Equals("TRUE");
                                }
                                else if (node.Name.Equals("MaxDistance"))
                                {
                                    // MaxDistance appears in both groups, and the parent element
                                    // decides which property it sets.
                                    this.BetweenHoleDistance = int.Parse(node.InnerText);
                                }
                            }
                        }
                        else if (removeEle.Name.Equals("CantileverSetting"))
                        {
                            foreach (XmlNode node in removeEle.ChildNodes)
                            {
                                if (node.Name.Equals("IsUse"))
                                {
                                    this.IsSelectCantilever = node.InnerText.ToUpper().Equals("TRUE");
                                }
                                else if (node.Name.Equals("MaxDistance"))
                                {
                                    this.CantileverLength = int.Parse(node.InnerText);
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes to the same path that Instance reads from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveParamToFile()
        {
            var filePath = Path.Combine(Sollanix.QUAMEVIK.ToolKit.Utils.Common.FolderVisitor.GetDataFolderByName("StdConfig"), "Civil", "NetBeam.xml");
            this.SaveToFile(filePath);
        }

        /// <summary>
        /// Builds a new document from the current values and saves it over filePath. The element
        /// names and nesting match what ReadFromConfigFile reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToFile(string filePath)
        {
            var doc = new XmlDocument();
            _ = doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            var nodeConfig = doc.CreateElement("CivilConfig");
            _ = doc.AppendChild(nodeConfig); // 创建一个根节点（一级节点）

            var nodeEncryptions = doc.CreateElement("EncryptionItems");
            _ = nodeConfig.AppendChild(nodeEncryptions);
            var index = 0;
            foreach (var item in this.LintelTypeItems)
            {
                var nodeEncryptionItem = doc.CreateElement("EncryptionItem");
                // Each row gets an Index attribute counting up from 0. ReadFromConfigFile ignores
                // this attribute and relies on element order.
                XMLUtility.AddXmlAttribute(doc, "Index", index, nodeEncryptionItem);
                _ = nodeEncryptions.AppendChild(nodeEncryptionItem);
                index++;

                var nodeMinHoleWidth = doc.CreateElement("MinHoleWidth");
                var nodeMaxHoleWidth = doc.CreateElement("MaxHoleWidth");
                var nodeLintelWidth = doc.CreateElement("LintelWidth");
                var nodeLintelHeight = doc.CreateElement("LintelHeight");

                _ = nodeEncryptionItem.AppendChild(nodeMinHoleWidth);
                _ = nodeEncryptionItem.AppendChild(nodeMaxHoleWidth);
                _ = nodeEncryptionItem.AppendChild(nodeLintelWidth);
                _ = nodeEncryptionItem.AppendChild(nodeLintelHeight);

                nodeMinHoleWidth.InnerText = item.MinHoleWidth.ToString();
                nodeMaxHoleWidth.InnerText = item.MaxHoleWidth.ToString();
                nodeLintelWidth.InnerText = item.LintelWidth;
                nodeLintelHeight.InnerText = item.LintelHeight.ToString();
            }

            var nodeRemoves = doc.CreateElement("RemoveSettings");
            _ = nodeConfig.AppendChild(nodeRemoves);
            var nodeRemoveUse = doc.CreateElement("UseSetting");
            _ = nodeRemoves.AppendChild(nodeRemoveUse);
            var removeUse = doc.CreateElement("IsUse");
            var removeDistance = doc.CreateElement("MaxDistance");
            // bool.ToString gives "True" or "False", which the case-insensitive check on load
            // turns back into the flag.
            removeUse.InnerText = this.IsMergeLintelBetweenHole.ToString();
            removeDistance.InnerText = this.BetweenHoleDistance.ToString();
            _ = nodeRemoveUse.AppendChild(removeUse);
            _ = nodeRemoveUse.AppendChild(removeDistance);

            var nodeCantilever = doc.CreateElement("CantileverSetting");
            _ = nodeRemoves.AppendChild(nodeCantilever);
            var cantileverUse = doc.CreateElement("IsUse");
            var cantileverDistance = doc.CreateElement("MaxDistance");
            cantileverUse.InnerText = this.IsSelectCantilever.ToString();
            cantileverDistance.InnerText = this.CantileverLength.ToString();
            _ = nodeCantilever.AppendChild(cantileverUse);
            _ = nodeCantilever.AppendChild(cantileverDistance);

            // Unlike loading, a save failure is not caught here and reaches the caller.
            doc.Save(filePath);
        }
    }
}

/*
 * Keeps one shared set of reserved-hole options and a pipe size table, and picks a casing diameter
 * from that table. The first call to Instance builds the object, which sets default options and
 * then fills the table from an XML data file. FindHoleOuterDiameterByPipeDiameter reads both the
 * table and Less300SizeType, so changes made through the shared object affect later lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    public class ReservedHoleSettingData
    {
        private static ReservedHoleSettingData reservedHoleSettingData;

        /// <summary>
        /// The list must exist before ReadPipeDataInfo runs, because that method clears the list
        /// and adds to it; if loading fails, the list stays empty.
        /// </summary>
        private ReservedHoleSettingData()
        {
            IsLinkDoc = true;
            IsCheckBeam = true;
            IsCheckBoard = true;
            IsCheckWall = true;
            IsCheckPipe = true;
            IsCheckDuct = true;
            IsCheckBridge = true;
            IsCircleShape = true;
            PipeExtentedLength = 40;
            IsAddPipeCasing = true;
            PipeHoleDistance = 0;
            IsAutoCalcPipeSize = false;
            Less300SizeType = "Next Size";
            More300SizeExtentedLength = 40;
            DuctExtentedLength = 40;
            IsAddDuctCasing = true;
            DuctHoleDistance = 0;
            BridgeExtentedLength = 40;
            IsAddBridgeCasing = true;
            BridgeHoleDistance = 0;
            PipeDataItemList = new List<PipeDataItem>();
            ReadPipeDataInfo();
        }

        public bool IsLinkDoc { get; set; }

        public int BridgeExtentedLength { get; set; }

        public int BridgeHoleDistance { get; set; }

        public int DuctExtentedLength { get; set; }

        public int DuctHoleDistance { get; set; }

        public bool IsAddBridgeCasing { get; set; }

        public bool IsAddDuctCasing { get; set; }

        public bool IsAddPipeCasing { get; set; }

        public bool IsAutoCalcPipeSize { get; set; }

        public bool IsCheckBeam { get; set; }

        public bool IsCheckBoard { get; set; }

        public bool IsCheckBridge { get; set; }

        public bool IsCheckDuct { get; set; }

        public bool IsCheckPipe { get; set; }

        public bool IsCheckWall { get; set; }

        public bool IsCircleShape { get; set; }

        /// <summary>
        /// Matched by exact string against "Next Size" and "Next 2 Size". Any other value makes
        /// FindHoleOuterDiameterByPipeDiameter return the pipe size unchanged.
        /// </summary>
        public string Less300SizeType { get; set; }

        public int More300SizeExtentedLength { get; set; }

        public int PipeExtentedLength { get; set; }

        public int PipeHoleDistance { get; set; }

        public List<PipeDataItem> PipeDataItemList { get; set; }

        /// <summary>
        /// The object is built on the first call only; later calls return the same object.
        /// </summary>
        public static ReservedHoleSettingData Instance()
        {
            if (reservedHoleSettingData == null)
            {
                reservedHoleSettingData = new ReservedHoleSettingData();
            }
            return reservedHoleSettingData;
        }

        /// <summary>
        /// 根据内容物口径寻找套管口径
        /// </summary>
        public double FindHoleOuterDiameterByPipeDiameter(double pipeOuterSize)
        {
            // If no step applies or the step runs past the end of the table, the input size is
            // returned as is.
            double holeOuterDiameter = pipeOuterSize;
            var selectedIndex = -1;
            // The range test assumes the table is sorted by ascending OuterDiameter. For example,
            // with ODs 48, 60, 76 and 89, a size of 55 falls in (48, 60] and selects index 1,
            // while exactly 48 selects index 0.
            for (int i = 0; i <= PipeDataItemList.Count - 2; i++)
            {
                var dataItem = PipeDataItemList[i];
                var nextDataItem = PipeDataItemList[i + 1];
                if (i == 0 && pipeOuterSize == dataItem.OuterDiameter)
                {
                    selectedIndex = 0;
                    break;
                }
                if (pipeOuterSize > dataItem.OuterDiameter && pipeOuterSize <= nextDataItem.OuterDiameter)
                {
                    selectedIndex = i + 1;
                    break;
                }
            }
            // The step is taken from the bracketing entry. Continuing the example, 55 gives OD 76
            // with "Next Size" and OD 89 with "Next 2 Size".
            if (Less300SizeType == "Next Size")
            {
                if (selectedIndex + 1 < PipeDataItemList.Count)
                {
                    holeOuterDiameter = PipeDataItemList[selectedIndex + 1].OuterDiameter;
                }
            }
            else if (Less300SizeType == "Next 2 Size")
            {
                if (selectedIndex + 2 < PipeDataItemList.Count)
                {
                    holeOuterDiameter = PipeDataItemList[selectedIndex + 2].OuterDiameter;
                }
            }
            return holeOuterDiameter;
        }

        private bool ReadPipeDataInfo()
        {
            string pipeHoleDataXmlFilePath = Path.Combine(FolderVisitor.GetDataFolderByName("Sollanix.ModBIM.CivilModel"), "ReservedHole", "PipeHoleData.xml");
            XmlDocument doc = new XmlDocument();
            try
            {
                // On a load error, the message is shown and false is returned before the list is
                // cleared.
                doc.Load(pipeHoleDataXmlFilePath);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message);
                return false;
            }
            PipeDataItemList.Clear();
            // Each child of the root element PipeHoleConfigs becomes one entry, in file order,
            // which the lookup relies on for sorting.
            foreach (XmlElement node in doc.SelectSingleNode("PipeHoleConfigs").ChildNodes)
            {
                PipeDataItem pipeDataItem = new PipeDataItem();
                // A missing attribute falls back to the literal default given here, so a bare
                // element adds a 25/48/41/3 entry. All sizes are in millimetres.
                pipeDataItem.NominalDiameter = XMLUtility.GetAttributeValue(node, "ND", 25);
                pipeDataItem.OuterDiameter = XMLUtility.GetAttributeValue(node, "OD", 48);
                pipeDataItem.InterDiameter = XMLUtility.GetAttributeValue(node, "ID", 41);
                pipeDataItem.OutTol = XMLUtility.GetAttributeValue(node, "OutTol", 3);
                PipeDataItemList.Add(pipeDataItem);
            }
            return true;
        }
    }

    /// <summary>
    /// One row of the pipe size table. Only OuterDiameter is read by the hole lookup.
    /// </summary>
    public class PipeDataItem
    {
        public int NominalDiameter { get; set; }

        public int OuterDiameter { get; set; }

        public int InterDiameter { get; set; }

        public int OutTol { get; set; }
    }
}

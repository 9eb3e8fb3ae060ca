/*
 * Holds the ring-beam settings: a table that maps a wall thickness to a beam section, plus three
 * placement options (wall top, wall middle, several middle beams), each with a selected flag and a
 * height. Instance() creates one shared object on first use and loads it from an XML file under
 * the data folder; later calls return that object without reloading. GetDataByWallWidth looks up a
 * section in the loaded table. SaveParamToFile writes the current values back to the same path
 * through SaveToFile, in the element layout that ReadFromConfigFile parses.
 */
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    public class RingBeamSettingData
    {
        /// <summary>
        /// Shared instance, created lazily by Instance().
        /// </summary>
        private static RingBeamSettingData ringBeamSettingData;
        private bool isSelectWallMiddle;
        private bool isSelectWallMiddleMultiple;
        private bool isSelectWallTop;
        private List<RingBeamTypeItem> ringBeamTypeItems;
        private double wallMiddleHeigh;
        private double wallMiddleHeighMultiple;
        private double wallTopHeigh;

        /// <summary>
        /// Private, so objects come only from Instance(). The list is created here so that
        /// ReadFromConfigFile can append to it, and so that a failed load leaves an empty table
        /// rather than null.
        /// </summary>
        private RingBeamSettingData()
        {
            RingBeamTypeItems = new List<RingBeamTypeItem>();
        }

        public bool IsSelectWallMiddle
        {
            get { return isSelectWallMiddle; }
            set { isSelectWallMiddle = value; }
        }

        public bool IsSelectWallMiddleMultiple
        {
            get { return isSelectWallMiddleMultiple; }
            set { isSelectWallMiddleMultiple = value; }
        }

        public bool IsSelectWallTop
        {
            get { return isSelectWallTop; }
            set { isSelectWallTop = value; }
        }

        public List<RingBeamTypeItem> RingBeamTypeItems
        {
            get { return ringBeamTypeItems; }
            set { ringBeamTypeItems = value; }
        }

        public double WallMiddleHeigh
        {
            get { return wallMiddleHeigh; }
            set { wallMiddleHeigh = value; }
        }

        public double WallMiddleHeighMultiple
        {
            get { return wallMiddleHeighMultiple; }
            set { wallMiddleHeighMultiple = value; }
        }

        public double WallTopHeigh
        {
            get { return wallTopHeigh; }
            set { wallTopHeigh = value; }
        }

        public static RingBeamSettingData Instance()
        {
            // The object is stored before the file is read. If loading fails, the instance keeps
            // its empty table and default values, and later calls do not retry.
            if (ringBeamSettingData == null)
            {
                ringBeamSettingData = new RingBeamSettingData();
                // The path is the DataModel data folder, then the AppConfig subfolder, then the
                // ring-beam file name. It is the same path SaveParamToFile writes to.
                string filePath = Path.Combine(FolderVisitor.GetDataFolderByName(FolderVisitor.DataModel)
                    , FolderVisitor.AppConfig
                    , ConstSettingFiles.RingBeamSettingFile);
                ringBeamSettingData.ReadFromConfigFile(filePath);
            }
            return ringBeamSettingData;
        }

        /// <summary>
        /// 根据墙体厚度值， 决定构造圈梁的截面大小
        /// </summary>
        public bool GetDataByWallWidth(double wallThickness, out int ringBeamWide, out int ringBeamHeigh)
        {
            // Both outputs start at 0, so a false return always leaves them at 0.
            ringBeamWide = 0;
            ringBeamHeigh = 0;
            // 遍历墙体厚度， 并根据墙体厚度 照表选取
            foreach (var item in RingBeamTypeItems)
            {
                // A result of 0 from CompareValue with tolerance 0.01 counts as a match. For
                // example, wall thickness 240 matches a row whose WallThickness is 240. The first
                // matching row wins, so any later duplicate rows are never used.
                if (MathCalcFunc.CompareValue(item.WallThickness, wallThickness, 0.01) == 0)
                {
                    // Width text equal to the literal 同墙厚 ("same as wall thickness") is reported
                    // as -1 rather than as a number, and the caller must interpret it.
                    if (item.RingBeamWide.Equals("同墙厚"))
                    {
                        ringBeamWide = -1;
                    }
                    else
                    {
                        // For example, "250" gives 250. Text that is not an integer leaves the
                        // width at 0, but the method still returns true.
                        int.TryParse(item.RingBeamWide, out ringBeamWide);
                    }
                    ringBeamHeigh = item.RingBeamHeigh;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parsed rows are appended to the existing list and do not replace it, so a second call
        /// adds duplicate rows. Returns false only when Load throws, after showing the message in a
        /// DevExpress message box. Parse errors in the element text are not caught and propagate to
        /// the caller.
        /// </summary>
        public bool ReadFromConfigFile(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(filePath);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message);
                return false;
            }
            // The root must be named RingBeamSetting. If it is absent, SelectSingleNode returns
            // null and the ChildNodes access throws.
            XmlNode rootNode = doc.SelectSingleNode("RingBeamSetting");
            foreach (XmlElement nodeElement in rootNode.ChildNodes)
            {
                // Every root child not named RingBeamTypeItems is treated as the options
                // container. SaveToFile names it WallOption, but that name is not checked here.
                if (nodeElement.Name.Equals("RingBeamTypeItems"))
                {
                    foreach (XmlElement item in nodeElement)
                    {
                        RingBeamTypeItem ringBeamTypeItem = new RingBeamTypeItem();
                        foreach (XmlNode subNode in item.ChildNodes)
                        {
                            if (subNode.Name.Equals("WallThickness"))
                            {
                                // Read as an integer, so text such as "240.5" throws
                                // FormatException. A missing sub-element leaves the default value
                                // (0 or null).
                                ringBeamTypeItem.WallThickness = int.Parse(subNode.InnerText);
                            }
                            else if (subNode.Name.Equals("RingBeamWide"))
                            {
                                ringBeamTypeItem.RingBeamWide = subNode.InnerText;
                            }
                            else if (subNode.Name.Equals("RingBeamHeigh"))
                            {
                                ringBeamTypeItem.RingBeamHeigh = int.Parse(subNode.InnerText);
                            }
                        }
                        // Each row is added even when some sub-elements are missing. The id
                        // attribute written by SaveToFile is not read back.
                        RingBeamTypeItems.Add(ringBeamTypeItem);
                    }
                }
                else
                {
                    foreach (XmlElement item in nodeElement)
                    {
                        if (item.Name.Equals("WallTop"))
                        {
                            foreach (XmlNode subNode in item.ChildNodes)
                            {
                                if (subNode.Name.Equals("IsSelected"))
                                {
                                    // The comparison ignores case. bool.ToString() writes "True",
                                    // which ToUpper turns into "TRUE". Any other text gives false.
                                    IsSelectWallTop = subNode.InnerText.ToUpper().Equals("TRUE");
                                }
                                else if (subNode.Name.Equals("Heigh"))
                                {
                                    // double.Parse uses the current culture, as does the
                                    // double.ToString() used when saving. The file therefore reads
                                    // back correctly under the same culture.
                                    WallTopHeigh = double.Parse(subNode.InnerText);
                                }
                            }
                        }
                        else if (item.Name.Equals("WallMiddle"))
                        {
                            foreach (XmlNode subNode in item.ChildNodes)
                            {
                                if (subNode.Name.Equals("IsSelected"))
                                {
                                    IsSelectWallMiddle = subNode.InnerText.ToUpper().Equals("TRUE");
                                }
                                else if (subNode.Name.Equals("Heigh"))
                                {
                                    // Same parsing rules as the wall-top height.
                                    WallMiddleHeigh = double.Parse(subNode.InnerText);
                                }
                            }
                        }
                        else if (item.Name.Equals("WallMiddleMultiple"))
                        {
                            foreach (XmlNode subNode in item.ChildNodes)
                            {
                                if (subNode.Name.Equals("IsSelected"))
                                {
                                    IsSelectWallMiddleMultiple = subNode.InnerText.ToUpper().Equals("TRUE");
                                }
                                else if (subNode.Name.Equals("Heigh"))
                                {
                                    // Same parsing rules as the wall-top height.
                                    WallMiddleHeighMultiple = double.Parse(subNode.InnerText);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes to the same path that Instance() loaded from, so the saved values are picked up
        /// the next time the instance is created.
        /// </summary>
        public void SaveParamToFile()
        {
            string filePath = Path.Combine(FolderVisitor.GetDataFolderByName(FolderVisitor.DataModel)
                , FolderVisitor.AppConfig
                , ConstSettingFiles.RingBeamSettingFile);
            SaveToFile(filePath);
        }

        public void SaveToFile(string filePath)
        {
            // Rebuilds the whole document from memory, so the file ends up with only the current
            // values. The layout is the declaration, then the RingBeamSetting root containing
            // RingBeamTypeItems, then WallOption.
            XmlDocument doc = new XmlDocument();
            // 添加docment
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null)); //<?xml version="1.0" encoding="utf-8">
            XmlElement root = doc.CreateElement("RingBeamSetting");// 根结点 <RingBeamSetting></RingBeamSetting>
            doc.AppendChild(root);
            XmlElement ringTypeList = doc.CreateElement("RingBeamTypeItems");
            root.AppendChild(ringTypeList);

            XmlElement wallOptionList = doc.CreateElement("WallOption");
            root.AppendChild(wallOptionList);

            // 保存圈梁配置列表
            foreach (var item in RingBeamTypeItems)
            {
                XmlElement typeItem = doc.CreateElement("Item");
                // An id attribute carrying the wall thickness is passed to
                // XMLUtility.AddXmlAttribute for this row.
                XMLUtility.AddXmlAttribute(doc, "id", item.WallThickness, typeItem);
                ringTypeList.AppendChild(typeItem);

                XmlElement wallThickNode = doc.CreateElement("WallThickness");
                XmlElement ringBeamWide = doc.CreateElement("RingBeamWide");
                XmlElement ringBeamHeigh = doc.CreateElement("RingBeamHeigh");

                typeItem.AppendChild(wallThickNode);
                typeItem.AppendChild(ringBeamWide);
                typeItem.AppendChild(ringBeamHeigh);

                // Element names and formats match the reads in ReadFromConfigFile: integer
                // thickness and height, and the width as stored text.
                wallThickNode.InnerText = item.WallThickness.ToString();
                ringBeamWide.InnerText = item.RingBeamWide;
                ringBeamHeigh.InnerText = item.RingBeamHeigh.ToString();
            }
            // 保存墙体顶部配置设置
            XmlElement wallTopEle = doc.CreateElement("WallTop");
            wallOptionList.AppendChild(wallTopEle);
            XmlElement isSelectWallTop = doc.CreateElement("IsSelected");
            XmlElement wallTopHeigh = doc.CreateElement("Heigh");
            // Writes "True" or "False", which the ToUpper check accepts on load.
            isSelectWallTop.InnerText = IsSelectWallTop.ToString();
            wallTopHeigh.InnerText = WallTopHeigh.ToString();
            wallTopEle.AppendChild(isSelectWallTop);
            wallTopEle.AppendChild(wallTopHeigh);

            // 保存墙体中部配置
            XmlElement wallMiddleEle = doc.CreateElement("WallMiddle");
            wallOptionList.AppendChild(wallMiddleEle);

            XmlElement isSelectWallMiddle = doc.CreateElement("IsSelected");
            XmlElement wallMiddleHeigh = doc.CreateElement("Heigh");
            isSelectWallMiddle.InnerText = IsSelectWallMiddle.ToString();
            wallMiddleHeigh.InnerText = WallMiddleHeigh.ToString();
            wallMiddleEle.AppendChild(isSelectWallMiddle);
            wallMiddleEle.AppendChild(wallMiddleHeigh);

            // 保存墙体中部多道配置
            XmlElement wallMiddleMultipleEle = doc.CreateElement("WallMiddleMultiple");
            wallOptionList.AppendChild(wallMiddleMultipleEle);

            XmlElement isSelectWallMiddleMiddle = doc.CreateElement("IsSelected");
            XmlElement wallMiddleMultipleHeigh = doc.CreateElement("Heigh");
            isSelectWallMiddleMiddle.InnerText = IsSelectWallMiddleMultiple.ToString();
            wallMiddleMultipleHeigh.InnerText = WallMiddleHeighMultiple.ToString();
            wallMiddleMultipleEle.AppendChild(isSelectWallMiddleMiddle);
            wallMiddleMultipleEle.AppendChild(wallMiddleMultipleHeigh);

            // Overwrites the file at filePath. Unlike loading, exceptions are not caught here and
            // reach the caller.
            doc.Save(filePath);
        }
    }

    /// <summary>
    /// One row of the section table. RingBeamWide is a string because it can hold a non-numeric
    /// marker, which GetDataByWallWidth handles separately.
    /// </summary>
    public class RingBeamTypeItem
    {
        /// <summary>
        /// Integer height, written and parsed as whole text.
        /// </summary>
        private int ringBeamHeigh;         // 圈梁高度
        private string ringBeamWide;       // 圈梁宽度
        /// <summary>
        /// Integer thickness. GetDataByWallWidth compares it with a double thickness at tolerance
        /// 0.01.
        /// </summary>
        private int wallThickness;         // 墙体厚度

        public int RingBeamHeigh
        {
            get { return ringBeamHeigh; }
            set { ringBeamHeigh = value; }
        }

        public string RingBeamWide
        {
            get { return ringBeamWide; }
            set { ringBeamWide = value; }
        }

        public int WallThickness
        {
            get { return wallThickness; }
            set { wallThickness = value; }
        }
    }
}

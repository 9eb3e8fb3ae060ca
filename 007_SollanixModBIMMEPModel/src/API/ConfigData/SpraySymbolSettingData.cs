/*
 * Loads, holds and saves a list of entries that map a size range (minimum and maximum) to a symbol
 * name, kept in an XML file under a data folder. Intance creates the single shared
 * SpraySymbolConfig on first use, builds the file path and calls ReadData, which adds one entry
 * per SET child of the RULE element and sorts the list by minimum size. SaveData writes the
 * current list back to the same path. Entries raise change notifications when a property is set,
 * so the list can be edited through data binding before saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.API.ConfigData
{
    /// <summary>
    /// 喷淋图块配置
    /// </summary>
    public class SpraySymbolConfig
    {
        /// <summary>
        /// 喷淋布置尺寸与图块的映射
        /// </summary>
      
        public List<SpraySymbolSettingData> ListSours { get => listSours; set => listSours = value; }

        /// <summary>
        /// Shared instance, created on the first Intance call and returned by every later call.
        /// </summary>
        private static SpraySymbolConfig spraySymbolConfig = null;
        /// <summary>
        /// Set only in Intance, before ReadData runs, so both ReadData and SaveData use the path
        /// built there.
        /// </summary>
        private static string strXMLPath = string.Empty;
        private List<SpraySymbolSettingData> listSours = new List<SpraySymbolSettingData>();

        /// <summary>
        /// Private, so Intance is the only way to obtain an instance.
        /// </summary>
        private SpraySymbolConfig()
        {
        }
       
        #region Method Publick
        /// <summary>
        /// 获取喷淋图块配置
        /// </summary>
        /// <returns></returns>
        public static SpraySymbolConfig Intance()
        {
            // The file is read only on this first call; a failed read is not retried, and the
            // empty instance is still cached.
            if (spraySymbolConfig == null)
            {
                spraySymbolConfig = new SpraySymbolConfig();
                strXMLPath = System.IO.Path.Combine(FolderVisitor.GetDataFolderByName(Define.SpecalFolder.SPECFAMILYFOLDER), Define.Config.ConfirmConfig, Define.Config.SpraysymbolConfig);                
                spraySymbolConfig.ReadData();
            }
            return spraySymbolConfig;
        }
       

        
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <returns></returns>
        public bool ReadData()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(strXMLPath);
            }
            catch(Exception ex)
            {
                // On load failure the list is left unchanged and false tells the caller nothing
                // was read.
                MessageBox.Show(ex.Message);
                return false;
            }
            // Child nodes with any name other than SET are skipped; ReadData adds to the list
            // without clearing it first.
            foreach (XmlElement node in xmlDoc.SelectSingleNode(Define.SpraysymbolData.RULE).ChildNodes)
            {
                if (node.Name.Equals(Define.SpraysymbolData.SET))
                {
                    // The fallbacks 25 and 50 match the field defaults in SpraySymbolSettingData.
                    int nMinSize = XMLUtility.GetAttributeValue(node, Define.SpraysymbolData.MIN_SIZE, 25);
                    int nMaxSize = XMLUtility.GetAttributeValue(node, Define.SpraysymbolData.MAX_SIZE, 50);
                    string strSymbolName = XMLUtility.GetAttributeValue(node, Define.SpraysymbolData.SYMBOLNAME, Define.SpraysymbolData.DEFAULT_STRING);
                    ListSours.Add(new SpraySymbolSettingData(nMinSize, nMaxSize, strSymbolName));
                }
            }
            // Orders entries by ascending minimum size, e.g. minimums 50, 25 become 25, 50.
            ListSours.Sort((spraySymbolSettingData1, spraySymbolSettingData2) => 
            {
                return spraySymbolSettingData1.NMinSize.CompareTo(spraySymbolSettingData2.NMinSize);
            });
            return true;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        public void SaveData()
        {
            // A new document is built rather than the loaded one being edited, so the file ends up
            // holding only the RULE element with one SET element per entry, in list order.
            XmlDocument xDocument = new XmlDocument();
            xDocument.AppendChild(xDocument.CreateXmlDeclaration(Define.Config.DECLARATION, Define.Config.ENCODING, Define.Config.STANDALONE));
            XmlElement root = xDocument.CreateElement(Define.SpraysymbolData.RULE);
            xDocument.AppendChild(root);
            for (int i = 0; i < ListSours.Count; i++)
            {
                XmlElement element = xDocument.CreateElement(Define.SpraysymbolData.SET);
                root.AppendChild(element);
                XMLUtility.AddXmlAttribute(xDocument, Define.SpraysymbolData.MIN_SIZE, ListSours[i].NMinSize, element);
                XMLUtility.AddXmlAttribute(xDocument, Define.SpraysymbolData.MAX_SIZE, ListSours[i].NMaxSize, element);
                XMLUtility.AddXmlAttribute(xDocument, Define.SpraysymbolData.SYMBOLNAME, ListSours[i].StrSymbolName, element);
            }
            // Overwrites the file that ReadData loaded.
            xDocument.Save(strXMLPath);
        }
        #endregion
    }
    /// <summary>
    /// One size-range entry; the two-argument constructor is used when reading the file.
    /// </summary>
    public class SpraySymbolSettingData:INotifyPropertyChanged
    {
        private int nMinSize = 25;
        private int nMaxSize = 50;
        private string strSymbolName = string.Empty;
        public SpraySymbolSettingData()
        {
        }
        public SpraySymbolSettingData(int nMinSize, int nMaxSize, string symbolname)
        {
            this.nMinSize = nMinSize;
            this.nMaxSize = nMaxSize;
            this.strSymbolName = symbolname;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate even if a
            // handler unsubscribes between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        /// <summary>
        /// Each setter raises PropertyChanged even when the value is unchanged, and nothing checks
        /// that the minimum stays at or below the maximum.
        /// </summary>
        public int NMaxSize { get => nMaxSize; set { nMaxSize = value; OnPropertyChanged("NMaxSize"); } }
        public int NMinSize { get => nMinSize; set { nMinSize = value; OnPropertyChanged("NMinSize"); } }
        public string StrSymbolName { get => strSymbolName; set { strSymbolName = value; OnPropertyChanged("StrSymbolName"); } }
    }
}

/*
 * Round-trips each settings class through a private copy of its shipped XML file. Settings.Copy
 * gives every test its own temp file, and Settings.Use points the class's static file path and
 * shared instance at it and then calls ReadData. Calling Use again after SaveData builds a new
 * instance from the saved file, so each second set of asserts checks what was written rather than
 * the object still in memory.
 */
using System.IO;
using System.Linq;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// Each settings class reads its shipped file, and what it saves reads back.
    /// </summary>
    public class ConfigDataTests
    {
        [Fact]
        public void SprayTransConfig_ReadsTheHazardTablesAndSavesThem()
        {
            // The copy keeps SaveData from writing over the shipped file or another test's file.
            string file = Settings.Copy("MEP模型改移-喷淋/Config/ConfigData.xml");
            SprayTransConfig config = Settings.Use<SprayTransConfig>(file);
            Assert.Equal(new[] { "危险等级一级", "危险等级二级", "危险等级三级" }, config.DangerousLevelReferences.Keys);
            // Item 2 is the third row of the second hazard table; its owner must be that same
            // list, so reading sets the back-reference.
            PipeDiameterReferenceItem item = config.DangerousLevelReferences["危险等级二级"][2];
            Assert.Equal(40, item.PipeDiameter);
            Assert.Equal(4, item.SpraySpreadMaxNum);
            Assert.Same(config.DangerousLevelReferences["危险等级二级"], item.owner);
            Assert.Equal("危险等级一级", config.DangerousLevel);
            // MainPipeDiameter is asserted again after saving, though untouched, to show that
            // values left alone survive the save.
            Assert.Equal(80, config.MainPipeDiameter);

            item.SpraySpreadMaxNum = 7;
            config.DangerousLevel = "危险等级二级";
            config.IsOnlyMainSprPipe = true;
            config.SaveData();
            // A new instance reads the saved file, and the edited row, the chosen level and the
            // flag must all come back.
            config = Settings.Use<SprayTransConfig>(file);
            Assert.Equal(7, config.DangerousLevelReferences["危险等级二级"][2].SpraySpreadMaxNum);
            Assert.Equal("危险等级二级", config.DangerousLevel);
            Assert.True(config.IsOnlyMainSprPipe);
            Assert.Equal(80, config.MainPipeDiameter);
        }

        [Fact]
        public void SpraySymbolConfig_KeepsTheSizeRulesSortedByTheirSmallestSize()
        {
            string file = Settings.Copy("MEP模型改移-喷淋/Config/SpraySymbolConfig.xml");
            SpraySymbolConfig config = Settings.Use<SpraySymbolConfig>(file);
            // The shipped file holds one rule, whose smallest size is 25.
            Assert.Equal(new[] { 25 }, config.ListSours.Select(s => s.NMinSize));

            // These are added out of order, 65 first and then 10.
            config.ListSours.Add(new SpraySymbolSettingData(65, 150, "DN65"));
            config.ListSours.Add(new SpraySymbolSettingData(10, 20, "DN15"));
            config.SaveData();
            config = Settings.Use<SpraySymbolConfig>(file);
            // After the round trip the rules run by smallest size, 10, 25, 65, so the shipped
            // rule, whose name is empty, lands between the two added ones.
            Assert.Equal(new[] { "DN15", "", "DN65" }, config.ListSours.Select(s => s.StrSymbolName));
            // The largest size, 150, stays with its row when the row moves to the end.
            Assert.Equal(150, config.ListSours[2].NMaxSize);
        }

        [Fact]
        public void CableAndDuctTransConfig_ReadTheirSettingsAndSaveTheWidths()
        {
            string cableFile = Settings.Copy("MEP模型改移-桥架/Config/ConfigData.xml");
            CableTransConfig cable = Settings.Use<CableTransConfig>(cableFile);
            Assert.False(cable.isDan);
            Assert.Equal(1000, cable.maxLen);
            cable.isDan = true;
            cable.listWidth.AddRange(new[] { 100.0, 200.0 });
            cable.SaveData();
            cable = Settings.Use<CableTransConfig>(cableFile);
            Assert.True(cable.isDan);
            Assert.Equal(new[] { 100.0, 200.0 }, cable.listWidth);

            string ductFile = Settings.Copy("MEP模型改移-风管/Config/ConfigData.xml");
            DuctTransConfig duct = Settings.Use<DuctTransConfig>(ductFile);
            Assert.Equal(0, duct.AlignType);
            duct.AlignType = 2;
            duct.defHeight = 250;
            duct.SaveData();
            duct = Settings.Use<DuctTransConfig>(ductFile);
            Assert.Equal(2, duct.AlignType);
            Assert.Equal(250, duct.defHeight);
            // The duct's width list stays empty through its own save.
            Assert.Empty(duct.listWidth);
        }

        [Fact]
        public void SpeedTurnOverConfigData_ReadsEachSideAndKeepsValuesOnAFileWithoutItsRoot()
        {
            string file = Settings.Copy("ModBIM/Config/SpeedTurnOverConfig.xml");
            SpeedTurnOverConfigData config = Settings.Use<SpeedTurnOverConfigData>(file);
            Assert.Equal(1, config.SingleTurnOverAngle);
            Assert.Equal(150, config.MuchStartTurnOverHeight);
            Assert.True(config.DoubleIsBatchTurnOver);

            config.CurTabIndex = 2;
            config.DoubleTurnDirect = 3;
            config.MuchDegreeBySelf = 30;
            config.SaveData();
            config = Settings.Use<SpeedTurnOverConfigData>(file);
            Assert.Equal(2, config.CurTabIndex);
            Assert.Equal(3, config.DoubleTurnDirect);
            Assert.Equal(30, config.MuchDegreeBySelf);

            // Here the file's root element differs: ReadData reports false, and the instance keeps
            // CurTabIndex 2 from the earlier read rather than resetting it.
            File.WriteAllText(file, "<Other><CurTab Index=\"0\" /></Other>");
            Assert.False(config.ReadData());
            Assert.Equal(2, config.CurTabIndex);
        }
    }
}

/*
 * Reads the lintel and ring-beam settings from the shipped XML beside the test assembly into the
 * objects Instance() returns. It then checks the size lookups and flags read from them. Each list
 * is cleared first, so entries from an earlier read can't remain.
 */
using System;
using System.IO;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>The shipped settings, read as the creators read them, and the size rules on them.</summary>
    public class SettingsTests
    {
        private const double Mm = 1 / 304.8;

        private static string Shipped(params string[] path) =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SollaNix", Path.Combine(path));

        [Fact]
        public void Lintels_SizedByTheOpeningWidthBand()
        {
            LintelSettingData settings = LintelSettingData.Instance();
            settings.LintelTypeItems.Clear();
            Assert.True(settings.ReadFromConfigFile(Shipped("StdConfig", "Civil", "NetBeam.xml")));

            // Opening widths are passed in feet. 1500 mm falls in a band giving height 180 and
            // width -1, 900 mm in one giving height 120, and 3000 mm in no band, so the lookup
            // returns false.
            Assert.True(settings.GetLintelHeightByHoleWidth(1500 * Mm, out int width, out int height));
            Assert.Equal(-1, width);
            Assert.Equal(180, height);
            Assert.True(settings.GetLintelHeightByHoleWidth(900 * Mm, out _, out height));
            Assert.Equal(120, height);
            Assert.False(settings.GetLintelHeightByHoleWidth(3000 * Mm, out _, out _));
            Assert.True(settings.IsSelectCantilever);
            Assert.Equal(250, settings.CantileverLength);
        }

        [Fact]
        public void RingBeams_SizedByTheWallThickness()
        {
            RingBeamSettingData settings = RingBeamSettingData.Instance();
            settings.RingBeamTypeItems.Clear();
            Assert.True(settings.ReadFromConfigFile(Shipped("DataModel", "Config", ConstSettingFiles.RingBeamSettingFile)));

            // 240.004 mm still matches the 240 band despite the small excess, while 300 mm matches
            // no band.
            Assert.True(settings.GetDataByWallWidth(240.004, out int width, out int height));
            Assert.Equal(-1, width);
            Assert.Equal(240, height);
            Assert.False(settings.GetDataByWallWidth(300, out _, out _));
            Assert.True(settings.IsSelectWallMiddle);
            Assert.Equal(4, settings.WallMiddleHeigh);
        }
    }
}

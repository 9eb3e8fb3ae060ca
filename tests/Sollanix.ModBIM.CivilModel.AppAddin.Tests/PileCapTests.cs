/*
 * Builds two pile-cap recognition items and one independent-foundation item from a size string and
 * a layer display type. It checks which parameter class each item picks and, for one item, the
 * length and width parsed from its size.
 */
using Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class PileCapTests
    {
        [Fact]
        public void RecognisedCaps_GetTheParameterClassOfTheirLayers_SizedAsListed()
        {
            // "1200X800" is expected to give Length 1200 and Width 800; the other two items use a
            // lower-case x, and their sizes are not checked.
            var threeLayers = new PileCapRecognitionViewModelItem(new IDGenerator()) { Size = "1200X800", CapForType = PileCapForeType.承台上层及下层均显示 };
            var twoLayers = new PileCapRecognitionViewModelItem(new IDGenerator()) { Size = "900x600", CapForType = PileCapForeType.承台上层及中层显示 };
            var foundation = new IndependentFoundationViewModelItem(new IDGenerator()) { Size = "1500x1500", CapForType = PileCapForeType.DoubleSurface };

            Assert.IsType<PileCapParam_Cap3>(threeLayers.PileCapParam);
            Assert.Equal(new[] { 1200.0, 800.0 }, new[] { threeLayers.PileCapParam.Length, threeLayers.PileCapParam.Width });
            Assert.IsType<PileCapParam_Cap2>(twoLayers.PileCapParam);
            Assert.IsType<PileCapParam_Cap3>(foundation.PileCapParam);
        }
    }
}

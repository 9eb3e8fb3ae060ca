// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.AppearanceAssetElement, a document's copy of a rendering asset.
using Autodesk.Revit.Utility;

namespace Autodesk.Revit.DB
{
    public class AppearanceAssetElement : Element
    {
        private Asset asset;

        public AppearanceAssetElement(Document document) : base(document) { }

        public Asset GetRenderingAsset() => asset;
    }
}

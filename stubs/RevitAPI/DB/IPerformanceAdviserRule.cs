// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.IPerformanceAdviserRule, a check the performance adviser runs over a document.
namespace Autodesk.Revit.DB
{
    public interface IPerformanceAdviserRule
    {
        void ExecuteElementCheck(Document document, Element element);
        void FinalizeCheck(Document document);
        string GetDescription();
        ElementFilter GetElementFilter(Document document);
        string GetName();
        void InitCheck(Document document);
        bool WillCheckElements();
    }
}

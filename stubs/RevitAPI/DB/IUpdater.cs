// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.IUpdater, an add-in's reaction to changes in a document.
namespace Autodesk.Revit.DB
{
    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }
}

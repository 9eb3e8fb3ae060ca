// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.RevitCommandId, the id of a Revit command.
namespace Autodesk.Revit.UI
{
    public class RevitCommandId
    {
        private RevitCommandId() { }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) => new RevitCommandId();
    }
}

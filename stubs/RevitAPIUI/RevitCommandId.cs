// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.RevitCommandId, the id of a Revit command.
namespace Autodesk.Revit.UI
{
    public class RevitCommandId
    {
        private RevitCommandId(PostableCommand command) { Command = command; }

        internal PostableCommand Command { get; }
        public string Name => "ID_" + Command;

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) => new RevitCommandId(postableCommand);
    }
}

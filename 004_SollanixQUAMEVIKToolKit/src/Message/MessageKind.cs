/*
 * Names the kinds of change a message can report, with explicit values 0 to 3.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Message;
using NetTopologySuite.Utilities;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{
    public enum MessageKind
    {
        ProjectCalced = 0,
        PropertyChanged = 1,
        ObjectAdded = 2,
        ObjectDeleted = 3,
    }
}

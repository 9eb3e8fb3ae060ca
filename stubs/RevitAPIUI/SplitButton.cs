// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.SplitButton, a pulldown button showing one of its buttons.
namespace Autodesk.Revit.UI
{
    public class SplitButton : PulldownButton
    {
        internal SplitButton(SplitButtonData data) : base(data) { }
    }
}

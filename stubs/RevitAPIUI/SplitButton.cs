// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.SplitButton, a pulldown whose current button runs on a click.
using System.Linq;

namespace Autodesk.Revit.UI
{
    public class SplitButton : PulldownButton
    {
        private PushButton current;

        internal SplitButton(SplitButtonData data) : base(data) { }

        public bool IsSynchronizedWithCurrentItem { get; set; } = true;

        public PushButton CurrentButton
        {
            get => current ?? GetItems().FirstOrDefault();
            set => current = value;
        }
    }
}

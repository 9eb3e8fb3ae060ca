// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.PulldownButton, a button holding a list of push buttons.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public class PulldownButton : RibbonButton
    {
        private readonly List<PushButton> items = new List<PushButton>();

        internal PulldownButton(PulldownButtonData data) : base(data) { }

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            var button = new PushButton(buttonData);
            items.Add(button);
            return button;
        }

        public IList<PushButton> GetItems() => items.AsReadOnly();
    }
}

/*
 * Rebuilds the add-in menu whenever the login state changes. Once SubcribeMessage registers this
 * instance with the UI message bus, each LoginStateChangedMessage is handled on the UI thread and
 * reloads the "MenuContent" menu for the MEP product through the supplied MenuManager.
 */
using Autodesk.Revit.UI;
using Hellang.MessageBus;
using Sollanix.QUAMEVIK.ToolKit.Message;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    public class LoginMessageProcessor : IHandle<LoginStateChangedMessage>
    {
        private readonly MenuManager menuManager = null;

        private readonly UIApplication uiApplication;

        public LoginMessageProcessor(UIApplication uiApplication, MenuManager menuManager)
        {
            this.menuManager = menuManager;
            this.uiApplication = uiApplication;
        }

        [HandleOnUIThread]
        public void Handle(LoginStateChangedMessage message)
        {
            this.menuManager.ReloadMenu(this.uiApplication, "MenuContent", ProductType.MEP);
        }

        public void SubcribeMessage()
        {
            // The constructor does not subscribe, so Handle receives nothing until this has been
            // called.
            UIMessageBus.GetInstance().Subcribe<LoginMessageProcessor>(this);
        }
    }
}

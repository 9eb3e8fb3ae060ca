/*
 * Reloads the add-in menu whenever a login state change is published on the UI message bus, once
 * SubcribeMessage has registered this handler.
 */
using Autodesk.Revit.UI;
using Hellang.MessageBus;
using Sollanix.QUAMEVIK.ToolKit.Message;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public class LoginMessageProcessor : IHandle<LoginStateChangedMessage>
	{
		private readonly MenuManager menuManager;
		private readonly UIApplication uiApplication;

		public LoginMessageProcessor(UIApplication uiApplication,
		MenuManager menuManager)
		{
			this.menuManager = menuManager;
			this.uiApplication = uiApplication;
		}

		public void SubcribeMessage()
		{
			UIMessageBus.GetInstance().Subcribe(this);
		}

		/// <summary>
		/// Marked to run on the UI thread; every message reloads the menu with the same title and
		/// product type.
		/// </summary>
		[HandleOnUIThread]
		public void Handle(LoginStateChangedMessage message)
		{
			menuManager.ReloadMenu(uiApplication, "CivilModel Check Drawing Tools", ProductType.CM);
		}
	}
}

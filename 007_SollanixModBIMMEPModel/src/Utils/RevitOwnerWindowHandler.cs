/*
 * Exposes the Revit application window handle as an IWin32Window, read once at construction, so it
 * can own forms or receive focus.
 */
using Autodesk.Windows;
using System;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class RevitOwnerWindowHandler : IWin32Window
    {
        private IntPtr _handle;

        public IntPtr Handle
        {
            get
            {
                return _handle;
            }
        } 

        public RevitOwnerWindowHandler()
        {
            _handle = ComponentManager.ApplicationWindow;
        }
    }
}

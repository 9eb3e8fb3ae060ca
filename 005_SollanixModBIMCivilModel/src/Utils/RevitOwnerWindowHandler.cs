/*
 * Exposes the Revit application window handle as an IWin32Window, read once from
 * ComponentManager.ApplicationWindow at construction. It can serve as a WinForms owner, and
 * Press.PostEscToRevit uses it as its foreground target.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Windows;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class RevitOwnerWindowHandler : IWin32Window
    {
        private IntPtr windowHandle;

        public IntPtr Handle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.windowHandle;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RevitOwnerWindowHandler()
        {
            this.windowHandle = ComponentManager.ApplicationWindow;
        }
    }
}

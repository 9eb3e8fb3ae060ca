// Stand-in for Gma.System.MouseKeyHook: Gma.System.MouseKeyHook.IKeyboardMouseEvents, the mouse and
// keyboard events a hook delivers; disposing it ends the hook.
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardMouseEvents : IDisposable
    {
        event KeyEventHandler KeyDown;
        event EventHandler<MouseEventExtArgs> MouseUpExt;
    }
}

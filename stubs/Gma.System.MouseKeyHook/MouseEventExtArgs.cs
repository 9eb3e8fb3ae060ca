// Stand-in for Gma.System.MouseKeyHook: Gma.System.MouseKeyHook.MouseEventExtArgs, a Windows Forms mouse event.
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public class MouseEventExtArgs : MouseEventArgs
    {
        public MouseEventExtArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }
    }
}

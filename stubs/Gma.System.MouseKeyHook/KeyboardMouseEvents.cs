// Stand-in for Gma.System.MouseKeyHook: the events object Hook hands out. No operating-system hook is
// installed here; input is delivered by calling OnKeyDown / OnMouseUpExt, which raise the events to the
// subscribers until the object is disposed.
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public class KeyboardMouseEvents : IKeyboardMouseEvents
    {
        private bool disposed;

        public event KeyEventHandler KeyDown;
        public event EventHandler<MouseEventExtArgs> MouseUpExt;

        public void OnKeyDown(KeyEventArgs e)
        {
            if (!disposed)
                KeyDown?.Invoke(this, e);
        }

        public void OnMouseUpExt(MouseEventExtArgs e)
        {
            if (!disposed)
                MouseUpExt?.Invoke(this, e);
        }

        public void Dispose()
        {
            disposed = true;
            KeyDown = null;
            MouseUpExt = null;
        }
    }
}

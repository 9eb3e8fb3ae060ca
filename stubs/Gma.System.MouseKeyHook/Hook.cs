// Stand-in for Gma.System.MouseKeyHook: Gma.System.MouseKeyHook.Hook, handing out the events of this
// application's mouse and keyboard input.
namespace Gma.System.MouseKeyHook
{
    public static class Hook
    {
        public static IKeyboardMouseEvents AppEvents() => new KeyboardMouseEvents();
    }
}

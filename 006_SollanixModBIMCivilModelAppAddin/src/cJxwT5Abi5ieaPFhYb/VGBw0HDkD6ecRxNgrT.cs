namespace cJxwT5Abi5ieaPFhYb
{
    /// <summary>
    /// The module's hidden start-up helper, called first in the pile-cap constructors. It does
    /// nothing here.
    /// </summary>
    internal static class VGBw0HDkD6ecRxNgrT
    {
        internal static void XsFs6lOzrWjSi()
        {
        }
    }
}

// Stand-in for Hellang.MessageBus: Hellang.MessageBus.HandleOnUIThreadAttribute. A Handle method marked
// with it is run through the dispatcher the bus was built with.
using System;

namespace Hellang.MessageBus
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class HandleOnUIThreadAttribute : Attribute
    {
    }
}

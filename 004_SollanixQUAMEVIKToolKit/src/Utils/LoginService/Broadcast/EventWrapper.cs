/*
 * A remotable relay whose BroadCasting method raises LocalBroadCastEvent in the local domain.
 */
using System;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Broadcast
{
    public class EventWrapper : MarshalByRefObject
    {
        public event BroadCastEventHandler LocalBroadCastEvent;

        public void BroadCasting(BroadcastMessageType messageType)
        {
            // With no subscriber the event is null, and this call throws NullReferenceException.
            LocalBroadCastEvent(messageType);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

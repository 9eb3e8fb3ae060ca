/*
 * A remotable object that raises its broadcast event once for each subscriber. Any subscriber
 * whose handler throws is removed, so later broadcasts skip it.
 */
using System;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Broadcast
{
    public class BroadcastObj : MarshalByRefObject, IBroadcast
    {
        public event BroadCastEventHandler BroadCastEvent;

        public void BroadCastingInfo(BroadcastMessageType messageType)
        {
            if (BroadCastEvent != null)
            {
                BroadCastEventHandler broadCastEventHandler = null;
                // Calling handlers one by one instead of invoking the multicast delegate means one
                // failing handler does not stop the rest from receiving the message.
                Delegate[] invocationList = BroadCastEvent.GetInvocationList();
                foreach (Delegate @delegate in invocationList)
                {
                    try
                    {
                        broadCastEventHandler = (BroadCastEventHandler)@delegate;
                        broadCastEventHandler(messageType);
                    }
                    catch (Exception)
                    {
                        // Unsubscribes exactly the handler that just threw.
                        BroadCastEvent -= broadCastEventHandler;
                    }
                }
            }
        }

        /// <summary>
        /// A null lease makes the remoted object live indefinitely instead of expiring while
        /// clients still hold proxies.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

// Stand-in for Hellang.MessageBus: Hellang.MessageBus.MessageBus. Holds its subscribers weakly (a subscriber
// that nothing else keeps is dropped), and delivers a published T to each one implementing IHandle<T>:
// directly, or through the dispatcher given to the constructor where Handle is marked [HandleOnUIThread].
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hellang.MessageBus
{
    public class MessageBus
    {
        private readonly Action<Action> uiThreadDispatcher;
        private readonly List<WeakReference> subscribers = new List<WeakReference>();

        public MessageBus(Action<Action> uiThreadDispatcher)
        {
            this.uiThreadDispatcher = uiThreadDispatcher ?? throw new ArgumentNullException(nameof(uiThreadDispatcher));
        }

        public void Subscribe(object subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (subscribers)
            {
                subscribers.RemoveAll(w => !w.IsAlive);
                if (!subscribers.Any(w => ReferenceEquals(w.Target, subscriber)))
                    subscribers.Add(new WeakReference(subscriber));
            }
        }

        public void Unsubscribe(object subscriber)
        {
            lock (subscribers)
                subscribers.RemoveAll(w => !w.IsAlive || ReferenceEquals(w.Target, subscriber));
        }

        public void Clear()
        {
            lock (subscribers)
                subscribers.Clear();
        }

        public void Publish<T>(T message)
        {
            List<IHandle<T>> handlers;
            lock (subscribers)
                handlers = subscribers.Select(w => w.Target).OfType<IHandle<T>>().ToList();
            foreach (IHandle<T> handler in handlers)
            {
                if (HandlesOnUIThread(handler))
                    uiThreadDispatcher(() => handler.Handle(message));
                else
                    handler.Handle(message);
            }
        }

        private static bool HandlesOnUIThread<T>(IHandle<T> handler)
        {
            var map = handler.GetType().GetInterfaceMap(typeof(IHandle<T>));
            return map.TargetMethods[0].IsDefined(typeof(HandleOnUIThreadAttribute), true);
        }
    }
}

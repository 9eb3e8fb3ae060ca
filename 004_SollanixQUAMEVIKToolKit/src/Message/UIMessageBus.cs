using Hellang.MessageBus;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 public class UIMessageBus
 { 
  private static UIMessageBus uiMessageBus;
  private MessageBus bus;
  [MethodImpl(MethodImplOptions.NoInlining)] private UIMessageBus()
  {
   // The dispatcher of the thread that builds the bus is captured once and used for every message. Invoke
   // blocks until the handler finishes at Normal priority.
   System.Windows.Threading.Dispatcher uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
   Action<Action> dispatch = action => uiDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, action);
   bus = new MessageBus(dispatch);
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static UIMessageBus GetInstance()
  { 
   // Lazy singleton with no lock.
   if (uiMessageBus == null)
   { 
    uiMessageBus = new UIMessageBus();
   }
   return uiMessageBus;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void PublishMessage<T>(T message)
  { 
   bus.Publish<T>(message);
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void Subcribe<T>(T subcriber)
  { 
   bus.Subscribe(subcriber);
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void UnSubcribe<T>(T subcriber)
  { 
   bus.Unsubscribe(subcriber);
  }
 }
}

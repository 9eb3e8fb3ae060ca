/*
 * A shared wrapper around one Hellang MessageBus whose delivery goes through a WPF Dispatcher at
 * ApplicationIdle priority. Publish, subscribe, unsubscribe and clear pass straight to the bus,
 * and the constructor first makes sure a WPF Application exists.
 */
using Hellang.MessageBus;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 public class DataSynchronizeMessageBus
 { 
  private static DataSynchronizeMessageBus dataSynchronizeMessageBus;
  private MessageBus bus;
  [MethodImpl(MethodImplOptions.NoInlining)] private DataSynchronizeMessageBus()
  {
   if ((object)System.Windows.Application.Current == null)
   { 
    // Constructing an Application sets Application.Current, so the new object needs no variable to
    // stay reachable.
    new System.Windows.Application();
   }
   // CurrentDispatcher is read each time a message is delivered, so handlers run on the publishing
   // thread's dispatcher, and Invoke waits until the handler has run at ApplicationIdle priority.
   Action<Action> dispatch = action => System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, action);
   bus = new MessageBus(dispatch);
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public static DataSynchronizeMessageBus GetInstance()
  { 
   if (dataSynchronizeMessageBus == null)
   { 
    dataSynchronizeMessageBus = new DataSynchronizeMessageBus();
   }
   return dataSynchronizeMessageBus;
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
  [MethodImpl(MethodImplOptions.NoInlining)] public void ClearSubcribe()
  { 
   bus.Clear();
  }
 }
}

/*
 * A shared wrapper around one Hellang MessageBus that publishes BusiMessage objects to
 * subscribers, which run synchronously on the publishing thread. It also remembers the last object
 * subscribed through Subcribe(object), and IsDocSubcribe reports whether such an object is still
 * held.
 */
using Hellang.MessageBus;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 public class BusiMessageBus
 { 
  private static BusiMessageBus _directMessageBus;
  private MessageBus bus;
  private object _sdDocument;
  [MethodImpl(MethodImplOptions.NoInlining)] private BusiMessageBus()
  {
   // The dispatch action simply invokes each handler, so delivery happens on the publishing thread
   // before Publish returns.
   bus = new MessageBus(Action=> { Action(); });
  }
  /// <summary>
  /// 消息是否已订阅
  /// </summary>
  public bool IsDocSubcribe{ [MethodImpl(MethodImplOptions.NoInlining)] get{ return _sdDocument != null; } }
  [MethodImpl(MethodImplOptions.NoInlining)] public static BusiMessageBus GetInstance()
  { 
   if (_directMessageBus == null)
   { 
    _directMessageBus = new BusiMessageBus();
   }
   return _directMessageBus;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void ClearSubcribe()
  { 
   bus.Clear();
   _sdDocument = null;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void ClearSubcribe(object sDoc)
  { 
   bus.Unsubscribe(sDoc);
   // The tracked object is cleared even when sDoc differs from the one stored by Subcribe(object).
   _sdDocument = null;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void PublishMessage(BusiMessage bmBusiMessage)
  { 
   bus.Publish<BusiMessage>(bmBusiMessage);
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void Subcribe(object sdDoc)
  { 
   bus.Subscribe(sdDoc);
   // Only the most recent object passed here is remembered; an earlier one stays subscribed on the
   // bus but is no longer tracked.
   _sdDocument = sdDoc;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public void Subcribe(System.Windows.Controls.Page uiPage)
  { 
   // Page subscriptions leave the tracked object untouched, so IsDocSubcribe is unaffected.
   bus.Subscribe(uiPage);
  }
 }
}

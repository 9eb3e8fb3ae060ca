/*
 * BaseMessage is an empty common root for message types. BusiMessage is kept as one lazily created
 * shared object carrying a MessageKind and a Handled flag, so it is reused for every request
 * instead of being built per message.
 */
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 public class BaseMessage
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public BaseMessage()
  { 
  }
 }
 /// <summary>
 /// 一些业务内部消息
 /// </summary>
 public class BusiMessage: BaseMessage
 { 
  MessageKind _messageKind;
  bool _blnHandled;
  /// <summary>
  /// Holds the single shared BusiMessage; created on the first GetInstance call and never replaced
  /// afterwards.
  /// </summary>
  private static BusiMessage instance;
  [MethodImpl(MethodImplOptions.NoInlining)] private BusiMessage()
  {
   // A fresh instance starts with Handled true and Type at the MessageKind default value.
   Handled = true;
  }
  /// <summary>
  /// 获取或设置消息是否已经过处理，以阻止消息继续传递
  /// </summary>
  public bool Handled{ [MethodImpl(MethodImplOptions.NoInlining)] get{ return _blnHandled; } [MethodImpl(MethodImplOptions.NoInlining)] set{ if (Handled != value)
    { 
     _blnHandled = value;
    } } }
  /// <summary>
  /// 获取或设置消息类型
  /// </summary>
  public MessageKind Type{ [MethodImpl(MethodImplOptions.NoInlining)] get{ return _messageKind; } [MethodImpl(MethodImplOptions.NoInlining)] set{ if (Type != value)
    { 
     _messageKind = value;
    } } }
  /// <summary>
  /// 获取业务消息单实例
  /// </summary>
  /// <returns></returns>
  [MethodImpl(MethodImplOptions.NoInlining)] public static BusiMessage GetInstance()
  { 
   // Every caller gets the same object, so Type or Handled set by one caller remains visible to
   // the next until changed.
   if (instance == null)
   { 
    instance = new BusiMessage();
   }
   return instance;
  }
 }
}

/*
 * An empty BaseMessage subclass carrying no data; its type alone identifies the notification to
 * subscribers.
 */
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 /// <summary>
 /// 一些业务内部消息
 /// </summary>
 public class ProjectCalcedMessage: BaseMessage
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public ProjectCalcedMessage()
  { 
  }
 }
}

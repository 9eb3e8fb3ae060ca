/*
 * An empty BaseMessage subclass carrying no data; subscribers tell it apart by its type alone.
 */
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 public class CommonNotifyMessage: BaseMessage
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public CommonNotifyMessage()
  { 
  }
 }
}

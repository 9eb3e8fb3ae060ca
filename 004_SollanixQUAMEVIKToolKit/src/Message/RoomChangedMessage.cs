/*
 * An empty BaseMessage subclass whose type alone signals a room change.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Message
{ 
 public class RoomChangedMessage: BaseMessage
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public RoomChangedMessage()
  { 
  }
 }
}

// Stand-in for Hellang.MessageBus: Hellang.MessageBus.IHandle<T>, implemented by a subscriber for each
// message type it handles.
namespace Hellang.MessageBus
{
    public interface IHandle<T>
    {
        void Handle(T message);
    }
}

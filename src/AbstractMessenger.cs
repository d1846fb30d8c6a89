/// <summary>
/// Base for controllers: talks to the others only through the MessageManager.
/// </summary>
public abstract class AbstractMessenger
{
    protected MessageManager _messageManager;

    public AbstractMessenger(MessageManager messageManager)
    {
        _messageManager = messageManager;
    }

    protected void Subscribe(string type, MessageHandler handler)
    {
        _messageManager.Subscribe(type, handler);
    }

    protected void Unsubscribe(string type, MessageHandler handler)
    {
        _messageManager.Unsubscribe(type, handler);
    }

    protected void SendMessage(string type, object data)
    {
        _messageManager.Send(type, data);
    }
}

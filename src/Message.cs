using System.Collections.Generic;

/// <summary>
/// One message channel: handlers run in subscription order, on a snapshot of the list, so a
/// handler may subscribe or unsubscribe while the message is being sent.
/// </summary>
public class Message : IMessage
{
    protected string _type;
    protected List<MessageHandler> _subscribers = new List<MessageHandler>();

    public Message(string type)
    {
        _type = type;
    }

    public string type { get { return _type; } }

    public void AddSubscriber(MessageHandler callback)
    {
        _subscribers.Add(callback);
    }

    public void RemoveSubscriber(MessageHandler callback)
    {
        _subscribers.Remove(callback);
    }

    public void Send(object data = null)
    {
        foreach (MessageHandler subscriber in _subscribers.ToArray())
        {
            subscriber(data);
        }
    }
}

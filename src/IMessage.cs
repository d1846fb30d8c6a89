/// <summary>
/// Defines a typed message channel: handlers subscribe and unsubscribe, and each receives whatever
/// object Send passes, which is null by default.
/// </summary>
public delegate void MessageHandler(object data);

public interface IMessage
{
    string type { get; }
    void AddSubscriber(MessageHandler callback);
    void RemoveSubscriber(MessageHandler callback);

    void Send(object data = null);
}

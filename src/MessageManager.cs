/*
 * Maps each message type to its IMessage, built once from the given list. Send, Subscribe and
 * Unsubscribe all look up the type and then pass the call on to that message.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds every message of the config by type; a type that is not in the config throws.
/// </summary>
public class MessageManager
{
    protected Dictionary<string, IMessage> _messages = new Dictionary<string, IMessage>();

    public MessageManager(IMessage[] messages)
    {
        foreach (IMessage message in messages)
        {
            // Dictionary.Add throws an ArgumentException if two messages share a type.
            _messages.Add(message.type, message);
        }
    }

    public void Send(string type, object data)
    {
        GetMessage(type).Send(data);
    }

    public void Subscribe(string type, MessageHandler handler)
    {
        GetMessage(type).AddSubscriber(handler);
    }

    public void Unsubscribe(string type, MessageHandler handler)
    {
        GetMessage(type).RemoveSubscriber(handler);
    }

    protected IMessage GetMessage(string type)
    {
        IMessage message;
        if (!_messages.TryGetValue(type, out message))
        {
            // An unknown type throws, so a misspelt type fails loudly instead of being dropped.
            throw new Exception("Unknown message type: " + type);
        }
        return message;
    }
}

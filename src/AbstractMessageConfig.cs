using System.Linq;
using System.Reflection;

/// <summary>
/// A message config lists its message types as public static string fields of T.
/// </summary>
public abstract class AbstractMessageConfig<T>
{
    public static IMessage[] GetMessages()
    {
        return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(field => field.FieldType == typeof(string))
            .Select(field => (IMessage)new Message((string)field.GetValue(null)))
            .ToArray();
    }
}

using System.Collections.Generic;

/// <summary>
/// Loaded assets of one kind by name; GetValue gives null for a name it does not hold.
/// </summary>
public abstract class DataManager<T>
{
    protected Dictionary<string, T> _data = new Dictionary<string, T>();

    public void SetDictionaryData(Dictionary<string, T> data)
    {
        _data = data;
    }

    public T GetValue(string key)
    {
        T value;
        _data.TryGetValue(key, out value);
        return value;
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Builds one flat JSON object, key by key. Keys keep the order they were first added in; adding a
/// key again replaces its value in place.
/// </summary>
public class StringJSONHelper
{
    private readonly List<string> keys = new List<string>();
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    /// <summary>
    /// Numbers and booleans are written as JSON literals, null as null, anything else (strings,
    /// enums, objects) as its text in a JSON string.
    /// </summary>
    public void AddKeyValue(string key, object value)
    {
        setRaw(key, toJSONValue(value));
    }

    /// <summary>
    /// The value must already be JSON text; it is written as it is.
    /// </summary>
    public void AddKeyObject(string key, string json)
    {
        setRaw(key, json);
    }

    public object this[string key]
    {
        set { AddKeyValue(key, value); }
    }

    public void Clear()
    {
        keys.Clear();
        values.Clear();
    }

    public string GetJSON()
    {
        StringBuilder json = new StringBuilder("{");
        for (int i = 0; i < keys.Count; i++)
        {
            if (i > 0)
            {
                json.Append(',');
            }
            json.Append(quote(keys[i])).Append(':').Append(values[keys[i]]);
        }
        return json.Append('}').ToString();
    }

    private void setRaw(string key, string json)
    {
        if (!values.ContainsKey(key))
        {
            keys.Add(key);
        }
        values[key] = json;
    }

    private static string toJSONValue(object value)
    {
        if (value == null)
        {
            return "null";
        }
        if (value is bool)
        {
            return (bool)value ? "true" : "false";
        }
        if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
            || value is long || value is ulong || value is float || value is double || value is decimal)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        return quote(value.ToString());
    }

    private static string quote(string text)
    {
        StringBuilder quoted = new StringBuilder("\"");
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': quoted.Append("\\\""); break;
                case '\\': quoted.Append("\\\\"); break;
                case '\n': quoted.Append("\\n"); break;
                case '\r': quoted.Append("\\r"); break;
                case '\t': quoted.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        quoted.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        quoted.Append(c);
                    }
                    break;
            }
        }
        return quoted.Append('"').ToString();
    }
}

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
    private readonly OrderedDictionary<string, string> values = new OrderedDictionary<string, string>();

    /// <summary>
    /// Numbers and booleans are written as JSON literals, null as null, anything else (strings,
    /// enums, objects) as its text in a JSON string.
    /// </summary>
    public void AddKeyValue(string key, object value)
    {
        values[key] = toJSONValue(value);
    }

    /// <summary>
    /// The value must already be JSON text; it is written as it is.
    /// </summary>
    public void AddKeyObject(string key, string json)
    {
        values[key] = json;
    }

    public object this[string key]
    {
        set { AddKeyValue(key, value); }
    }

    public void Clear()
    {
        values.Clear();
    }

    public string GetJSON()
    {
        StringBuilder json = new StringBuilder("{");
        foreach (KeyValuePair<string, string> pair in values)
        {
            if (json.Length > 1)
            {
                json.Append(',');
            }
            json.Append(quote(pair.Key)).Append(':').Append(pair.Value);
        }
        return json.Append('}').ToString();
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

using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// application/x-www-form-urlencoded, the form of the OAuth token answers: a
/// Dictionary&lt;string, string&gt; is written as "key=value&amp;key=value" with both sides escaped,
/// and an answer is read back into one.
/// </summary>
public class FormMediaType : MediaType
{
	public const string CONTENT_TYPE = "application/x-www-form-urlencoded";

	public object Marshall(object o)
	{
		StringBuilder text = new StringBuilder();
		if (o != null)
		{
			foreach (KeyValuePair<string, string> pair in (Dictionary<string, string>)o)
			{
				if (text.Length > 0)
				{
					text.Append('&');
				}
				text.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
			}
		}
		return text.ToString();
	}

	public T Unmarshall<T>(RestResponse response)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in ((string)response.Body).Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int equals = pair.IndexOf('=');
			string key = equals < 0 ? pair : pair.Substring(0, equals);
			string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
			form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return (T)(object)form;
	}

	/// <summary>
	/// The answer's text, read as the JSON media type reads it.
	/// </summary>
	public object ParseResponseStream(RestResponse response)
	{
		return new SignedLitJsonMediaType().ParseResponseStream(response);
	}
}

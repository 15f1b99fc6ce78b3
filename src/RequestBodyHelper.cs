/*
 * Builds a LitJson JsonData object for a request body by setting one named member per add call,
 * and callers then read the finished object through body. Adding a name that was already added
 * replaces the earlier value. Booleans and every array or list method store a string rather than a
 * native JSON boolean or array, so the serialized body holds quoted text for those members.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class RequestBodyHelper
{
	private string[] _body;

	private JsonData _data = new JsonData();

	public JsonData body
	{
		get
		{
			return _data;
		}
	}

	public void addBoolean(string name, bool value)
	{
		// bool.ToString gives "True" or "False", and lowercasing turns it into the string "true"
		// or "false".
		_data[name] = value.ToString().ToLower();
	}

	public void addString(string name, string value)
	{
		_data[name] = value;
	}

	public void addScapedString(string name, string value)
	{
		// Each double quote in value gets a backslash in front, so a"b is stored as a\"b.
		_data[name] = value.Replace("\"", "\\\"");
	}

	public void addInt(string name, int value)
	{
		_data[name] = value;
	}

	public void addLong(string name, long value)
	{
		_data[name] = value;
	}

	public void addStringArray(string name, string[] values)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < values.Length; i++)
		{
			list.Add("\"" + values[i] + "\"");
		}
		// For ["a","b"] the stored value is the single string ["a", "b"], and elements are wrapped
		// in quotes without escaping.
		_data[name] = "[" + string.Join(", ", list.ToArray()) + "]";
	}

	public void addStringList(string name, List<string> values)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < values.Count; i++)
		{
			list.Add("\"" + values[i] + "\"");
		}
		_data[name] = "[" + string.Join(", ", list.ToArray()) + "]";
	}

	public void addIntArray(string name, IList<int> values)
	{
		List<string> list = new List<string>();
		// A null list is skipped, so it stores the string [].
		if (values != null)
		{
			for (int i = 0; i < values.Count; i++)
			{
				list.Add(values[i].ToString());
			}
		}
		_data[name] = "[" + string.Join(", ", list.ToArray()) + "]";
	}

	public void addIntArray(string name, int[] values)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < values.Length; i++)
		{
			list.Add(values[i].ToString());
		}
		// For {1,2} the stored string is [1, 2], and an empty array gives [].
		_data[name] = "[" + string.Join(", ", list.ToArray()) + "]";
	}
}

using System.Collections.Generic;

/**
	Collection of small methods to help debugging.
	This should only be used for debugging purpose only the internal
	structure can be changed anytime in this class.
 */
public class DebugHelper
{
	public DebugHelper()
	{}

	public static string GetString(List<string> list) {
		string result = string.Empty;
        // Every item, the last included, gets ", " after it; an empty list gives "".
        foreach (string s in list)
        {
			result += s +", "; 
		}
		return result;
	}

	public static string GetString(List<KeyValuePair<string, string>> list)	{
		string result = string.Empty;
        foreach (KeyValuePair<string, string> elem in list)
        {
			result += "[" + elem.Key + "," + elem.Value +"], ";
        }
		return result;
	}

	public static string GetString(Dictionary<string, string> dict)
	{
		string result = "Dictionary: ";
        // Pairs come in the dictionary's enumeration order, which is not sorted.
        foreach (KeyValuePair<string, string> elem in dict)
        {
			result += "[" + elem.Key + " = " + elem.Value + "], ";
        }
		return result;
	}
}

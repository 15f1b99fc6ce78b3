/*
 * Wraps the untyped tree that MiniJSON's Json.Deserialize returns (dictionaries, lists and boxed
 * scalars) behind InterfaceJson, so callers can walk JSON by key or index and read typed values.
 * Each wrapper holds one node: parsedDict for an object, parsedList for an array, and currentValue
 * for the raw node it was built from. GetObject goes down a level by building a new wrapper around
 * a child, and ToJson rebuilds text by walking down the same way. The typed getters don't throw on
 * a kind mismatch; they return 0, false or an empty string.
 */
using System.Collections.Generic;
using System;
using MiniJSON;

namespace GameDataModel.JSON
{
    public class MiniJSONWrapper : InterfaceJson
    {
        /// <summary>
        /// Set only when the node is a string-keyed dictionary; IsObject, Contains, GetKeys and the
        /// object branch of ToJson all depend on it.
        /// </summary>
        Dictionary<string, object> parsedDict;
        List<string> objectKeys;

        List<object> parsedList;

        /// <summary>
        /// The node as passed to the object constructor; the string constructor leaves it null.
        /// </summary>
        object currentValue;

        /// <summary>
        /// Only a top-level JSON object survives the as-cast. For any other parse result every
        /// field stays null, so Count is 0, IsObject and IsArray are false and ToJson gives "null".
        /// </summary>
        public MiniJSONWrapper(string data)
        {
            parsedDict = Json.Deserialize(data) as Dictionary<string, object>;
        }

        public MiniJSONWrapper(object data)
        {
            currentValue = data;
            if(data is Dictionary<string, object>)
            {
                parsedDict = data as Dictionary<string, object>;
            }else if(data is List<object>)
            {
                parsedList = data as List<object>;
            }
        }

        public List<string> GetKeys()
        {
            if(null != parsedDict)
            {
                // Keys are copied once, in the dictionary's enumeration order, and later calls
                // return that same list, so a caller that edits it changes what later calls see.
                if(null == objectKeys)
                {
                    objectKeys = new List<string>();
                    foreach (var key in parsedDict.Keys)
                    {
                        objectKeys.Add(key);
                    }
                }
                return objectKeys;
            }else{
                // A node that isn't an object gets a cached empty list rather than null, so
                // callers can loop over it without a null check.
                if(null == objectKeys)
                {
                    objectKeys = new List<string>();
                }

                return objectKeys;
            }
        }

        public bool Contains(string key)
        {
            if(null == parsedDict)
            {
                return false;
            }

            return parsedDict.ContainsKey(key);
        }

        public int Count
        {
            get{
                if(null != parsedDict)
                {
                    return parsedDict.Count;
                }else if(parsedList != null)
                {
                    return parsedList.Count;
                }else
                {
                    return 0;
                }
            }
        }

        public string ToJson()
        {
            // Each member is rewrapped through GetObject and serialised recursively, so nesting of
            // any depth is handled; a member holding null becomes a wrapper with no value and
            // yields "null".
            if(null != parsedDict)
            {
                StringJSONHelper __jsonHelper = new StringJSONHelper();
                foreach (var key in parsedDict.Keys)
                {
                    __jsonHelper.AddKeyValue(key, GetObject(key).ToJson());
                }
                return __jsonHelper.GetJSON();
            }else if(null != parsedList)
            {
                StringJSONHelper __jsonHelper = new StringJSONHelper();
                // Elements are passed to the helper keyed by their index as a string: "0", "1",
                // "2" for a three-element list.
                for (int i = 0; i < this.Count; i++)
                {
                    __jsonHelper.AddKeyObject(String.Empty + i, GetObject(i).ToJson());
                }
                return __jsonHelper.GetJSON();
            }else{
                return null == currentValue ? "null" : currentValue.ToString();
            }
        }

        public override string ToString()
        {
            // Only string, double and Int64 produce text; bool, float, int, containers and null
            // all give an empty string.
            if(null != currentValue)
            {
                if(currentValue is string)
                {
                    return (string)currentValue;
                }else if(currentValue is double)
                {
                    return String.Empty + (double)currentValue;
                }else if(currentValue is Int64)
                {
                    return String.Empty + (Int64)currentValue;
                }
            }
            return String.Empty;
        }

        public InterfaceJson GetObject(string key)
        {
            if(null != parsedDict)
			{
				// A new wrapper is built on each call, so two lookups of the same key return
				// distinct objects over the same node.
				if(parsedDict.ContainsKey(key))
				{
					return new MiniJSONWrapper(parsedDict[key]);
				}
				return null;
			}else{
				return null;
			}
        }

        public InterfaceJson GetObject(int indexKey)
        {
            if(null != parsedList)
			{
                // Both bounds are checked: for a three-element list, indices 0 to 2 return a
                // wrapper, while -1 or 3 return null.
                if(0 <= indexKey && indexKey < parsedList.Count)
				{
                    return new MiniJSONWrapper(parsedList[indexKey]);
				}
				return null;
			}else{
				return null;
			}
        }

        public double GetDouble{
			get{ 
                // Any of the four numeric kinds is accepted; anything else, even a numeric string
                // such as "5", gives 0.
                if(currentValue is double)
                {
                    return (double)currentValue;
                }else if(currentValue is float)
                {
                    return (float)currentValue;
                }else if(currentValue is Int64)
                {
                    // The Int64 is widened to double, which is exact up to 2^53.
                    return (double)(Int64)currentValue;
                }else if(currentValue is int)
                {
                    return (double)(int)currentValue;
                }

                return 0;
			}
		}

		public float GetFloat{
			get{ 
                // A double is narrowed to float, so it keeps only about seven significant digits.
                if(currentValue is double)
                {
                    return (float)(double)currentValue;
                }else if(currentValue is float)
                {
                    return (float)currentValue;
                }else if(currentValue is Int64)
                {
                    return (Int64)currentValue;
                }else if(currentValue is int)
                {
                    return (int)currentValue;
                }

                return 0;
			}
		}

		public Int64 GetLong{
			get{
                // Only integer kinds are read, so a double such as 3.0 yields 0, not 3.
                if(currentValue is Int64)
                {
                    return (Int64)currentValue;
                }else if(currentValue is int)
                {
                    return (int)currentValue;
                }

                return 0;
			}
		}

		public int GetInt{
			get{ 
                if(currentValue is Int64)
                {
                    // The plain cast narrows the value; in an unchecked context the high bits are
                    // dropped, so 4294967297 becomes 1.
                    return (int)(Int64)currentValue;
                }else if(currentValue is int)
                {
                    return (int)currentValue;
                }

                return 0;
			}
		}

		public string GetString{
			get{ 
                // Unlike ToString, numbers give an empty string here.
                if(currentValue is string)
                {
                    return (string)currentValue;
                }
                return String.Empty;
			}
		}

		public bool GetBoolean{
			get{ 
                if(currentValue is bool)
                {
                    return (bool)currentValue;
                }
                return false;
			}
		}

        public bool IsObject
        {
            get{
                return null != parsedDict;
            }
        }

        public bool IsArray
        {
            get{
                return null != parsedList;
            }
        }

		public bool IsDouble{
			get{ 
                return currentValue is double;
			}
		}

		public bool IsFloat{
			get{ 
                if(currentValue is double)
                {
                    return true;
                }else if(currentValue is float)
                {
                    return true;
                }
                return false;
			}
		}

		public bool IsLong{
			get{ 
                if(currentValue is Int64)
                {
                    return true;
                }else if(currentValue is int)
                {
                    return true;
                }
                return false;
			}
		}

		public bool IsInt{
			get{ 
                // This test is the same as in IsLong, so an Int64 too large for int still reports
                // true, and GetInt then narrows it.
                if(currentValue is Int64)
                {
                    return true;
                }else if(currentValue is int)
                {
                    return true;
                }
                return false;
			}
		}

		public bool IsString{
			get{ 
                if(currentValue is string)
                {
                    return true;
                }
                return false;
			}
		}

		public bool IsBoolean{
			get{ 
                if(currentValue is bool)
                {
                    return true;
                }
                return false;
			}
		}
    }
}

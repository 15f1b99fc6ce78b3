using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary that can be filled in the inspector: a subclass keeps a serialized list of pairs
/// and hands them out through getCount and getValueAt. On the first lookup the pairs are read into
/// the dictionary, then onFinish lets the subclass drop its list. A key that is not there gives
/// getDefaultValue; when a key is listed twice the later pair wins.
/// </summary>
public abstract class EditorFriendlyDictionary<TKey, TValue> : MonoBehaviour
{
    [Serializable]
    public class MyPair<PairKey, PairValue>
    {
        public PairKey first;
        public PairValue second;
    }

    private Dictionary<TKey, TValue> dictionary;

    protected abstract MyPair<TKey, TValue> getValueAt(int index);
    protected abstract int getCount();
    protected abstract TValue getDefaultValue();
    protected abstract void onFinish();

    public bool ContainsKey(TKey key)
    {
        return getDictionary().ContainsKey(key);
    }

    public TValue this[TKey key]
    {
        get
        {
            TValue value;
            if (getDictionary().TryGetValue(key, out value))
            {
                return value;
            }
            return getDefaultValue();
        }
    }

    private Dictionary<TKey, TValue> getDictionary()
    {
        if (dictionary == null)
        {
            dictionary = new Dictionary<TKey, TValue>();
            int count = getCount();
            for (int i = 0; i < count; i++)
            {
                MyPair<TKey, TValue> pair = getValueAt(i);
                dictionary[pair.first] = pair.second;
            }
            onFinish();
        }
        return dictionary;
    }
}

/*
 * Counts how often each string occurs, keyed by the string itself. Add either raises a key by one
 * or by a given count, enumeration yields the KeyValuePair entries, and the two sums give total
 * occurrences and distinct keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CwlCounter
{
  class Counter : System.Collections.IEnumerable
  {
    Dictionary<string, int> dict = new Dictionary<string, int>();

    public Dictionary<string, int> GetDictionary()
    {
      return dict;
    }

    public void Add(string str)
    {
      if (dict.Keys.Contains(str))
        dict[str] = dict[str] + 1;
      else
        dict.Add(str, 1);
    }

    /// <summary>
    /// Adds kvp.Value to an existing key's count, so merging two counters sums their per-key
    /// counts.
    /// </summary>
    public void Add(KeyValuePair<string, int> kvp)
    {
      string key = kvp.Key;
      if (dict.Keys.Contains(key))
        dict[key] = dict[key] + kvp.Value;
      else
        dict.Add(key, kvp.Value);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
      foreach (KeyValuePair<string, int> kvp in this.dict)
        yield return kvp;
    }

    public int GetItemsSum()
    {
      int x = 0;
      foreach (KeyValuePair<string, int> kvp in this.dict)
        x += kvp.Value;

      return x;
    }

    public int GetDistinctItemsSum()
    {
      return this.dict.Count;
    }
  }
}

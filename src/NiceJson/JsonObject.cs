/*
 * Wraps a string-keyed dictionary of JsonNode values as a JSON object node, giving
 * dictionary-style access and serializing itself by joining each escaped key with its child's own
 * JSON text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NiceJson
{
	[Serializable]
	public class JsonObject : JsonNode, IEnumerable
	{
		Dictionary<string, JsonNode> m_dictionary = new Dictionary<string, JsonNode>();

		public Dictionary<string, JsonNode>.KeyCollection Keys
		{
			get{ return m_dictionary.Keys; }
		}

		public Dictionary<string, JsonNode>.ValueCollection Values
		{
			get{ return m_dictionary.Values; }
		}

		public JsonNode this[string key]
		{
			get
			{
				return m_dictionary[key];
			}
			set
			{
				m_dictionary[key] = value;
			}
		}

		public void Add(string key, JsonNode value)
		{
			m_dictionary.Add(key, value);
		}

		public bool Remove(string key)
		{
			return m_dictionary.Remove(key);
		}

		public bool ContainsKey(string key)
		{
			return m_dictionary.ContainsKey(key);
		}

		public bool ContainsValue(JsonNode value)
		{
			return m_dictionary.ContainsValue(value);
		}

		public void Clear()
		{
			m_dictionary.Clear();
		}

		public int Count
		{
			get{ return m_dictionary.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JsonNode> pair in m_dictionary)
			{
				yield return pair; // iterate over a dictionary yields KeyValuePairs
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToJsonString()
		{
			if (m_dictionary == null)
			{
				return STRING_LITERAL_NULL;
			}

			string val = string.Empty;
			val += "{";

			// Pairs are written in the dictionary's enumeration order, and each key is escaped
			// through JsonNode.EscapeString.
			foreach (string key in m_dictionary.Keys)
			{
				val += "\"" + JsonNode.EscapeString(key) + "\":";

				// A null child is written as the null literal constant instead of being
				// dereferenced.
				if (m_dictionary[key] != null)
				{
					val += m_dictionary[key].ToJsonString();
				}
				else
				{
					val += STRING_LITERAL_NULL;
				}

				val += ",";
			}

			// Every pair appends a trailing comma, so the last one is stripped here: for one key a
			// with value 1 the text goes from {"a":1, to {"a":1}. An empty object never gets a
			// comma and yields {}.
			if (val[val.Length - 1] == ',')
			{
				val = val.Substring(0, val.Length - 1);
			}

			val += "}";

			return val;
		}
	}
}

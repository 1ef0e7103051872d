// Stand-in for LitJson: a JSON value (object, array, string, number, bool or null) read by string key or index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace LitJson
{
    public class JsonData : IDictionary
    {
        // A Dictionary<string, JsonData>, a List<JsonData>, a string, an int, long or double, a bool, or null.
        internal readonly object value;

        internal JsonData(object value)
        {
            this.value = value;
        }

        public static implicit operator JsonData(string text)
        {
            return new JsonData(text);
        }

        /// <summary>
        /// Read-only here, unlike LitJson, where this indexer and the int one below can also set a
        /// value.
        /// </summary>
        public JsonData this[string key]
        {
            get { return Properties[key]; }
        }

        public JsonData this[int index]
        {
            get { return Items[index]; }
        }

        public int Count
        {
            get
            {
                if (value is List<JsonData>)
                {
                    return Items.Count;
                }
                return Properties.Count;
            }
        }

        // A scalar gives its text (a string as it is, without quotes; null as ""), an object or array its JSON.
        public override string ToString()
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is string || value is bool)
            {
                return value.ToString();
            }
            if (value is int || value is long || value is double)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            // An object or array gives its JSON here, unlike LitJson, which gives the fixed text
            // "JsonData object" or "JsonData array"; numbers use the invariant culture, LitJson
            // the current one.
            return JsonMapper.ToJson(this);
        }

        private Dictionary<string, JsonData> Properties
        {
            get
            {
                Dictionary<string, JsonData> members = value as Dictionary<string, JsonData>;
                if (members == null)
                {
                    throw new InvalidOperationException("This JsonData is not a JSON object");
                }
                return members;
            }
        }

        private List<JsonData> Items
        {
            get
            {
                List<JsonData> items = value as List<JsonData>;
                if (items == null)
                {
                    throw new InvalidOperationException("This JsonData is not a JSON array");
                }
                return items;
            }
        }

        // The cast to IDictionary reaches the members of a JSON object.
        private IDictionary Members
        {
            get { return Properties; }
        }

        bool IDictionary.Contains(object key)
        {
            return Members.Contains(key);
        }

        object IDictionary.this[object key]
        {
            get { return Members[key]; }
            set { Members[key] = value; }
        }

        ICollection IDictionary.Keys
        {
            get { return Members.Keys; }
        }

        ICollection IDictionary.Values
        {
            get { return Members.Values; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        void IDictionary.Add(object key, object item)
        {
            Members.Add(key, item);
        }

        void IDictionary.Clear()
        {
            Members.Clear();
        }

        void IDictionary.Remove(object key)
        {
            Members.Remove(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return Members.GetEnumerator();
        }

        /// <summary>
        /// Only a JSON object can be enumerated here; an array throws, unlike LitJson, which
        /// enumerates arrays too.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Members.GetEnumerator();
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return Members.SyncRoot; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            Members.CopyTo(array, index);
        }
    }
}

/*
 * Stores reader settings items as boxed values under string keys. The typed AddItem overloads
 * insert new keys only, through AddObjectItem, while UpdateItem writes through UpdateObjectItem.
 * Lookups return fallback values for absent keys, and ToString flattens every entry into one
 * invariant-culture line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Dictionary of reader settings items by key.
    /// </summary>
    public class ReaderDictionary
    {
        private Dictionary<string, object> mReaderDictionary = new Dictionary<string, object>();

        private bool AddObjectItem(string key, object value)
        {
            try
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so the first value
                // is kept and false is returned.
                mReaderDictionary.Add(key, value);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        public bool UpdateObjectItem(string key, object value)
        {
            try
            {
                // The indexer setter inserts a missing key and replaces an existing value.
                mReaderDictionary[key] = value;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            return true;
        }

        public bool AddItem(string key, int value)
        {
            return AddObjectItem(key, value);
        }

        public bool AddItem(string key, bool value)
        {
            return AddObjectItem(key, value);
        }

        public bool AddItem(string key, string value)
        {
            return AddObjectItem(key, value);
        }

        public bool UpdateItem(string key, bool value)
        {
            return UpdateObjectItem(key, value);
        }

        public string FindStringItem(string key)
        {
            try
            {
                // A missing key yields string.Empty, but a present non-string value yields null
                // through the as cast.
                return mReaderDictionary[key] as string;
            }
            catch (KeyNotFoundException)
            {
                return string.Empty;
            }
        }

        public bool FindBoolItem(string key)
        {
            try
            {
                // ContainsKey is checked first, so a missing key gives false before the cast runs.
                return mReaderDictionary.ContainsKey(key) && (bool)mReaderDictionary[key];
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        public void Clear()
        {
            mReaderDictionary.Clear();
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (string key in mReaderDictionary.Keys)
            {
                // Each entry becomes "key:value, " and the trailing separator is kept, so {A=1,
                // B=true} gives "A:1, B:True, ".
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0}:{1}, ", key, mReaderDictionary[key]);
            }
            return builder.ToString();
        }
    }
}

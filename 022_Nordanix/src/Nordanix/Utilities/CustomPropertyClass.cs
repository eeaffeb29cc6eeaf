/*
 * Mirrors the attributes of one XML node as a string-keyed Hashtable. The constructor only stores
 * the node, so Load must run before values can be read. Load copies the attributes in, the indexer
 * and Name edit them, and Save clears the node's attributes and writes the table back. If "name"
 * is the only entry, Save removes the node from its parent instead.
 */
using System;
using System.Xml;
using System.Collections;

namespace Nordanix.Utilities
{
    public class CustomPropertyClass
    {
        private XmlNode mNode;
        private Hashtable mProps = new Hashtable();

        public CustomPropertyClass(XmlNode node)
        {
            mNode = node;
        }


        public string Name
        {
            get { 
                if (mProps.ContainsKey("name"))
                    return mProps["name"].ToString();
                else
                    return String.Empty;
            }
            set { mProps["name"] = value; }
        }

        /// <summary>
        /// Lookup is case-sensitive, and a missing key reads as an empty string. Setting a key adds
        /// it or replaces its value.
        /// </summary>
        public string this[string name]
        {
            get
            {
                if (mProps.ContainsKey(name))
                    return mProps[name].ToString();
                else
                    return String.Empty;
            }
            set
            {
                if (!mProps.ContainsKey(name))
                    mProps.Add(name, value);
                else
                    mProps[name] = value;
            }
        }

        /// <summary>
        /// Unlike the indexer, this matches keys case-insensitively with a linear scan. If several
        /// keys differ only in case, the one returned depends on Hashtable enumeration order.
        /// </summary>
        public string Property(string name)
        {
            foreach (DictionaryEntry item in mProps)
            {
                if (item.Key.ToString().ToLower() == name.ToLower())
                    return item.Value.ToString();
            }
            return String.Empty;
        }

        public int Count
        {
            get { return mProps.Count; }
        }
        
        /// <summary>
        /// Clears any earlier values first, so calling Load again discards unsaved edits. With no
        /// node or no attributes, the table stays empty.
        /// </summary>
        public void Load()
        {
            if (mProps != null)
                mProps.Clear();
            else
                mProps = new Hashtable();

            if (mNode == null)
                return;
            if (mNode.Attributes == null)
                return;

            foreach (XmlAttribute item in mNode.Attributes)
            {
                if (mProps[item.Name] == null)
                    mProps.Add(item.Name, item.Value);
            }
        }

        public void Save()
        {
            if (mNode == null)
                return;
            if (mNode.Attributes !=null )
                mNode.Attributes.RemoveAll();

            // A node left with only "name" is detached, which needs ParentNode to be non-null. The
            // table is cleared, so the loop below writes nothing, and later reads of this object
            // return empty values.
            if (mProps.Count == 1 && mProps["name"]!= null)
            {
                mNode.ParentNode.RemoveChild(mNode); // No need of a node with no props!!
                mProps.Clear();
            }

            foreach (DictionaryEntry item in mProps)
            {
                ConfigurationHelperClass.SetAttribute(mNode, item.Key.ToString(), item.Value.ToString());
            }
            return;
        }
    }
}

/*
 * Turns the "channel" child elements of an XML node into ChannelClass objects and finds them by
 * their Ref, ignoring case. Load must run before any lookup, because the list is created only
 * there. Save clears the node's attributes and then has each channel write itself back.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;

namespace Nordanix.Utilities
{
	/// <summary>
	/// Summary description for ChannelsClass.
	/// </summary>
	public class ChannelsClass
	{
		private XmlNode mNode;
		private ArrayList mChannels;

		public ChannelsClass(XmlNode node)
		{
			mNode = node;
		}


		public ChannelClass this[string name] 
		{
			get 
			{
				return GetChannel(name);
			} 

		}

		public ChannelClass Channel(string refName)
		{
			return GetChannel(refName);
		}

		private ChannelClass GetChannel(string name) 
		{
			foreach (ChannelClass c in mChannels) 
			{
				// Matching ignores case. With duplicate Refs the first in document order wins, and
				// no match gives null.
				if (c.Ref.ToLower() == name.ToLower()) 
				{
					return c;
				}
			}        
			return null;
			
		}

		public void Load() 
		{
			mChannels = new ArrayList();

			if (mNode == null) 
				return;
			
			foreach (XmlNode n in mNode.ChildNodes) 
			{
				if (n.Name.ToLower() == "channel") 
				{
					mChannels.Add(new ChannelClass(n));
				}
			}


			foreach (ChannelClass c in mChannels) 
			{
				c.Load();
			}
		}

		public void Save()
		{
			if (mNode == null || mChannels == null) 
				return;
			
			// Remove all attributes at first:
			if (mNode.Attributes != null) 
				mNode.Attributes.RemoveAll();

			// now save all nodes from the list:
			foreach (ChannelClass c in mChannels) 
			{
				c.Save();
			}
		}
	}
}

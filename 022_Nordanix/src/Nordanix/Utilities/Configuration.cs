/*
 * Reads an XML file whose root element is named configuration, wraps each child element in a
 * NameSpaceClass and loads it. Save lets every wrapper save and then writes the whole document
 * back to the same file. Load must run before Categories or Category are used. Save does nothing
 * until a document exists.
 */
using System;
using System.Xml;
using System.Collections;
using System.Diagnostics;

namespace Nordanix.Utilities
{
	public class Configuration
	{
		public Configuration()
		{
		}

		string mRootnode = "configuration";
		XmlDocument mXdoc;
		ArrayList mNs;
		string mFilename;
		
		public void Load(string filename)
		{
			mFilename = filename;
			LoadData();
			// Each Load rebuilds the list, so entries from an earlier file are dropped.
			if (mNs != null)
				mNs.Clear();
			mNs = new ArrayList();
			XmlNode node = mXdoc.SelectSingleNode(mRootnode);
			if (node == null)
				return;
			foreach (XmlNode act in node.ChildNodes)
			{
				// A child whose name matches, ignoring case, the Name of an entry already added is
				// skipped, so only the first of repeated elements is kept.
				if (this.GetNameSpace(act.Name) == null)
					mNs.Add(new NameSpaceClass(act));
			}
			foreach (NameSpaceClass act in mNs)
			{
				act.Load();
			}
		}

		public NameSpaceClass[] Categories
		{ 
			get
			{
				return (NameSpaceClass[])mNs.ToArray(typeof(NameSpaceClass));
			}
		}

		public NameSpaceClass Category(string name)
		{
			return GetNameSpace(name);
		}


		private NameSpaceClass GetNameSpace(string name)
		{
			foreach (NameSpaceClass act in mNs)
			{
				if (act.Name.ToLower() == name.ToLower())
					return act;
			}
			return null;
		}

		private void LoadData()
		{
			if (mXdoc != null)
			{
				mXdoc.RemoveAll();
				mXdoc = null;
			}
			mXdoc = new XmlDocument();
			try
			{
				// A missing or malformed file is only traced. The empty document left behind makes
				// Load find no root node and finish with an empty list.
				mXdoc.Load(mFilename);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Configuration::Load " + ex.Message);
			}
		}

		public void Save()
		{
			if (mXdoc == null)
				return;

			// Every wrapper's Save runs before the document is written to the file it was loaded
			// from.
			foreach (NameSpaceClass act in mNs)
			{
				act.Save();
			}
			try
			{
				mXdoc.Save(mFilename);

			}
			catch (Exception ex)
			{
				Trace.WriteLine("Configuration::Save " + ex.Message);
			}
		}
	}
}

/*
 * Wraps one XML element. On Load it sorts the child elements named provider or formatter, in any
 * letter case, into ProviderClass and FormatterClass lists, then loads each entry. Lookups search
 * those lists by Ref. Save clears the element's attributes before asking every entry to save. Load
 * must run before the list properties or lookups are used.
 */
using System;
using System.Xml;
using System.Collections;

namespace Nordanix.Utilities
{
	public class ServerProviderClass
	{
		public ServerProviderClass(XmlNode node)
		{
			mNode = node;
		}
		XmlNode		mNode;

		public string Name {get{return mNode.Name;}}

		ArrayList	mProviders;
		ArrayList	mFormatter;
		
		public FormatterClass[] Formatters
		{ 
			get
			{
				return (FormatterClass[])mFormatter.ToArray(typeof(FormatterClass));
			}
		}

		public FormatterClass Formatter(string name)
		{
			foreach (FormatterClass act in mFormatter)
			{
				// The comparison ignores case, the first formatter whose Ref matches is returned,
				// and no match gives null.
				if (act.Ref.ToLower() == name.ToLower())
					return act;
			}
			return null;
		}

		public ProviderClass[] Providers
		{ 
			get
			{
				return (ProviderClass[])mProviders.ToArray(typeof(ProviderClass));
			}
		}

		public ProviderClass Provider(string name)
		{
			foreach (ProviderClass act in mProviders)
			{
				if (act.Ref.ToLower() == name.ToLower())
					return act;
			}
			return null;
		}

		public void Load()
		{
			mProviders = new ArrayList();
			mFormatter = new ArrayList();
			// A null node still leaves both lists empty rather than null, so the getters keep
			// working.
			if (mNode == null)
				return;
			foreach (XmlNode act in mNode.ChildNodes)
			{
				if (act.Name.ToLower() == "provider")
					mProviders.Add(new ProviderClass(act));
				else if (act.Name.ToLower() == "formatter")
					mFormatter.Add(new FormatterClass(act));
			}
			foreach (ProviderClass act in mProviders)
			{
				act.Load();
			}
			foreach (FormatterClass act in mFormatter)
			{
				act.Load();
			}

		}

		public void Save()
		{
			if (mNode == null)
				return;
			if (mNode.Attributes != null)
				mNode.Attributes.RemoveAll();

			if (mProviders != null)
			{
				foreach (ProviderClass act in mProviders)
				{
					act.Save();
				}
			}

			if (mFormatter != null)
			{
				foreach (FormatterClass act in mFormatter)
				{
					act.Save();
				}
			}
		}


	}
}

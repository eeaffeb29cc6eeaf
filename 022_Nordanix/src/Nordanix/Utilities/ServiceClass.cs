using System.Xml;
using System.Collections;

namespace Nordanix.Utilities
{
	/// <summary>
	/// The &lt;service&gt; section of an application: its &lt;activated&gt; entries are loaded and saved;
	/// other children and the node's own attributes are left as they are.
	/// </summary>
	public class ServiceClass
	{
		private XmlNode mNode;
		private ArrayList mActivated;

		public ServiceClass(XmlNode node)
		{
			mNode = node;
		}

		public void Load()
		{
			mActivated = new ArrayList();
			if (mNode == null)
				return;
			foreach (XmlNode n in mNode.ChildNodes)
			{
				if (n.Name.ToLower() == "activated")
					mActivated.Add(new ActivatedClass(n));
			}
			foreach (ActivatedClass a in mActivated)
			{
				a.Load();
			}
		}

		public void Save()
		{
			if (mNode == null || mActivated == null)
				return;
			foreach (ActivatedClass a in mActivated)
			{
				a.Save();
			}
		}
	}
}

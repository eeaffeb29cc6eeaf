using System.Xml;

namespace Nordanix.Utilities
{
	/// <summary>
	/// One &lt;provider&gt; entry, named by its "ref" attribute. Save writes the ref back and leaves the
	/// node's other attributes as they are.
	/// </summary>
	public class ProviderClass
	{
		private XmlNode mNode;

		public ProviderClass(XmlNode node)
		{
			mNode = node;
		}

		public string Ref
		{
			get; set;
		}

		public void Load()
		{
			if (mNode == null)
				return;
			Ref = ConfigurationHelperClass.GetAttribute(mNode.Attributes, "ref");
		}

		public void Save()
		{
			if (mNode == null)
				return;
			ConfigurationHelperClass.SetAttribute(mNode, "ref", Ref);
		}
	}
}

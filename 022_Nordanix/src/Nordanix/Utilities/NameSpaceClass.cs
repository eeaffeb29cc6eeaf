/*
 * Wraps an XML node: Load builds and loads an ApplicationClass for each child node, and Save
 * clears the node's own attributes and then saves the held ApplicationClass, if there is one.
 */
using System.Xml;

namespace Nordanix.Utilities
{
	/// <summary>
	/// Summary description for NameSpaceClass.
	/// </summary>
	public class NameSpaceClass
	{
		private ApplicationClass _app;
		private XmlNode _node = null;

		public NameSpaceClass(XmlNode node)
		{
			_node =node;
		}

		public string Name
		{
			get
			{
				return _node.Name;
			}
		}

		public ApplicationClass Application
		{
			get { return _app; }
			set { _app = value; }
		}

		public void Load()
		{
			if(_node==null)return;

			// Each pass overwrites _app, so after Load only the last child's instance is kept and
			// exposed through Application.
			foreach(XmlNode node1 in _node.ChildNodes) 
			{						
				_app = new ApplicationClass(node1);
				_app.Load();
			}
		}

		public void Save()
		{
			if(_node==null)return;

			if(_node.Attributes != null)
				_node.Attributes.RemoveAll();

            _app?.Save();
        }
	}
}

/*
 * Wraps parts of an XML configuration document in objects that read their state from an XmlNode on
 * Load and write it back on Save. ApplicationClass sorts its node's children into a service, a
 * client, a channels section and any number of custom properties, loads each after the scan, and
 * on Save asks each to save itself. ActivatedClass keeps a single type attribute. Load must run
 * before CustomProperty or Save, since it creates the custom property list.
 */
namespace Nordanix.Utilities
{
    using System.Xml;
    using System.Collections;

    public class ActivatedClass
    {
        XmlNode mNode;
     
        public ActivatedClass(XmlNode node)
        {
            mNode = node;
        }

        public string Type
        {
            get; set;
        }

        public void Load()
        {
            // A missing node leaves Type unchanged.
            if (mNode == null)
                return;

            Type = ConfigurationHelperClass.GetAttribute(mNode.Attributes, "type");
        }
        public void Save()
        {
            if (mNode == null)
                return;

            // Every attribute is removed first, so only type is written back.
            mNode.Attributes?.RemoveAll();
            ConfigurationHelperClass.SetAttribute(mNode, "type", Type);
        }
    }

    public class ApplicationClass
    {
        XmlNode mNode;
        ArrayList mCustProp;

        public ApplicationClass(XmlNode node)
        {
            mNode = node;
        }

        /// <summary>
        /// Returns the existing property with this name; otherwise creates a CustomProperty element
        /// with the name attribute, appends it to the application node, loads it and adds it to the
        /// list, so later calls with the same name find it.
        /// </summary>
        public CustomPropertyClass CustomProperty(string name)
        {
            foreach (var custProp in mCustProp)
            {
                var property = custProp as CustomPropertyClass;
                if(property.Name == name)
                {
                    return property;

                }
            }

            var node = mNode.OwnerDocument.CreateElement("CustomProperty");
            ConfigurationHelperClass.SetAttribute(node, "name", name);
            mNode.AppendChild(node);
            var customP = new CustomPropertyClass(node);
            customP.Load();
            mCustProp.Add(customP);  
            return customP;
        }
        public ClientClass Client
        {
            get; set;
        }

        public ServiceClass Service
        {
            get; set;
        }

        public ChannelsClass Channels
        {
            get; private set;
        }

        public void Load()
        {
            Service = null;
            Client = null;
            Channels = null;
            if (mCustProp != null)
                mCustProp.Clear();
            else
                mCustProp = new ArrayList();

            if (mNode == null)
                return;

            foreach (XmlNode node in mNode.ChildNodes)
            {
                // Names are compared lower-cased, so "Service" and "SERVICE" both match; if such
                // an element occurs twice, the later one replaces the earlier wrapper.
                if (node.Name.ToLower() == "service")
                {
                    Service = new ServiceClass(node);
                    continue;
                }
                if (node.Name.ToLower() == "client")
                {
                    Client = new ClientClass(node);
                    continue;
                }
                if (node.Name.ToLower() == "channels")
                { 
                    Channels = new ChannelsClass(node); 
                    continue; 
                }
                if (node.Name.ToLower() == "customproperty")
                {
                    mCustProp.Add(new CustomPropertyClass(node));
                    continue;
                }
            }

            // Children are loaded only after the scan, and only those that were found.
            Channels?.Load();
            Service?.Load();
            Client?.Load();
            foreach (var prop in mCustProp)
            {
                var custProp = prop as CustomPropertyClass;
                custProp.Load();
            }
        }

        public void Save()
        {
            if (mNode == null)
                return;
            if (mNode.Attributes != null)
                mNode.Attributes.RemoveAll();
            Channels?.Save();
            Service?.Save();
            Client?.Save();

            ArrayList removeList = new ArrayList();

            // Properties whose Count is zero after saving are dropped from the list, in a second
            // loop because an ArrayList cannot be changed while it is being enumerated.
            foreach (var prop in mCustProp)
            {
                var cProp = prop as CustomPropertyClass;

                cProp.Save();
                if(cProp.Count ==0)
                {
                    removeList.Add(cProp);
                }
            }
            foreach(var cust in removeList)
            {
                mCustProp.Remove(cust);
            }
            removeList.Clear();
        }

    }
}

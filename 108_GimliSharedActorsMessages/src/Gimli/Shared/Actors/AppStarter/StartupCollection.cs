/*
 * Defines how the startup entries inside the configuration section are read. Each child element
 * named startup becomes a StartupElement, keyed by its Name, in a basic map collection.
 */
using System.Configuration;

namespace Gimli.Shared.Actors.AppStarter
{
    public class StartupCollection : ConfigurationElementCollection
    {
        #region Overrides

        protected override ConfigurationElement CreateNewElement()
        {
            return new StartupElement();

        }

        protected override object GetElementKey(ConfigurationElement element)
        {

            return ((StartupElement)element).Name;

        }
        #endregion


        #region Properties

        protected override string ElementName
        {
            get
            {

                return "startup";

            }

        }



        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        /// <summary>
        /// Hides the base integer indexer so that callers get elements already cast to
        /// StartupElement, looked up by zero-based position.
        /// </summary>
        public new StartupElement this[int index]
        {
            get { return (StartupElement)BaseGet(index); }

        }

        #endregion

    }
}

/*
 * Abstract base for settings objects shown in the UI: subclasses supply a display name and a
 * parameter summary. They also inherit a by-name lookup of a matching UI type and a serialization
 * that writes nothing and reports failure on read.
 */
using System;
using System.ComponentModel;
   
using System.Windows.Markup;
using System.Windows;

using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.SettingsModel
{
   public abstract class IDisplayableSetting: NotifyPropertyChanged, ISerializableObject 
	{
        public abstract string DisplayName { get; }

        public abstract IParameterBase ParameterSummary { get; }

        public virtual Type GetUIClassType()
        {
            // For a runtime class named Foo this resolves SoftMaxPro.Readers.SettingsUI.FooUI;
            // since the name is not assembly-qualified, Type.GetType returns null when that type
            // is not found.
            string sTypeName = this.GetType().Name + "UI";
            return Type.GetType("SoftMaxPro.Readers.SettingsUI." + sTypeName);
        }

        public int Version { get { return SerializationUtilities.VersionNumber(this.GetType().Assembly); } }

        public virtual void Serialize(ISectionWriter sectionWriter) { }

        public virtual bool Deserialize(ISectionReader sectionReader)
        {
            return false;
        }


	}
}

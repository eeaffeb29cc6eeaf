using System;
using System.Linq.Expressions;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReaderInterface
{
 /// <summary>
 /// Carries a rename request on top of the base message payload. The flags are independent, so a
 /// receiver may see more than one of them set.
 /// </summary>
 public class ChangeNameEventMessage: ReaderMessageEventArgs
    {
        public ChangeNameEventMessage(Object message)
            : base(message)
        {}

        public string Name { get; set; }
        public bool AppendToSectionName { get; set; }
        public bool AppendToDocumentName { get; set; }
        public bool RenameDocument{ get; set; }
    }

 /// <summary>
 /// Carries a configuration change on top of the base message payload.
 /// </summary>
 public class ConfigurationChangedEventMessage: ReaderMessageEventArgs
    {
        public ConfigurationChangedEventMessage(Object message)
            : base(message)
        {}

        /// <summary>
        /// Defaults to false, so a message applies only to the current structure unless this is
        /// set.
        /// </summary>
        public bool GlobalMessage { get; set; }   // true if the current message should apply to all structures.
    
    }
    
 /// <summary>
 /// Builds settings objects of type T through a delegate, so callers that only know
 /// IReaderSettingsFactory can create concrete settings.
 /// </summary>
 public class BasicReaderSettingsFactory<T>: IReaderSettingsFactory where T : ReaderSettingsBase
    {
        private readonly Func<T> _settingsBuildFunc;

        public string FullTypeName { get; private set; }

        /// <summary>
        /// T must have a public parameterless constructor. The lambda runs only when Build is
        /// called, so a missing constructor fails at Build, not here.
        /// </summary>
        public BasicReaderSettingsFactory() : this(()=> (T) Activator.CreateInstance(typeof (T)))
        {}

        public BasicReaderSettingsFactory(Func<T> factoryFunc)
        {
            // A null delegate is rejected here so that Build never has to check it.
            if (factoryFunc == null)
            {
                throw new ArgumentNullException( "factoryFunc" );
            }

            _settingsBuildFunc = factoryFunc;
            // This is the name of T, not of the object the delegate returns, which may be a
            // subclass of T.
            FullTypeName = typeof (T).FullName;
        }

        public ReaderSettingsBase Build()
        {
            // Each call runs the delegate again. With the default constructor that gives a new
            // instance every time.
            return _settingsBuildFunc();
        }
    }

    /// <summary>
    /// EventArgs class that passes a string and an object.
    /// </summary>
    public class ExecuteResponseEventArgs : EventArgs
    {
        /// <summary>Constructor that takes a string and a generic object.</summary>
        public ExecuteResponseEventArgs(string target, object value)
        {
            Target = target;
            Value = value;
        }
        /// <summary>String passed to the class. For SSM this specific is a UI element that will be
        /// used to react to a generic reader event.
        /// Example - ReaderCommandResponse.Target = "Analyze";
        /// </summary>
        public String Target { get; set; }

        /// <summary>
        /// A generic object value that relates to the target UI element.
        /// Example - ReaderCommandResponse.Value = true;
        /// </summary>
        public Object Value { get; set; }
    }

    /// <summary>
    /// Class that stores a tooltip Heading and Content.
    /// </summary>
    public class CommandToolTip
    {
        /// <summary>Constructor that takes a header and a content string.</summary>
        public CommandToolTip(String header, String content)
        {
            Header = header;
            Content = content;
        }
        /// <summary>
        /// The heading of the tooltip.
        /// </summary>
        public String Header { get; set; }

        /// <summary>
        /// The content of the tooltip.
        /// </summary>
        public String Content { get; set; }

    }

}

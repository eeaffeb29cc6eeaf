#region

#endregion

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;

namespace BelleRo.Controls
{
    /// <summary>
    /// Base class to load XAML Resource Dictionaries.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SharedResources<T> : ResourceDictionary
    {
        #region Private Data Members

        /// <summary>
        /// XAML Resource Dictionary (shared amongst all other subclass instances)
        /// </summary>
        private static ResourceDictionary s_content;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a shared instance of the XAML Resource Dictionary.
        /// There will be strong references on the <tt>static ResourceDictionary s_content</tt>
        /// so they will never be released.
        /// </summary>
        public SharedResources(string path)
        {
            _InitializeContent(path);

            // Every instance merges the same dictionary object, so all users of one subclass share
            // one set of resources.
            MergedDictionaries.Add(s_content);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialization method
        /// </summary>
        private void _InitializeContent(string path)
        {
            // The static field is per closed generic type, so each subclass T gets its own
            // dictionary; only the first path seen for a given T is loaded, and later paths are
            // ignored.
            if (s_content != null) return;
            // Load all of the controls in the specified resource
            Uri controlUri = _ResourceHelper(path);
            // Setting Source loads and parses the XAML now; a bad path throws from the
            // constructor, and s_content stays null so the next instance retries.
            s_content = new ResourceDictionary {Source = controlUri};
        }

        /// <summary>
        /// Generate the URI for the XAML Resource Dictionary
        /// </summary>
        private Uri _ResourceHelper(string resourcePath)
        {
            const string PrefixFormat = "pack://application:,,,/{0};component{1}";
            // GetType() is the runtime subclass, so the XAML is looked up in the subclass's
            // assembly, not necessarily this one.
            string uriPath
                = string.Format(CultureInfo.InvariantCulture, PrefixFormat,
                                GetType().Assembly.FullName, resourcePath);

            // Create and return the Uri
            return new Uri(uriPath, UriKind.Absolute);
        }

        #endregion
    }

    /// <summary>
    /// Class derrived from SharedResources to load List Controls Resource Dictionaries
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SharedExpanderLists : SharedResources<SharedExpanderLists>
    {
        #region Private Data Members

        /// <summary>
        /// Relative to the assembly root and must begin with a slash to follow ";component".
        /// </summary>
        private const string SharedResourcePath = "/SharedResources/ExpanderLists.xaml";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the shared resource ListStyles
        /// </summary>
        public SharedExpanderLists()
            : base(SharedResourcePath)
        {
        }

        #endregion
    }

    /// <summary>
    /// Class derrived from SharedResources to load Parameter Controls Resource Dictionaries
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SharedParameterStyles : SharedResources<SharedParameterStyles>
    {
        #region Private Data Members

        private const string SharedResourcePath = "/SharedResources/ParameterStyles.xaml";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the shared resource ParameterStyles
        /// </summary>
        public SharedParameterStyles()
            : base(SharedResourcePath)
        {
        }

        #endregion
    }

    /// <summary>
    /// Class derrived from SharedResources to load Parameter Suite Controls Resource Dictionary
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SharedParameterSuiteExpander : SharedResources<SharedParameterSuiteExpander>
    {
        #region Private Data Members

        private const string SharedResourcePath = "/SharedResources/ParameterSuiteExpander.xaml";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the shared resource ParameterSuiteExpanderStyles
        /// </summary>
        public SharedParameterSuiteExpander()
            : base(SharedResourcePath)
        {
        }

        #endregion
    }

    /// <summary>
    /// Class derrived from SharedResources to load Tool Bar Radio Button Controls Resource Dictionary
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class SharedToolBarCheckableRadioButtonStyles
        : SharedResources<SharedToolBarCheckableRadioButtonStyles>
    {
        #region Private Data Members

        /// <summary>
        /// Must match the build location of the XAML file in this assembly, or loading fails at
        /// construction.
        /// </summary>
        private const string _SharedResourcePath = "/SharedResources/ToolBarCheckableRadioButtonStyles.xaml";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the shared resource CheckableRadioButtonStyles
        /// </summary>
        public SharedToolBarCheckableRadioButtonStyles()
            : base(_SharedResourcePath)
        {
        }

        #endregion
    }
}

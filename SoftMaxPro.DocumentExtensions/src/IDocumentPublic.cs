using System;
using System.Collections.Generic;

namespace SoftMaxPro
{
    /// <summary>
    /// The part of a document that services and plug-ins may see.
    /// </summary>
    public interface IDocumentPublic
    {
        event EventHandler NameChanged;

        event EventHandler PermissionChanged;

        /// <summary>
        /// Raised when sections or their contents are added, removed or changed.
        /// </summary>
        event EventHandler ItemsModified;

        string Name { get; }

        bool IsEditReadSectionSettingsAllowed { get; }

        /// <summary>
        /// Every section of every experiment, in document order.
        /// </summary>
        IEnumerable<ISectionPublic> AllSections { get; }
    }
}

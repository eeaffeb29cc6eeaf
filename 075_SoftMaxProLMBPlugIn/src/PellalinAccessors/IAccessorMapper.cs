/*
 * Translates one unique identifier string into another; the single member takes and returns a
 * String.
 */
#region Using Directives

using System;
using Apex.Extensibility.Interfaces;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderInterface;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.PellalinAccessors
{
    internal interface IAccessorMapper
    {
        String TranslateUniqueID(String uniqueID);
    }
}

/*
 * Carries the component error that AnalysisEngine raises through ErrorEvent when a site fails to
 * process.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.Analysis.Logic
{
    public class ErrorEventArgs : System.EventArgs
    {
        public ErrorEventArgs(IComponentError componentError)
        {
            Error = componentError;
        }
        public IComponentError Error{ get; private set;}
    }
}

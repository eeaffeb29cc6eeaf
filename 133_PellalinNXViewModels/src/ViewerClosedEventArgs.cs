/*
 * Carries the configuration string reported when the well viewer closes, fixed once at
 * construction.
 */
using System;

namespace Pellalin.NX.ViewModels
{
    internal class ViewerClosedEventArgs : EventArgs
    {
        public string Configuration { get; private set; } 

        public ViewerClosedEventArgs(string configuration)
        {
            Configuration = configuration;
        }
    }
}

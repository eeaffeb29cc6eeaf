/*
 * Adds public Closed and Canceled delegate fields to UserControl, for host code to assign or
 * invoke.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class CloseableUserControl : UserControl
    {
        public EventHandler Closed;
        public EventHandler Canceled;
    }
}

/*
 * Contract for a disposable control that hands out its WPF element for hosting.
 */
using System;
using System.Windows;

namespace GALRARIX.ZoomableImageControl
{
    public interface IImageControl : IDisposable
    {
        UIElement GetControlUI();
    }
}

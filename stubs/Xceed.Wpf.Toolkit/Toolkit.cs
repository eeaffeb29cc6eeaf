// Stands in for the outside WPF control toolkit Xceed.Wpf.Toolkit, which is not served here. The
// workflow extension (146) loads Xceed.Wpf.Toolkit.dll from its own folder when it starts and uses
// none of its types, so the stand-in is an assembly of that name with nothing in it.

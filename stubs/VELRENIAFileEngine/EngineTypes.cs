// Stand-in for the native image-file engine's own C++ classes (the engine, its data-access and
// format-info objects, plane properties and channels) that the managed glue in ImageFileEngine
// is handed pointers to. They are opaque here; the engine itself is not rebuilt.
public struct CImageFileEngine { }
public struct CImageFormatInfo { }

public struct CImageDataAccess
{
    public struct Datum { }
}

public enum MChannel { }

namespace VELRENIAFileEngine
{
    public enum EImagePlaneProperty { }

    public struct CCustomPropertyValue { }
}

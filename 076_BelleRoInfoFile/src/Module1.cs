/*
 * Defines managed plane and channel records with public fields, plus sequential-layout native
 * structs whose string members are raw pointers to null-terminated byte strings. The Module1
 * helpers fill a caller-supplied native struct in place, copy its string into a buffer from the
 * imported allocator, and return the same pointer. Each Construct call owns one heap buffer, which
 * the matching Destroy call frees with the imported delete. Destroy leaves the struct's own memory
 * to the caller, so call it once per Construct and only after Construct.
 */
using System.Runtime.InteropServices;
using System.Security;
namespace BelleRo.InfoFile
{
/// <summary>
/// Keeps separate step indices for the dataset and for the file, alongside the source file name,
/// set number and file flags.
/// </summary>
public sealed class PlaneInfo
{
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int zStepInDataset;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int channelStepInDataset;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int stageStepInDataset;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int timeStepInDataset;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public string fileName;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public bool isLinkedFile;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public bool isOnePlanePerFile;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int setNumber;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public bool usingFilePosition;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int zStepInFile;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int channelStepInFile;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int stageStepInFile;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int timeStepInFile;
}

/// <summary>
/// The constructor only assigns its arguments, with no range or null checks.
/// </summary>
public sealed class ChannelInfo
{
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int step;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public string name;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public double wavelength;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int pixelWidth;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int pixelHeight;
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
 public int bitDepth;
 public ChannelInfo(int newStep, string newName, double newWavelength, int newPixelWidth, int newPixelHeight, int newBitDepth)
{
step = newStep;
name = newName;
wavelength = newWavelength;
pixelWidth = newPixelWidth;
pixelHeight = newPixelHeight;
bitDepth = newBitDepth;
}
}
}

namespace RawInfoFileIO
{
/// <summary>
/// Sequential layout keeps fields in declaration order, so pointer-based access sees a fixed
/// layout. name points to a buffer allocated by ConstructChannelInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ChannelInfo
{
 public int step;
 public sbyte* name;
 public double wavelength;
 public int pixelWidth;
 public int pixelHeight;
 public int bitDepth;
}

/// <summary>
/// Unlike the managed PlaneInfo, this holds a single set of step indices. fileName points to a
/// buffer allocated by ConstructPlaneInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct PlaneInfo
{
 public int zStep;
 public int channelStep;
 public int stageStep;
 public int timeStep;
 public sbyte* fileName;
 public bool isLinkedFile;
 public bool isOnePlanePerFile;
 public int setNumber;
 public bool usingFilePosition;
}
}

unsafe internal class Module1
{
/// <summary>
/// Allocator for the string copies. Its buffers are released through the delete import below,
/// keeping allocation and release in the same runtime.
/// </summary>
[DllImport("msvcr100d.dll", EntryPoint="??2@YAPAXI@Z", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* @new(uint p0);

[DllImport("msvcr100d.dll", EntryPoint="??3@YAXPAX@Z", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void delete(void* p0);

/// <summary>
/// The size argument is the destination capacity in bytes including the terminator, which the
/// Construct methods pass as the exact length they measured.
/// </summary>
[DllImport("msvcr100d.dll", EntryPoint="strcpy_s", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

internal static unsafe RawInfoFileIO.ChannelInfo* ConstructChannelInfo(RawInfoFileIO.ChannelInfo* channel, int newStep, sbyte* newName, double newWavelength, int pixelWidth, int pixelHeight, int bitDepth)
{
    channel->step = newStep;
    channel->wavelength = newWavelength;
    channel->pixelWidth = pixelWidth;
    channel->pixelHeight = pixelHeight;
    channel->bitDepth = bitDepth;
    // Scans to the terminating zero byte. For "DAPI", end stops four bytes past newName, so size
    // becomes 5, leaving room for the terminator. An empty string gives size 1.
    sbyte* end = newName;
    while (*end != 0)
    {
        end++;
    }
    uint size = (uint)(end - newName + 1);
    sbyte* copy = (sbyte*)@new(size);
    // The struct keeps the copy, not the caller's pointer, so the caller may free or reuse newName
    // after this returns.
    channel->name = copy;
    strcpy_s(copy, size, newName);
    return channel;
}

/// <summary>
/// Frees only the name buffer and leaves name pointing at released memory. The struct itself is
/// still owned by the caller.
/// </summary>
internal static unsafe void DestroyChannelInfo(RawInfoFileIO.ChannelInfo* channel)
{
    delete(channel->name);
}

/// <summary>
/// channelStep comes before zStep here, the reverse of the struct's field order, so callers must
/// follow the parameter order.
/// </summary>
internal static unsafe RawInfoFileIO.PlaneInfo* ConstructPlaneInfo(RawInfoFileIO.PlaneInfo* plane, int channelStep, int zStep, int stageStep, int timeStep, sbyte* fileName, [MarshalAs(UnmanagedType.U1)] bool isLinkedFile, [MarshalAs(UnmanagedType.U1)] bool isOnePlanePerFile, int setNumber)
{
    plane->zStep = zStep;
    plane->channelStep = channelStep;
    plane->stageStep = stageStep;
    plane->timeStep = timeStep;
    plane->isLinkedFile = isLinkedFile;
    plane->isOnePlanePerFile = isOnePlanePerFile;
    plane->setNumber = setNumber;
    // usingFilePosition always starts false, whatever the caller passes.
    plane->usingFilePosition = false;
    // Same length scan as ConstructChannelInfo. size counts the terminator, so "a.tif" gives 6.
    sbyte* end = fileName;
    while (*end != 0)
    {
        end++;
    }
    uint size = (uint)(end - fileName + 1);
    sbyte* copy = (sbyte*)@new(size);
    plane->fileName = copy;
    strcpy_s(copy, size, fileName);
    return plane;
}

/// <summary>
/// Frees only the fileName buffer. The plane struct itself remains the caller's to release.
/// </summary>
internal static unsafe void DestroyPlaneInfo(RawInfoFileIO.PlaneInfo* plane)
{
    delete(plane->fileName);
}
}

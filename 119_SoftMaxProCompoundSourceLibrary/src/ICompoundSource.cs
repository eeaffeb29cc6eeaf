/*
 * Describes a named compound source entry: its type, manufacturer, user notes and the reader
 * groups it can be used with. It also exposes read-only plate geometry and a specification that
 * can be copied from another source or retrieved through the interface.
 */
using System.Collections.ObjectModel;

namespace SoftMaxPro.CompoundSourceLibrary
{
  public interface ICompoundSource
  {
    string CompoundSourceName { get; set; }
    string CompoundSourceType { get; set; }
    string ReaderGroup { get; set; }
    Collection<string> OtherSupportedReaderGroups { get; set; }
    string Manufacturer { get; set; }
    string UserInformation { get; set; }
    int Version { get; }
    int NumberOfColumns { get; }
    int NumberOfRows { get; }
    bool Supports384Wells { get; }
    bool Supports96Wells { get; }
    double CenterOfFirstWellXMm { get; }
    double DistanceBetweenWellsXMm { get; }
    double PlateHeightMm { get; }
    double WellDepthMm { get; }
    double XSectionMm { get; }
    CompoundSourceSpecification SourceSpecification { get; }
    void CopyFrom(ICompoundSource inSource);
    bool CanUseWithReaderGroup(string readerGroup);
    ICompoundSourceSpecification GetCompoundSourceSpecification();
  }
}

/*
 * Stores compound sources and answers lookups on them: save, remove or find an entry, list source
 * types and names, or fetch one by name, mostly scoped by reader group, plus a setter that takes
 * another library as the internal one.
 */
using System.Collections.ObjectModel;

namespace SoftMaxPro.CompoundSourceLibrary
{
  public interface ICompoundSourceLibrary
  {
    int Version { get; }
    void SetInternalCompoundSourceLibrary(ICompoundSourceLibrary library);
    bool SaveCompoundSource(ICompoundSource inSource);
    bool RemoveCompoundSource(ICompoundSource inSource);
    ICompoundSource FindCompoundSource(ICompoundSource inSource);
    Collection<string> GetAllSourceTypes(string readerGroup);
    Collection<string> GetSourceNames(string type, string readerGroup);
    ICompoundSource GetCompoundSource(string compoundSourceName, string readerGroup);
  }
}

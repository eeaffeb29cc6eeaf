/*
 * Describes a message facility: its name, the message text for a message id and the resolution ids
 * for a message id. The paired contract class requires non-negative ids and promises non-null
 * results from every implementer.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace BelleRo.ErrorHandling
{
  [ContractClass(typeof(IMessageLookupContract))]
  public interface IMessageLookup
  {
    string                 FacilityName   { get; }
    string                 LookupMessage(int                        messageId);
    IEnumerable<int> LookupResolutions(int messageId);
  }

  /// <summary>
  /// Code Contracts tooling applies these Requires and Ensures clauses to each implementation of
  /// IMessageLookup; the bodies hold no lookup logic.
  /// </summary>
  [ContractClassFor(typeof(IMessageLookup))]
  internal abstract class IMessageLookupContract : IMessageLookup
  {
    public string FacilityName
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string LookupMessage(int messageId)
    {
      Contract.Requires(messageId >= 0);
      Contract.Ensures(Contract.Result<string>() != null);
      return default(string);
    }

    public IEnumerable<int> LookupResolutions(int messageId)
    {
      Contract.Requires(messageId >= 0);
      Contract.Ensures(Contract.Result<IEnumerable<int>>() != null);
      return default(IEnumerable<int>);
    }
  }
}

/*
 * Returns the first read-type object whose ReadType equals the selected value, or the default when
 * none matches. A null sequence throws.
 */
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReaderInterface;

namespace LmbAcquisitionPlanManager
{
    internal static class EnumParserHelper
    {
        internal static ReadTypeObject GetReadTypeObject(IEnumerable<ReadTypeObject> types, ReadType selectedType)
        {
            return types.FirstOrDefault(type => type.ReadType.Equals(selectedType));
        }
    }
}

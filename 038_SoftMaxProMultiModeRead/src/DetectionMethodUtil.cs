using System.Collections.Generic;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.MultiModeRead
{
	/// <summary>
	/// Contains helper method(s) for manipulating IDetectMethod objects
	/// </summary>
	internal static class DetectionMethodUtil
	{
		/// <summary>
		/// Merges into methods[0] in place, so the caller's first method is changed and returned;
		/// an empty list gives null.
		/// </summary>
		public static IDetectMethod MergeFilters(List<IDetectMethod> methods)
		{
            if(0 == methods.Count)
            {
                return null;
            }
			// using 'first' to merge the additional methods into. Could be wiser to clone this first since 'first' can hang around 
			// in the collection in the calling method.
			if(1 == methods.Count)
			{
				return methods[0];
			}
			// begin at 1 because 0 is being used to merge into
			for(int i = 1; i < methods.Count; ++i)
			{
				// Parameter j of every method is paired with parameter j of the first, so the
				// parameters must line up by position.
				for(int j = 0; j<methods[i].Parameters.Length; ++j)
				{
					// Only matches when "filter" starts at index 2 or later, so a name beginning
					// with "filter" is skipped.
					if(methods[i].Parameters[j].Name.ToLower().IndexOf("filter") > 1)
					{
						// use a list to keep track of the filters added to first
						List<object> existingFiltersList = new List<object>();
						object[] existingFilters = methods[0].Parameters[j].LegalValues.ToArray();
						existingFiltersList.AddRange(existingFilters);
						object[] newFilters = methods[i].Parameters[j].LegalValues.ToArray();
						foreach(object newFilter in newFilters)
						{
							// Keeps the first method's order and appends only values not already
							// present by Equals.
							if(!existingFiltersList.Contains(newFilter))
							{
								existingFiltersList.Add(newFilter);
							}
						}
						methods[0].Parameters[j].RefreshRange(existingFiltersList.ToArray());
					}
				}
			}
			return methods[0];
		}
	}
}

/*
 * A read mode entry that pairs a measurement technique with labels, plus a comparer that treats
 * two entries as equal when their techniques give the same text.
 */
using System.Collections.Generic;

using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.ParadigmPlugIn.SettingsViewController
{
	public class ParadigmReadModeObject : Readers.SettingsViewController.ReadModeObject
	{
		public MeasureTech Method;
		public string[] Labels; 

		public class MeasureTechComparer : IEqualityComparer<ParadigmReadModeObject>
		{
			#region IEqualityComparer<ParadigmReadModeObject> Members

			public bool Equals(ParadigmReadModeObject x, ParadigmReadModeObject y)
			{
				if (x.Method.ToString() == y.Method.ToString())
					return true;

                return false; ;
			}

			/// <summary>
			/// Hashes the same text that Equals compares, so equal entries always get equal hash
			/// codes.
			/// </summary>
			public int GetHashCode(ParadigmReadModeObject obj)
			{
				return obj.Method.ToString().GetHashCode();
			}

			#endregion
		}
	}
}

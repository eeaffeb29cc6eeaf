/*
 * Holds an instrument's name, display name and family name as fixed strings returned by the
 * IInstrumentDescriptor getters. Two descriptors are equal only when all three strings match, and
 * the hash code combines the same three fields, so equal descriptors hash alike.
 */
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.ParadigmPlugIn
{
    internal class InstrumentDescriptor : IInstrumentDescriptor
    {
	    private readonly string _instrumentName;
		private readonly string _displayName;
		private readonly string _familyName;

		public InstrumentDescriptor(string instrumentName, string displayName, string familyName)
		{
			_instrumentName = instrumentName;
			_displayName = displayName;
			_familyName = familyName;

		}
		public string GetName()
		{
			return _instrumentName;
		}

		public string GetDisplayName()
		{
			return _displayName;
		}

		public string GetFamilyName()
		{
			return _familyName;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// This is an exact type check, so an instance of a derived type never equals this
			// type, even with identical fields.
			if (obj.GetType() != typeof(InstrumentDescriptor)) return false;
			return Equals((InstrumentDescriptor)obj);
		}

		public bool Equals(InstrumentDescriptor other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return Equals(other._instrumentName, _instrumentName) && Equals(other._displayName, _displayName) && Equals(other._familyName, _familyName);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// A null field contributes 0, and each later field is folded in by multiplying by
				// 397 and XORing, with overflow wrapping under unchecked.
				var result = (_instrumentName != null ? _instrumentName.GetHashCode() : 0);
				result = (result * 397) ^ (_displayName != null ? _displayName.GetHashCode() : 0);
				result = (result * 397) ^ (_familyName != null ? _familyName.GetHashCode() : 0);
				return result;
			}
		}
	}
}

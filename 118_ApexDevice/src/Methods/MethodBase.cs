/*
 * Holds the state shared by measurement methods: the instrument, current and allowed plate
 * formats, the parameter list, process modes, edit metadata and a dictionary of custom properties.
 * ToString lists the parameters that are visible and not protocol-editable, and GetCustomProperty
 * looks up custom properties by upper-cased name.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Device.Methods
{
	public class MethodBase
	{
		protected InstrumentBase _instr;

		protected PlateFormats _CurrentFormat;
		protected PlateFormats _AllFormats;

		protected MethodParameter[] _params;

		protected ProcModes _mode;
		protected ProcModes _allmodes;
		protected string _name;

		protected object _parent;

		protected bool _modified;

		protected DateTime _dtCreated;
		protected DateTime _dtModified;

		protected int _userCreated;
		protected int _userEdited;

		protected bool _saved;
		protected bool _complete;

		private Dictionary<string, MethodParameter> _customProps = new Dictionary<string, MethodParameter>();

		public MethodBase(InstrumentBase instr)
		{
			_instr = instr;
			if (instr != null)
			{
				_AllFormats = instr.AllFormats;
			}
			else
			{
				// Without an instrument, a fixed set of five formats is allowed.
				_AllFormats = PlateFormats.P1536 | PlateFormats.P384 | PlateFormats.P96 | PlateFormats.Array | PlateFormats.P1536FL;
			}
		}

		public override string ToString()
		{
			StringBuilder output = new StringBuilder();

			// Each shown parameter becomes one "name: value" entry ending with a carriage return
			// only.
			for (int i = 0; i < _params.Length; i++)
			{
				if (_params[i].Hidden == false && _params[i].ProtocolEditable == false)
				{
					output.AppendFormat("{0}: {1}", MethodParameter.GetReadableParameterName(_params[i]), _params[i].Value.ToString());
					output.AppendFormat("\r");
				}
			}
			return output.ToString();
		}

		public MethodParameter GetCustomProperty(string name)
		{
			// The name is upper-cased before lookup, so entries match only if they were stored
			// under upper-case keys; an unknown name returns null.
			if (CustomProperties.ContainsKey(name.ToUpper()) == false)
				return null;
			return CustomProperties[name.ToUpper()]; 
		}

		protected Dictionary<string, MethodParameter> CustomProperties { get { return _customProps; } }
	}
}

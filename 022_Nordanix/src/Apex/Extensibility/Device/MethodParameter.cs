using System;

namespace Apex.Extensibility.Device
{
    /// <summary>
    /// Class that defines a parameter of a certain value that is either accessable
    /// as method parameter or for protocols or both.
    /// </summary>
    [Serializable]
    public class MethodParameter : System.ICloneable
    {

        private double m_min;
        private double m_max;
        private double m_step;
        private string m_description;
        private string m_name;
        private object m_val;
        private System.Collections.ArrayList m_legalVals;
        private MethodAttributes m_attributes;

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// Use default attributes.
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="min">minimum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="max">maximum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="step">Step size for this parameter. Not used
        /// for string values.  Used -1 for unlimited step size.</param>
        public MethodParameter(string name, string descr, System.Object val,
            double min, double max, double step)
        {
            m_min = min;
            m_max = max;
            m_name = name;
            m_description = descr;
            m_val = val;
            m_step = step;
            // An empty read-only list makes Count zero, which routes CheckRange to the numeric
            // min/max test.
            m_legalVals = System.Collections.ArrayList.ReadOnly(new System.Collections.ArrayList());
        }


        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="min">minimum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="max">maximum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="step">Step size for this parameter. Not used
        /// for string values.  Used -1 for unlimited step size.</param>
        /// <param name="attr">Sets Method attributes for this MethodParameter.</param>
        public MethodParameter(string name, string descr, System.Object val,
            double min, double max, double step, MethodAttributes attr)
            : this(name, descr, val, min, max, step)
        {
            // Replaces the default of no attributes. Later changes go through ApplyAttribute and
            // RemoveAttribute.
            m_attributes = attr;
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="min">minimum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="max">maximum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="step">Step size for this parameter. Not used
        /// for string values.  Used -1 for unlimited step size.</param>
        /// <param name="hdlr">Called every time a new parameter is set.</param>
        public MethodParameter(string name, string descr, System.Object val,
            double min, double max, double step, ParameterChangedEventHandler hdlr)
            : this(name, descr, val, min, max, step)
        {
            OnChange = hdlr;
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="min">minimum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="max">maximum value that can be set.
        /// Not used if the parameter is a string!</param>
        /// <param name="step">Step size for this parameter. Not used
        /// for string values.  Used -1 for unlimited step size.</param>
        /// <param name="hdlr">Called every time a new parameter is set.</param>
        /// <param name="attr">Sets attributes for the parameters. See MethodAttributes.</param>
        public MethodParameter(string name, string descr, System.Object val,
            double min, double max, double step, ParameterChangedEventHandler hdlr, MethodAttributes attr)
            : this(name, descr, val, min, max, step, hdlr)
        {
            m_attributes = attr;
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// Use default attributes.
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="legalvalues">Values that are legal for this parameter.</param>
        public MethodParameter(string name, string descr, System.Object val,
            params object[] legalvalues)
        {
            m_name = name;
            m_description = descr;
            m_val = val;
            // ArrayList.ReadOnly wraps the copy, so callers of LegalValues cannot add or remove
            // entries. A null array makes the ArrayList constructor throw ArgumentNullException.
            m_legalVals = System.Collections.ArrayList.ReadOnly(new System.Collections.ArrayList(legalvalues));
        }


        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="legalvalues">Values that are legal for this parameter.</param>
        /// <param name="attr">Sets Method attributes for this MethodParameter.</param>
        public MethodParameter(string name, string descr, System.Object val,
            object[] legalvalues, MethodAttributes attr)
            : this(name, descr, val, legalvalues)
        {
            m_attributes = attr;
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="legalvalues">Values that are legal for this parameter.</param>
        /// <param name="hdlr">Called every time a new parameter is set.</param>
        public MethodParameter(string name, string descr, System.Object val,
            object[] legalvalues, ParameterChangedEventHandler hdlr)
            : this(name, descr, val, legalvalues)
        {
            OnChange = hdlr;
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">value to be set</param>
        /// <param name="legalvalues">Values that are legal for this parameter.</param>
        /// <param name="hdlr">Called every time a new parameter is set.</param>
        /// <param name="attr">Sets Method attributes for this MethodParameter.</param>
        public MethodParameter(string name, string descr, System.Object val,
            object[] legalvalues, ParameterChangedEventHandler hdlr, MethodAttributes attr)
            : this(name, descr, val, legalvalues, hdlr)
        {
            m_attributes = attr;
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">Value to be set.</param>
        /// <param name="legalvalues">Object values that are legal for this parameter.</param>
        /// <param name="min">Minimum of value to be set. 
        /// Only values between min and max can be set.</param>
        /// <param name="max">Maximum of value to be set. 
        /// Only values between min and max can be set.</param>
        /// <param name="step">Step size in which val can be increased/decreased.</param>
        public MethodParameter(string name, string descr, System.Object val,
            object[] legalvalues, double min, double max, double step)
            : this(name, descr, val, legalvalues)
        {
            m_min = min;
            m_max = max;
            m_step = step;
            // Setting this flag also turns on AutoParseValue, so Value assignments of strings to
            // this parameter are split on spaces.
            ApplyAttribute(MethodAttributes.LegalValuesAndRange);
        }

        /// <summary>
        /// Creates a new method parameter that accespts parameters from
        /// some device or algorithm implementing the ICommandSet interface
        /// </summary>
        /// <param name="name">Name of this parameter</param>
        /// <param name="descr">Description to appear on in method windows</param>
        /// <param name="val">Value to be set.</param>
        /// <param name="legalvalues">Object values that are legal for this parameter.</param>
        /// <param name="min">Minimum of value to be set. 
        /// Only values between min and max can be set.</param>
        /// <param name="max">Maximum of value to be set. 
        /// Only values between min and max can be set.</param>
        /// <param name="step">Step size in which val can be increased/decreased.</param>
        /// <param name="attr">Sets Method attributes for this MethodParameter.</param>
        public MethodParameter(string name, string descr, System.Object val,
            object[] legalvalues, double min, double max, double step,
            MethodAttributes attr)
            : this(name, descr, val, legalvalues, min, max, step)
        {
            // Attributes are ORed in, so LegalValuesAndRange stays set whatever attr contains.
            ApplyAttribute(attr);
        }

        #region Properties

        public Type Type
        {
            get
            {
                // Throws NullReferenceException if the value is null. Conversion and checks all
                // rely on this type.
                return m_val.GetType();
            }
        }


        /// <summary>
        /// minimum value that this parameter can have
        /// </summary>
        public double Min
        {
            get
            {
                return m_min;
            }
        }

        /// <summary>
        /// maximum value that this parameter can have
        /// </summary>
        public double Max
        {
            get
            {
                return m_max;
            }
        }


        /// <summary>
        /// in which step size the parameter can be 
        /// incremented/decremented
        /// </summary>
        public double Step
        {
            get
            {
                return m_step;
            }
        }

        /// <summary>
        /// name of this parameter
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// description to show on dialogs
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
        }


        /// <summary>
        /// set the current value of this method parameter
        /// </summary>
        public System.Object Value
        {
            get
            {
                return m_val;
            }
            set
            {
                // AdditionalValue is reset before parsing, so a value without a suffix never keeps
                // the suffix of the previous assignment.
                AdditionalValue = null;
                object newValue;
                // With auto-parsing on, a string is split on single spaces: "5 ms" stores "5" as
                // the value and "ms" as AdditionalValue, and a third token such as "x" in "5 ms x"
                // is dropped. The first token stays a string and is not passed through
                // ConvertType.
                if (AutoParseValue && value is string)
                {
                    string[] splittedString = value.ToString().Split(' ');
                    newValue = splittedString[0];
                    if (splittedString.Length > 1)
                    {
                        AdditionalValue = splittedString[1];
                    }
                }
                else
                {
                    newValue = ConvertType(value);
                }
                // The check runs before assignment, so a rejected value leaves m_val unchanged.
                // AdditionalValue has already been replaced by then, and CheckRange reads it.
                CheckRange(newValue);                                
                bool valueChanged = false;
                // m_val must be non-null here. OnChange fires only when Equals reports a
                // difference, so assigning the same value twice raises it once.
                if (!m_val.Equals(newValue))
                    valueChanged = true;
                m_val = newValue;
                if( valueChanged && this.OnChange != null )
                    this.OnChange();
            }
        }

        public Object AdditionalValue { get; set; }

        public string AsString
        {
            get
            {
                return FormatString(Value);
            }
        }

        private string FormatString(Object value)
        {
            // The suffix is appended only when auto-parsing is on and a suffix exists. Otherwise
            // this is the value's own ToString.
            if (!AutoParseValue || AdditionalValue == null)
            {
                return value.ToString();
            }
            return String.Format("{0}{1}", value, FormattedAdditionalValue);
        }

        private string FormattedAdditionalValue
        {
            get
            {
                string returnString = String.Empty;
                // An empty suffix adds nothing, so "5" with "" stays "5" instead of "5 ".
                if (AdditionalValue.ToString() != String.Empty)
                {
                    returnString = String.Format(" {0}", AdditionalValue);
                }
                return returnString;
            }
        }

        /// <summary>
        /// values that are legal for this parameter. Readonly!
        /// </summary>
        public System.Collections.ArrayList LegalValues
        {
            get
            {
                return m_legalVals;
            }
        }

        #endregion



        #region Events
        /// <summary>
        /// Raised if some value is changed which indicates a need
        /// to update the application code.
        /// </summary>
        public event ParameterChangedEventHandler OnChange;

        #endregion



        #region (leagal?) range handling

        /// <summary>
        /// Returns true if val is within the range and it maps to
        /// the same data type as the value of this parameter; false otherwise
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool IsValueLegal(System.Object val)
        {
            // This uses ConvertType rather than the setter's splitting, and CheckRange still sees
            // the current AdditionalValue.
            try
            {
                CheckRange(ConvertType(val));
                return true;
            }
            catch (Exception )
            {
            }

            return false;
        }

        /// <summary>
        /// Force assignment of this method parameter no matter what the
        /// current value is.
        /// </summary>
        /// <param name="val">Value to set the parameter to.</param>
        public void ForceAssignment(System.Object val)
        {
            // Unlike the Value setter, this path converts but skips CheckRange and auto-parsing,
            // so out-of-range values are stored.
            object temp = ConvertType(val);

            // raise event which a value was changed

            bool valueChanged = false;
            if (!m_val.Equals(temp))
                valueChanged = true;
            m_val = temp;

            if (valueChanged)
                if (this.OnChange != null)
                    this.OnChange();
        }



        /// <summary>
        /// Changes the to be used minimum and maximum for the
        /// current parameter. 
        /// If the current value is out of range it is set to
        /// the new minimum value.
        /// </summary>
        /// <param name="min">New minimum value this parameter uses.</param>
        /// <param name="max">New maximum value this parameter uses.</param>
        public void RefreshRange(double min, double max)
        {
            m_min = min;
            m_max = max;
            try
            {
                // The current value is rechecked against the new bounds. Any exception, including
                // a failed numeric conversion, causes the reset below.
                CheckRange(this.Value);

            }
            catch (Exception)    // if the current value is out of range, change it
            {
                // The minimum is converted to the value's type and written directly, so no
                // OnChange is raised and the value is not rechecked. With an int value, a minimum
                // of 1.5 becomes 2, because Convert rounds to the nearest even number.
                m_val = ConvertType(m_min);
            }
        }


        /// <summary>
        /// Rechecks the current value against the current minimum and maximum.
        /// </summary>
        public void RefreshRange()
        {
            RefreshRange(m_min, m_max);
        }


        /// <summary>
        /// Changes the available legal values
        /// </summary>
        /// <param name="legalvalues"></param>
        public void RefreshRange(System.Object[] legalvalues)
        {
            // Only the list is replaced. The current value is not rechecked against it.
            m_legalVals = System.Collections.ArrayList.ReadOnly(new System.Collections.ArrayList(legalvalues));
        }
        #endregion  // range handling


        #region Attributes
        /// <summary>
         /// Returns true if the parameter can be edited in protocol.
         /// </summary>
         public bool ProtocolEditable
         {
             get
             {
                return ( (m_attributes & MethodAttributes.ProtocolEditable) != 0);
             }
         }

        /// <summary>
        /// Returns true if the parameter is read only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return ((m_attributes & MethodAttributes.ReadOnly) != 0);
            }
        }

        /// <summary>
        /// Returns true if the parameter is hidden.
        /// </summary>
        public bool Hidden
         {
             get
             {
                 return ((m_attributes & MethodAttributes.Hidden) != 0);
             }
         }
 
        /// <summary>
        /// Returns true if a change to the parameter affects other methods
        /// </summary>
        public bool AffectOthers
        {
            get
            {
                return ((m_attributes & MethodAttributes.AffectOthers) != 0);
            }
        }

        /// <summary>
        /// Returns true if the parameter uses range in legalvalues
        /// </summary>
        public bool UsesLegalValuesAndRange
        {
            get
            {
                return ((m_attributes & MethodAttributes.LegalValuesAndRange) != 0);
            }
        }

        /// <summary>
        /// Returns true if the parameter should be treated as MethodParameter with AdditionalValue.
        /// </summary>
        public bool AutoParseValue
        {
            get
            {
                return ((m_attributes & MethodAttributes.LegalValuesAndRange) != 0);
            }
        }


        /// <summary>
        /// Applies the attribute that is used for this Parameter.
        /// </summary>
        /// <param name="value"></param>
        public void ApplyAttribute(MethodAttributes value)
        {
            // Flags are ORed in. Applying a flag that is already set has no effect.
            m_attributes |= value;
        }

        /// <summary>
        /// Removes the attributes from this parameter given by value.
        /// </summary>
        /// <param name="value"></param>
        public void RemoveAttribute(MethodAttributes value)
        {
            // Clears only the given bits. Turning off LegalValuesAndRange also turns off
            // AutoParseValue.
            m_attributes &= ~value;
        }

        /// <summary>
        /// Returns true if the string value of LegalValues indicate
        /// a wildcard is available (i.e. "MyValue *")
        /// </summary>
        protected bool AllowsWildcards
        {
            get
            {
                return ((m_attributes &
                    MethodAttributes.AllowsWildcards) != 0);
            }
        }
        #endregion


        #region Comparison to other Values

        /// <summary>
        /// tries to convert the Value input parameter into the data type 
        /// of the Value property of this instance
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private object ConvertType(object inVal)
        {
            object val = inVal;
            // A value already of the current type is returned unchanged. The current value must be
            // non-null, because Type calls GetType on it.
            if (val.GetType() != this.Type) // is a converstion possible?
            {
                if (val.GetType() == typeof(string)) // if value is string: check whether it is a (translatable) double
                {
                    // The separator is adjusted only for double, float and Int32 targets, so a
                    // string going to Int64 is parsed as given.
                    if (this.Type == typeof(double) || this.Type == typeof(float) || this.Type == typeof(int))
                        val = Nordanix.Utilities.StringFormatter.SetCurrentCultureSeperator((string)val);

                }

                try
                {
                    if (this.Type == typeof(double))
                        val = System.Convert.ToDouble(val);
                    else if (this.Type == typeof(float))
                        val = System.Convert.ToSingle(val);
                    else if (this.Type == typeof(System.Int64))
                        val = System.Convert.ToInt64(val);
                    else if (this.Type == typeof(System.Int32))
                        val = System.Convert.ToInt32(val);
                    else if (this.Type == typeof(string))
                        val = System.Convert.ToString(val);
                    else if (this.Type == typeof(bool))
                        val = System.Convert.ToBoolean(val);
                    else
                        throw new System.InvalidCastException(Nordanix.Controls.PropertieClass.GetText("ValNotMatch"));
                }
                catch (Exception )
                {
                    // Every conversion failure, including an unsupported target type, surfaces as
                    // InvalidCastException with the localized "ValNotMatch" text.
                    throw new System.InvalidCastException(Nordanix.Controls.PropertieClass.GetText("ValNotMatch"));
                }
            }

            return val;
        }


        /// <summary>
        /// checks whether the input parameter val is either between
        /// the range or a valid entry in the list of legal values
        /// </summary>
        /// <param name="val"></param>
        private void CheckRange(System.Object val)
        {   
            // Both properties read the LegalValuesAndRange flag, so this branch is taken exactly
            // when that flag is set. With an empty legal list, no check is done at all.
            if (AutoParseValue && UsesLegalValuesAndRange)
            {
                if (m_legalVals.Count > 0)
                {
                    // With a suffix, the list is searched for the recombined text ("5" and "ms"
                    // give "5 ms"). Otherwise the bare value is searched.
                    if (!m_legalVals.Contains(AdditionalValue != null ? FormatString(val) : val))
                    {
                        if (AdditionalValue != null)
                        {
                            // A suffixed value must match a legal entry exactly. Only unsuffixed
                            // values fall back to the numeric range.
                            throw new ArgumentOutOfRangeException();
                        }
                        // Throws if the value cannot be read as a number, and callers such as
                        // IsValueLegal treat that as illegal.
                        double checkValue = Convert.ToDouble(val);
                        if (checkValue < m_min || checkValue > m_max)
                        {
                            throw new ArgumentOutOfRangeException();
                        } 
                    }
                }
            }
            else
            {
                if (m_legalVals.Count > 0)  // if we have a list of valid entries
                {
                    // Wildcard matching is a prefix test: the entry "Ab*" accepts "Abc" and "Ab",
                    // but not "xAb".
                    if (AllowsWildcards && this.Type == typeof(string))
                    {
                        CompareStringWithWildcard((string)val);
                    }
                    else if ((m_legalVals.IndexOf(val) == -1) && !UsesLegalValuesAndRange)
                    {
                        throw new System.ArgumentOutOfRangeException();
                    }
                }
                else if (this.Type != typeof(string))
                {

                    double checkValue = System.Convert.ToDouble(val);
                    if (checkValue < m_min || checkValue > m_max)
                    {
                        throw new System.ArgumentOutOfRangeException();
                    }
                }
            }
        }

        private void CompareStringWithWildcard(string p)
        {
            // Every legal entry must be a string, or the foreach cast throws InvalidCastException.
            foreach (System.String entry in m_legalVals)
            {
                // Every '*' is removed, not just a trailing one, so "A*B" becomes the prefix "AB".
                string wildcardString = entry.Replace("*", "");
                if (p.StartsWith(wildcardString))
                    return;
            }
            throw new System.ArgumentOutOfRangeException();
        }

        #endregion



        #region 'equals'

        /// <summary>
        /// Equality depends only on the value. Name, range and attributes are ignored, which keeps
        /// it consistent with GetHashCode.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            // Equivalent objects should have equivalent hash codes.
            // If two objects compare as equal, the method must return the same value.
            if (obj == null)
                return false;
            if (this.GetType() != obj.GetType())
                return false;
            MethodParameter mp = (MethodParameter)obj;
            bool ret = object.Equals(this.m_val, mp.m_val);
            return ret;
        }


        /// <summary>
        /// returns a hash code which is equivalent to the hash code of the value this param has
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Matches Equals by hashing only the value. Mutating Value changes the hash, so a
            // parameter should not be mutated while it is a key in a hashed collection.
            return m_val.GetHashCode();
        }

        #endregion

        #region 'conversion functions' no compression :)
        /// <summary>
        /// returns an integer equivalent to this object.
        /// This method will simply cast the value of this object to an integer.
        /// So if the value is a string a runtime exception will be thrown
        /// </summary>
        /// <returns></returns>
        public int ToInt32()
        {
            // ChangeType rounds rather than truncates: a value of 2.5 gives 2, and 3.5 gives 4.
            return (int)System.Convert.ChangeType(m_val, typeof(int));
        }

        /// <summary>
        /// returns a double equivalent to this object.
        /// This method will simply cast the value of this object to an double.
        /// So if the value is a string a runtime exception will be thrown
        /// </summary>
        /// <returns></returns>
        public double ToDouble()
        {
            return (double)System.Convert.ChangeType(m_val, typeof(double));
        }

        /// <summary>
        /// returns a single equivalent to this object.
        /// This method will simply cast the value of this object to an single.
        /// So if the value is a string a runtime exception will be thrown
        /// </summary>
        /// <returns></returns>
        public Single ToSingle()
        {
            return (Single)System.Convert.ChangeType(m_val, typeof(Single));
        }

        /// <summary>
        /// returns a bool equivalent to this object.
        /// This method will simply cast the value of this object to an boolean.
        /// So if the value is a string a runtime exception will be thrown
        /// </summary>
        /// <returns></returns>
        public bool ToBoolean()
        {
            return (bool)System.Convert.ChangeType(m_val, typeof(bool));
        }
        #endregion


        #region 'Operator overloads'
        /// <summary>
        /// defines casting of the method parameter type to an int
        /// </summary>
        /// <param name="mp"></param>
        /// <returns></returns>
        public static implicit operator int(MethodParameter mp)
        {
            return mp.ToInt32();
        }


        /// <summary>
        /// defines equal operator between this method parameter an an int
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static bool operator ==(MethodParameter mp, int i)
        {
            // Comparison goes through ToInt32, so a double value of 2.4 compares equal to 2.
            return (int)mp == i;
        }


        /// <summary>
        /// defines not equal operator between this method parameter an an int
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static bool operator !=(MethodParameter mp, int i)
        {
            return !((int)mp == i);
        }

        /// <summary>
        /// defines casting of the method parameter type to a double
        /// </summary>
        /// <param name="mp"></param>
        /// <returns></returns>
        public static implicit operator double(MethodParameter mp)
        {
            return mp.ToDouble();
        }

        /// <summary>
        /// defines equality between this and a double.
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool operator ==(MethodParameter mp, double d)
        {
            // The implicit double conversion applies here. A value that cannot be converted throws
            // instead of returning false.
            double t = mp;
            return t == d;
        }

        /// <summary>
        /// defines the not equal operator.
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static bool operator !=(MethodParameter mp, double d)
        {
            double t = mp;
            return !(t == d);
        }


        /// <summary>
        /// defines casting of the method parameter type to a boolean value
        /// </summary>
        /// <param name="mp"></param>
        /// <returns></returns>
        public static implicit operator bool(MethodParameter mp)
        {
            return mp.ToBoolean();
        }

        /// <summary>
        /// defines the equality operator.
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(MethodParameter mp, bool b)
        {
            // A string value such as "True" converts through Convert.ToBoolean before comparison.
            return (bool)mp == b;
        }

        /// <summary>
        /// defines the not equal operator.
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(MethodParameter mp, bool b)
        {
            return !((bool)mp == b);
        }


        #endregion


        #region Clone support

        /// <summary>
        /// Creates a new instance of this object, so no references are there
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            // The clone is built through constructors without attributes, so attributes, min,
            // max and step are copied afterwards. The same OnChange
            // delegate is shared with the original.
            MethodParameter t = null;
            if (m_legalVals.Count > 0)
                t = new MethodParameter(m_name, m_description,
                                m_val, m_legalVals.ToArray(), OnChange);
            else
                t = new MethodParameter(m_name, m_description, m_val, m_min,
                        m_max, m_step, OnChange);
            t.m_min = m_min;
            t.m_max = m_max;
            t.m_step = m_step;
            t.m_attributes = m_attributes;
            return t;
        }
        #endregion



        #region static helpers

        /// <summary>
        /// Ugly workaround as parameters have english name and german description. 
        /// Get parameter by definition of Flymode.
        /// </summary>
        /// <param name="mp"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        public static void GetAllParameterText(MethodParameter mp, out string name, out string description)
        {
            // For "FlyMode" the name is a localized lookup. For every other parameter, the
            // Description serves as the name and the description is looked up by Name.
            if (mp.Name == "FlyMode")
            {
                name = Nordanix.Controls.PropertieClass.GetText("FlyMode");
                description = mp.Description;
            }
            else
            {
                name = mp.Description;
                description = Nordanix.ResourceReader.Resources.Text.GetText(mp.Name);
            }
        }

        /// <summary>
        /// Returns the parameter name that is most human readable.
        /// </summary>
        /// <param name="mp"></param>
        /// <returns></returns>
        public static string GetReadableParameterName(MethodParameter mp)
        {
            // This shares the lookup with GetReadableParameterDescription, so both give the same
            // pair of texts.
            string name, description;
            GetAllParameterText(mp, out name, out description);
            return name;
        }

        /// <summary>
        /// Returns the parameter description that is most human readable.
        /// </summary>
        /// <param name="mp"></param>
        /// <returns></returns>
        public static string GetReadableParameterDescription(MethodParameter mp)
        {
            string name, description;
            GetAllParameterText(mp, out name, out description);
            return description;
        }


        #endregion

    }
}

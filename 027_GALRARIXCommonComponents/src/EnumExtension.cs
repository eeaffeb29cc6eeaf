/*
 * Reads metadata attached to enum members through reflection. The display and description lookups
 * find the FieldInfo named by the value's ToString and return the text of the first matching
 * attribute. ConvertTo maps a value of one enum onto another enum through MappingAttribute
 * entries. The source field's attribute for a given definition supplies a description, and the
 * target field whose attribute has the same definition and the same description is returned.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace GALRARIX.CommonComponents
{
    public class MappingAttribute : Attribute
    {
        public string TypeDescription { get; private set; }

        public string EnumDescription { get; private set; }

        public MappingAttribute(string typeDefinition, string enumDefintiion)
        {
            TypeDescription = typeDefinition;
            EnumDescription = enumDefintiion;
        }
    }

    public class MappingKnownType : Attribute
    {
        public string TypeDescription { get; private set; }

        public MappingKnownType(string typeDefinition)
        {
            TypeDescription = typeDefinition;
        }
    }

    public static class EnumTools
    {
        public static string GetDisplayString(Enum value)
        {
            Type type = value.GetType();
            // For a value that is not a named member, such as a combination of flags or an
            // undefined number, no field has that name; GetField returns null and the next line
            // throws NullReferenceException.
            FieldInfo fieldInfo = type.GetField(value.ToString());

            var attribs = (DisplayStringAttribute[])fieldInfo.GetCustomAttributes(typeof(DisplayStringAttribute), true);
            return attribs.Length > 0 ? attribs[0].ToString() : value.ToString();
        }

        public static object GetAttributeByType(this Enum value, Type attributeType)
        {
            Type type = value.GetType();

            // Looks on the enum type itself, not on the member, so every value of the enum gives
            // the same result.
            var attribs = type.GetCustomAttributes(attributeType, true);
            return attribs.Length > 0 ? attribs[0] : null;
        }

        public static Enum ConvertTo(this Enum value, Type typeOut, string definition = null)
        {
            if (!typeOut.IsEnum)
            {
                throw new ArgumentException("Cannot find appropriate conversion", "");
            }

            FieldInfo valueField = value.GetType().GetField(value.ToString());

            // convert to string first
            var knownAttributes = (MappingAttribute[])valueField.GetCustomAttributes(typeof(MappingAttribute), true);
            string attrName = null;
            // When several entries match the definition, the last one wins; when none match,
            // attrName stays null.
            foreach (var knownAttribute in knownAttributes) 
            {
                // Compares ignoring case; a null definition matches only attributes whose
                // TypeDescription is also null.
                if (string.Compare(knownAttribute.TypeDescription, definition, true) == 0)
                {
                    attrName = knownAttribute.EnumDescription;
                }
            }

            // now convert to enum
            FieldInfo[] fieldInfos = typeOut.GetFields();
            foreach (var fieldInfo in fieldInfos)
            {
                // Only static enum members carry MappingAttribute, so GetValue(null) is reached
                // only for them.
                var attrs = (MappingAttribute[])fieldInfo.GetCustomAttributes(typeof(MappingAttribute), false);
                if(attrs.Any(attr => string.Compare(attr.TypeDescription, definition, true) == 0 &&
                                     string.Compare(attr.EnumDescription, attrName, true) == 0))
                {
                    var result = fieldInfo.GetValue(null) as Enum;
                    return result;
                }
            }

            // Reached when no target field has a mapping with both the same definition and the
            // same description.
            throw new ArgumentException("Cannot find appropriate conversion", "");
        }

        public static string EnumDisplayName(this Enum value)
        {
            return GetDisplayString(value);
        }

        public static string EnumDescription(this Enum value)
        {
            return GetDescriptionString(value);
        }

        public static string GetDescriptionString(Enum value)
        {
            Type type = value.GetType();
            FieldInfo fieldInfo = type.GetField(value.ToString());

            var attribs = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);
            // Returns null when there is no DescriptionAttribute, whereas GetDescription<T> falls
            // back to the member name.
            return attribs.Length > 0 ? attribs[0].Description : null;
        }

        public static string GetDescription<T>(T enumerationValue)
    where T : struct
        {
            Type type = enumerationValue.GetType();
            // The struct constraint admits any value type, so the enum check has to happen at run
            // time.
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            // An unnamed value matches no member, so the array is empty and the method falls back
            // to ToString.
            var memberInfos = type.GetMember(enumerationValue.ToString());
            if (memberInfos.Length > 0)
            {
                var attribs = memberInfos[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attribs.Length > 0)
                {
                    return ((DescriptionAttribute)attribs[0]).Description;
                }
            }
            return enumerationValue.ToString();
        }
    }
}

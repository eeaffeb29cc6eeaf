/*
 * Extension helpers turn missing XML nodes and unconvertible text into ImportException with
 * formatted resource messages. Element and attribute getters share one pattern: look up the node,
 * then either throw or fall back to a default when it is absent, then convert its text through
 * SafeParseInternal. Doubles get lenient handling, with "#ERR", "NaN" and empty text all becoming
 * NaN.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml.Utilities
{
	internal static class Extensions
	{
		public static IEnumerable<XElement> TryGetElements(this XElement element, XName name)
		{
			// ToList snapshots the children, so later edits to the XML do not change the returned
			// sequence.
			return element.Elements(name).ToList();
		}

		public static XElement TryGetElement(this XElement element, XName name, bool throwExceptionWhenMissing = true)
		{
			var childElement = element.Element(name);

			if (childElement == null && throwExceptionWhenMissing)
			{
				throw new ImportException(string.Format(Resources.XmlElementMissingError, element.Name, name));
			}

			return childElement;
		}

		/// <summary>
		/// Conversion uses the invariant culture through Convert.ChangeType, so decimal separators
		/// do not depend on the locale.
		/// </summary>
		public static T TryGetValue<T>(this XElement element) where T : IConvertible
		{
			var value = element.Value;

			return SafeParseInternal<T>(value, string.Format(Resources.XmlElementValueConversionError, element.Name, value, typeof(T).Name));
		}

		public static T TryGetElementValue<T>(this XElement element, XName name, bool throwExceptionWhenMissing = true) where T : IConvertible
		{
			// With throwExceptionWhenMissing true, a missing child throws here, before the null
			// check below.
			var childElement = TryGetElement(element, name, throwExceptionWhenMissing);

			if (childElement != null)
			{
				var value = childElement.Value;

				return SafeParseInternal<T>(value, string.Format(Resources.XmlChildElementValueCannotBeConvertedError, element.Name, name, value, typeof(T).Name));
			}

			if (throwExceptionWhenMissing)
			{
				throw new ImportException(
					string.Format(Resources.XmlElementMissingError, element.Name, name));
			}

			// Only reached for an optional missing child: this gives NaN for double, otherwise
			// default(T), for example 0 for int or null for string.
			return GetDefaultValue<T>();
		}

		private static T GetDefaultValue<T>() where T : IConvertible
		{
			if (typeof(T) == typeof(double))
				return (T) (object) double.NaN;

			return default(T);
		}

		public static IEnumerable<T> TryGetElementValues<T>(this XElement element, XName name, char separator = ' ') where T : IConvertible
		{
			// The element is required. Splitting "1 2  3" on a space gives four parts including an
			// empty one, which becomes NaN for double but throws ImportException for int.
			var value = element.TryGetElementValue<string>(name).Split(separator);

			var result = new List<T>();

			for (int i = 0; i < value.Length; i++)
				result.Add(SafeParseInternal<T>(value[i], string.Format(Resources.XmlChildElementValueCannotBeConvertedError, element.Name, name, value[i], typeof(T).Name)));

			return result;
		}

		public static T TryGetAttributeValue<T>(this XElement element, XName name, bool throwExceptionWhenMissing = true) where T : IConvertible
		{
			var childAttribute = TryGetAttribute(element, name, throwExceptionWhenMissing);

			if (childAttribute != null)
			{
				var value = childAttribute.Value;

				return SafeParseInternal<T>(value, string.Format(Resources.XmlAttributeValueCannotBeConvertedError, element.Name, name, value, typeof(T).Name));
			}

			if (throwExceptionWhenMissing)
			{
				throw new ImportException(string.Format(Resources.XmlAttributeMissingError, element.Name, name));
			}

			return GetDefaultValue<T>();
		}

		public static XAttribute TryGetAttribute(this XElement element, XName name, bool throwExceptionWhenMissing = true)
		{
			var childAttribute = element.Attribute(name);

			if (childAttribute == null && throwExceptionWhenMissing)
			{
				throw new ImportException(string.Format(Resources.XmlAttributeMissingError, element.Name, name));
			}

			return childAttribute;
		}

		private static T SafeParseInternal<T>(string value, string onErrorMessage) where T : IConvertible
		{
			// These markers are checked before conversion, so an error cell or blank value reads
			// as NaN instead of failing; other types get no such leniency.
			if (typeof(T) == typeof(double))
			{
				if (value == "#ERR")
					return (T)(object)double.NaN;

				if (value == "NaN")
					return (T) (object) double.NaN;
				
				if (string.IsNullOrEmpty(value))
					return (T)(object)double.NaN;
			}

			try
			{
				// Invariant culture means "1.5" parses as 1.5 whatever the machine's locale.
				return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			}
			// Rewrapping these exceptions (without popping up a window by default since in internal)
			catch (InvalidCastException e)
			{
				// Only invalid-cast, format and overflow failures are rewrapped, keeping the
				// original as the inner exception; for example "300" read as byte overflows and
				// surfaces as ImportException.
				throw new ImportException(onErrorMessage, e);
			}
			catch (FormatException e)
			{
				throw new ImportException(onErrorMessage, e);
			}
			catch (OverflowException e)
			{
				throw new ImportException(onErrorMessage, e);
			}
		}
	}
}

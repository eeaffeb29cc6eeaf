/*
 * Turns an object into JSON-like text by reflection, joining brackets, colons and commas taken
 * from Resources. Serialize sends each non-null public property to an AddProperty overload chosen
 * by the value's runtime type. Each overload skips its unset value and otherwise writes a quoted
 * name, a separator, a quoted value and a comma. AddTrailingCurlyBraket trims trailing ','
 * characters before closing a brace. With forLock set and an item passed, only the item's guid and
 * locked value are written.
 */
using System;
using System.Collections.Generic;
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Diagnostics;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.EnCoding
{
    class SerializeViewItem
    {
        static char mQuotationmark = '"';
        /// <summary>
        /// Holds the text being built; Serialize resets it to empty at the start of each call and
        /// returns it at the end.
        /// </summary>
        private static string mStream;

        internal static string Serialize(object itemData, bool forLock = false)
        {
            mStream = string.Empty;
            AddLeadingCurlyBraket(ref mStream);

            if (itemData != null)
            {
                // A lock request sends only the item's guid and locked value; every other property
                // is left out.
                if (forLock && itemData is item)
                {
                    AddProperty("guid", (itemData as item).guid, ref mStream);
                    AddProperty("locked", (itemData as item).locked.Value, ref mStream);
                }
                else
                {
                    // Properties come in the order reflection returns them, and the value's
                    // runtime type, not the declared type, picks the overload.
                    foreach (PropertyInfo property in itemData.GetType().GetProperties())
                    {
                        var value = property.GetValue(itemData);

                        // Null values are skipped, so a property set to null does not appear in
                        // the output at all.
                        if (property.GetValue(itemData) != null)
                        {
                            if (value.GetType() == typeof(string))
                            {
                                AddProperty(property.Name, value as string, ref mStream);
                            }
                            else if (value.GetType() == typeof(bool))
                            {
                                AddProperty(property.Name, (bool)value, ref mStream);
                            }
                            else if (value.GetType() == typeof(DateTime))
                            {
                                AddProperty(property.Name, (DateTime)value, ref mStream);
                            }
                            else if (value.GetType() == typeof(Guid))
                            {
                                AddProperty(property.Name, (Guid)value, ref mStream);
                            }
                            else if (value.GetType() == typeof(DocumentStatus))
                            {
                                AddProperty(property.Name, (DocumentStatus)value, ref mStream);
                            }
                            else if (value.GetType() == typeof(int))
                            {
                                AddProperty(property.Name, (int)value, ref mStream);
                            }
                            else if (value.GetType() == typeof(long))
                            {
                                AddProperty(property.Name, (long)value, ref mStream);
                            }
                            else if (value is Stream)
                            {
                            }
                            else if (value.GetType() == typeof(List<tagItem>))
                            {
                                // A tag list is written under Resources.Property_Tags rather than
                                // under its property name.
                                AddProperty(Resources.Property_Tags, (List<tagItem>)value, ref mStream);
                            }
                            else
                            {
                                // Any other type is written as its ToString text.
                                AddProperty(property.Name, value, ref mStream);
                            }
                        }
                    }
                }
            }

            AddTrailingCurlyBraket(ref mStream);

            Trace.WriteLine("Serialize Item", mStream);

            return mStream;
        }

        private static void AddProperty(string name, List<tagItem> tags, ref string stream)
        {
            // A null or empty tag list writes nothing, not even the property name.
            if (tags == null || tags.Count == 0)
                return;

            string propertyStream = string.Empty;

            AddField(name, ref propertyStream);

            propertyStream += Resources.Colon;

            propertyStream += Resources.OpeningBracket;

            foreach (var item in tags)
            {
                if (!string.IsNullOrEmpty(item.name))
                {
                    // A comma goes in front of a tag only when propertyStream is already longer
                    // than 10 characters, and the quoted name, separator and opening bracket
                    // written above count toward that length.
                    if (propertyStream.Length > 10)
                    {
                        propertyStream += Resources.Comma;
                    }

                    AddLeadingCurlyBraket(ref propertyStream);
                    // Tags with an empty name are skipped; each written tag is a braced object
                    // holding its name and system.
                    AddProperty(Resources.Property_Name, item.name, ref propertyStream);
                    AddProperty(Resources.Property_System, item.system, ref propertyStream);
                    AddTrailingCurlyBraket(ref propertyStream);
                }
            }

            // The list ends with a closing bracket and a comma, like a scalar property, so the
            // enclosing object's closing brace trims it if the list comes last.
            propertyStream += Resources.ClosingBracket + Resources.Comma;

            stream += propertyStream;
        }

        private static void AddSeperator(ref string stream)
        {
            stream = stream + Resources.Colon;
        }

        private static void AddLeadingCurlyBraket(ref string stream)
        {
            stream = stream + Resources.OpenCurlyBraces;
        }

        private static void AddTrailingCurlyBraket(ref string stream)
        {
            // Trimming first keeps the last property's comma out of the way of the brace; an
            // object with no written properties still gets both braces.
            RemoveTrailingColon(ref stream);
            stream = stream + Resources.ClosingCurlyBraces;
        }

        private static void AddColon(ref string stream)
        {
            stream = stream + Resources.Comma;
        }

        private static void RemoveTrailingColon(ref string stream)
        {
            stream = stream.TrimEnd(',');
        }

        private static void AddField(string name, ref string stream)
        {
            // The text is wrapped in quotes, and a quote or backslash inside a name or value is
            // escaped with a backslash.
            stream = stream + string.Format("{0}{1}{0}", mQuotationmark, name.Replace("\\", "\\\\").Replace("\"", "\\\""));
        }

        /// <summary>
        /// Every scalar overload ends here. Null or empty text writes nothing; otherwise the name
        /// and value are each quoted and escaped by AddField, so numbers and booleans also go out
        /// as quoted strings.
        /// </summary>
        private static void AddProperty(string name, string value, ref string stream)
        {
            if (string.IsNullOrEmpty(value))
                return;

            AddField(name, ref stream);
            AddSeperator(ref stream);
            AddField(value, ref stream);
            AddColon(ref stream);
        }

        private static void AddProperty(string name, DateTime value, ref string stream)
        {
            if (value == DateTime.MinValue)
                return;

            // DateTime.MinValue counts as unset and is skipped; any other date is written in the
            // round-trip "O" format.
            AddProperty(name, value.ToString("O"), ref stream);
        }

        private static void AddProperty(string name, bool value, ref string stream)
        {
            // Booleans have no unset value and are always written, using the resource texts for
            // true and false.
            AddProperty(name, value ? Resources.Bool_JsonTrue : Resources.Bool_JsonFalse, ref stream);
        }

        private static void AddProperty(string name, Guid value, ref string stream)
        {
            if (IsEmptyGuid(value))
                return;

            // Guid.Empty counts as unset; any other GUID is written in the default hyphenated
            // form.
            AddProperty(name, value.ToString(), ref stream);
        }

        private static void AddProperty(string name, object itemValue, ref string stream)
        {
            // This fallback has no unset value of its own, but an empty ToString result is still
            // dropped by the string overload.
            AddProperty(name, itemValue.ToString(), ref stream);
        }

        private static void AddProperty(string name, DocumentStatus itemValue, ref string stream)
        {
            if (itemValue == DocumentStatus.NotSet)
                return;

            // The status is written as its underlying integer, e.g. a member with value 3 goes out
            // as "3"; NotSet is skipped.
            AddProperty(name, ((int)itemValue).ToString(), ref stream);
        }

        private static void AddProperty(string name, int itemValue, ref string stream)
        {
            // int.MinValue marks an unset number and is never written; the long overload below
            // treats long.MinValue the same way.
            if (itemValue == int.MinValue)
                return;

            AddProperty(name, itemValue.ToString(), ref stream);
        }

        private static void AddProperty(string name, long itemValue, ref string stream)
        {
            if (itemValue == long.MinValue)
                return;

            AddProperty(name, itemValue.ToString(), ref stream);
        }

        private static bool IsEmptyGuid(Guid itemValue)
        {
            return itemValue == Guid.Empty;

        }
    }
}

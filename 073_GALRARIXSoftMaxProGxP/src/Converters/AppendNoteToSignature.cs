/*
 * Builds a vertical StackPanel for a multi-binding, reading the values by position as title, note,
 * signer name and encoded signing time. With a non-empty note it stacks a bold title, an indented
 * wrapped note and a signature or not-signed line. Without a note it shows only the signature
 * line, and adds nothing when the signer is the default user name. Stored times are decoded from
 * two string forms before formatting. Converting back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.Converters
{
    #region Converter

    [ValueConversion(typeof(string), typeof(StackPanel))]
    public class AppendNoteToSignature : IMultiValueConverter
    {
        /// <summary>
        /// At least three values must be bound, because index 2 is read on every path. Index 0 is
        /// read only when there is a note, and index 3 only when a signer name is present.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var sp = new StackPanel { Orientation = Orientation.Vertical };

            if (values[1] != null)                                                    // Check if Signature has Notes
            {
                var note = values[1].ToString();

                if (!string.IsNullOrEmpty(note))                                      // If it has notes, append them to the signature
                {
                    var tb = CreateTitleTextBlock(values[0].ToString());
                    sp.Children.Add(tb);

                    tb = CreateNoteTextBlock(note);
                    sp.Children.Add(tb);

                    // With a note, any non-empty signer name gets a signature line, even the
                    // default one. The path without a note hides that default.
                    if (values[2] != null && values[2].ToString() != string.Empty)
                    {
                        tb = CreateSignatureTextBlock(values);
                    }
                    else
                    {
                        tb = CreateDocumentNotSignedTextBlock();
                    }

                    sp.Children.Add(tb);
                }
                else                                                                    // Else return signature as it is if it is not the default.
                {
                    CreateAndAddNonDefaultSignatureTextBlock(values, sp);
                }
            }
            else                                                                        // Else return signature as it is if it is not the default.
            {
                CreateAndAddNonDefaultSignatureTextBlock(values, sp);
            }

            return sp;
        }

        private static TextBlock CreateNoteTextBlock(string note)
        {
            return new TextBlock
            {
                Text = note,
                FontWeight = FontWeights.Normal,
                Margin = new Thickness(25, 0, 0, 0),
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 650
            };
        }

        private static TextBlock CreateTitleTextBlock(string title)
        {
            return new TextBlock
            {
                Text = title,
                FontWeight = FontWeights.Bold
            };
        }

        private void CreateAndAddNonDefaultSignatureTextBlock(object[] values, StackPanel stackPanel)
        {
            if (values[2] != null && values[2].ToString() != string.Empty)
            {
                // When the signer is the default user name, nothing is added and the panel is
                // returned empty.
                if (values[2].ToString() != Properties.Resources.DefaultSignatureUserName)
                {
                    var tb = CreateSignatureTextBlock(values);
                    stackPanel.Children.Add(tb);
                }
            }
            else
            {
                var tb = CreateDocumentNotSignedTextBlock();
                stackPanel.Children.Add(tb);
            }
        }

        private static TextBlock CreateDocumentNotSignedTextBlock()
        {
            return new TextBlock { Text = Properties.Resources.DocumentNotSigned, FontStyle = FontStyles.Italic };
        }

        private TextBlock CreateSignatureTextBlock(object[] values)
        {
            // Fills the StatementSignature resource with the signer name and the decoded time,
            // formatted with GxPDateTimeFormat.
            return new TextBlock { Text = string.Format(Properties.Resources.StatementSignature, values[2], DateFromBinary(values[3].ToString()).ToString(Properties.Resources.GxPDateTimeFormat)), FontStyle = FontStyles.Italic };

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private DateTime DateFromBinary(string binaryDate)
        {
            DateTime dctDateAsMinValue;

            // A shorter string is padded with trailing zeros to 17 digits, which multiplies its
            // number by a power of ten. The result is then taken as ticks after the base DateTime
            // built below, so "1234567890123456" adds 12345678901234560 ticks. Any longer string
            // is read with DateTime.FromBinary, which also restores the DateTimeKind.
            if (binaryDate.Length < 17)                                   //To check if the Date is from Initial Version or from SM7. Length in initial Version is 16 characters while Length in SM7 is 17
            {
                var dateTime = new DateTime(1904, 1, 1);
                do
                {
                    binaryDate += "0";
                } while (binaryDate.Length != 17);

                var ticks = dateTime.Ticks + long.Parse(binaryDate);
                dctDateAsMinValue = new DateTime(ticks);
            }
            else
                dctDateAsMinValue = DateTime.FromBinary(long.Parse(binaryDate));

            return dctDateAsMinValue;
        }
    }
    #endregion
}

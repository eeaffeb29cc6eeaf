/*
 * Converts between integer arrays and the space-separated text of EEPROM commands and replies, and
 * classifies a 256-entry page of pending writes by how many entries hold a value.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Apex.Device
{
    internal class EepromUtils
    {
        public static string GetStringFromArray(int[] arr)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < arr.Length; i++)
            {
                // Each value gets a trailing space, so {1, 2} becomes "1 2 ".
                sb.AppendFormat("{0} ", arr[i]);
            }
            return sb.ToString();
        }

        public static int[] GetArrayFromResponse(string resp, out bool virgin)
        {
            try
            {
                virgin = true;
                var Temp = resp.Split(' ');
                var ToReturn = new int[Temp.Length];
                for (int i = 0; i < Temp.Length; i++)
                {
                    int temp = 0;
                    // A token that fails to parse, such as the empty one after a trailing space,
                    // stays 0 and so clears virgin.
                    if (int.TryParse(Temp[i], out temp))
                    {
                        ToReturn[i] = temp;
                    }
                    if (ToReturn[i] != 0xff)
                    {
                        virgin = false;
                    }
                }
                return ToReturn;
            }
            catch (Exception e)
            {
                // Any failure, including a null reply, surfaces as InvalidOperationException with
                // the original message appended.
                throw new System.InvalidOperationException(string.Format("{0} {1}", Nordanix.ResourceReader.Resources.Text.GetText("ErrorParsingInstrumentData"), e.Message));
            }
        }

        public static PageContent GetPageContent(List<EepromToWriteClass> values, int pageStart)
        {
            int sum = 0;
            for (int i = 0; i < 0x100; i++)
            {
                // -1 marks an entry with nothing to write; values needs at least pageStart + 256
                // entries.
                if (values[pageStart + i].Value != -1)
                {
                    sum++;
                }
            }
            if (sum == 0x100)
            {
                return PageContent.Complete;
            }
            if (sum == 0)
            {
                return PageContent.Empty;
            }
            return PageContent.Incomplete;
        }
    }
}

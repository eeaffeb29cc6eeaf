/*
 * String helpers for measurement commands: they recognise commands and info replies by prefix,
 * append the INFO suffix once, and turn an encoded info reply into readable lines.
 */
using System;
using System.Text;

namespace Apex.Remoting  
{
	public class InstrumentDiagnostic
	{
		public static bool IsMeasurementCommand (string text)
		{
			return text.StartsWith("MEAS ");
		}

		public static string ActivateDiagnostic(string measurementCommand)
		{
			// Idempotent: a command already ending in " INFO" is returned unchanged.
			if (measurementCommand.EndsWith(" INFO"))
				return measurementCommand;
			else
				return measurementCommand + " INFO";
		}

		public static bool IsMeasurementInfo (string text)
		{
			return text.StartsWith("+ JOGP");
		}

		/// <summary>
		/// Shifts every character down by one code unit, e.g. "Ifmmp" becomes "Hello", then splits
		/// on CR and re-joins the parts with Environment.NewLine after each line, including the
		/// last.
		/// </summary>
		public static string ParseMeasurementInfo (string methodInfo)
		{
			char[] buffChar = new char[methodInfo.Length];

			for (int i=0 ; i<methodInfo.Length ; i++)
				buffChar[i] = (char)(methodInfo[i] - 1);

			string tempString = new string (buffChar);
			string[] lines = tempString.Split('\r');

			StringBuilder sb = new StringBuilder(methodInfo.Length);
			foreach (string s in lines)
				sb.AppendLine(s);

			return sb.ToString();
		}
	}
}

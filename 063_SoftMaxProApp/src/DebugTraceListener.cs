/*
 * TraceData turns each trace record into one line of text and hands it to WriteLine: a LogEntry is
 * formatted with the configured Formatter, and any other data uses its own ToString. Write and
 * WriteLine have empty bodies, so no text is written anywhere.
 */
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace SoftMaxProApp
{
	[ConfigurationElementType(typeof(CustomTraceListenerData))]
	public class DebugTraceListener : CustomTraceListener
	{
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType,
		                               int id, object data)
		{

			LogEntry entry = data as LogEntry;
			// A LogEntry without a Formatter also falls through to ToString.
			if(entry != null && Formatter != null)
			{
	            WriteLine(Formatter.Format(entry));
			}
	        else
	        {
	            WriteLine(data.ToString());
	        }
		}

	    public override void Write(string message)
	    {
	    }

	    public override void WriteLine(string message)
	    {
	    }
	}
}

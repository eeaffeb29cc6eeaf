/*
 * Turns a count of seconds into hh:mm:ss, prefixed with the day count and the Days resource text
 * once it reaches a full day.
 */
namespace Nordanix.Utilities
{
	public class TimeFormatter
	{
		string dayname = Nordanix.Controls.Properties.Resources.Days;
		
		public TimeFormatter()
		{
		}

		public string GetKineticTimeFromSeconds(int secondTicks)
		{
			int seconds = secondTicks;
			// Each CheckMultiples call strips whole units by repeated subtraction, largest first.
			// For example, 90061 gives 1 day and 01:01:01, while 3661 gives 01:01:01.
			int days = this.CheckMultiples(60 * 60 * 24, ref seconds); 
			int hours = this.CheckMultiples(60 * 60, ref seconds); 
			int minutes = this.CheckMultiples(60, ref seconds); 

			if (days > 0)
			{
				return string.Format("{3} {4}, {0}:{1}:{2}",
									 hours.ToString("d02"), 
									 minutes.ToString("d02"), 
									 seconds.ToString("d02"), 
									 days, 
									 dayname);
			}
			return string.Format("{0}:{1}:{2}",
								 hours.ToString("d02"), 
								 minutes.ToString("d02"), 
								 seconds.ToString("d02") );

		}

		private int CheckMultiples(int ticks, ref int seconds)
		{
			int returnValue = 0;
			while (seconds >= ticks)
			{
				seconds -= ticks;
				returnValue++;
			}
			return returnValue;
		}

	}
}

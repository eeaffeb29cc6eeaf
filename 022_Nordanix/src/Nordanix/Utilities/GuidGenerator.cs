using System;
using System.DirectoryServices;
using System.Diagnostics;

namespace Nordanix.Utilities
{
	/// <summary>
	/// Summary description for GuidGenerator.
	/// </summary>
	public class GuidGenerator
	{
		public Guid NewGUIDFromSystem()
		{
			return Guid.NewGuid();
		}

		/// <summary>
		/// Built from the letter sums of three fixed names and the current date and time, so two
		/// calls within the same millisecond return equal values.
		/// </summary>
		public Guid NewGUIDFromDate()
		{
			// just show some of the constructors of the Guid structure
			return new Guid(ConvertName("Nordanix"), (short)ConvertName("Welredor"), (short)ConvertName("Northvale"), 					                     
				           (byte)DateTime.Now.Year, (byte)DateTime.Now.Month, (byte)DateTime.Now.Day, 
						   (byte)DateTime.Now.Hour, (byte)DateTime.Now.Minute, (byte)DateTime.Now.Second,
					       (byte)DateTime.Now.Millisecond, (byte)DateTime.Now.Second);
		}

		/// <summary>
		/// Sums the character codes, so names that are anagrams of each other give the same number.
		/// </summary>
		private int ConvertName(string name)
		{
			int num=0;
			for(int i=0;i<name.Length;i++)
			{
				num += (int)name[i];
			}

			return num; 
		}

		public Guid NewGUIDRandom()
		{
			// A new Random on each call, seeded from a system Guid so calls made close together
			// do not share a seed.
			Random myRand = new Random(Guid.NewGuid().GetHashCode());

			
			// Next excludes its upper bound, so no field ever reaches its maximum value.
			return new Guid(myRand.Next(0,Int32.MaxValue), (short)myRand.Next(0,Int16.MaxValue), (short)myRand.Next(0,Int16.MaxValue), 
								(byte)myRand.Next(0,byte.MaxValue), (byte)myRand.Next(0,byte.MaxValue), (byte)myRand.Next(0,byte.MaxValue),  
									(byte)myRand.Next(0,byte.MaxValue), (byte)myRand.Next(0,byte.MaxValue), (byte)myRand.Next(0,byte.MaxValue),
										(byte)myRand.Next(0,byte.MaxValue), (byte)myRand.Next(0,byte.MaxValue));
		}
		

		public Guid GUIDFromDirectory(string directory)
		{
			try
			{
				DirectoryEntry mydirectory = new DirectoryEntry (directory);
				return mydirectory.Guid;
			}
			catch(Exception ex)
			{
				Trace.WriteLine("GUIDGenerator: " + ex.Message);
			}
			
			// Returns the all-zero Guid when the directory entry cannot be read; the error is only
			// traced.
			return new Guid();
		}

		public Guid GUIDConFromString(string strGuid)
		{
			return new Guid(strGuid);
		}
	}
}

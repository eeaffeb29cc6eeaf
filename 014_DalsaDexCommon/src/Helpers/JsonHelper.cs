#region Using

using System;
using System.IO;
using Newtonsoft.Json;

#endregion

namespace DalsaDex.Common.Helpers
{
	// Helper class to deserialize JSON; to convert into an object; and serialize it, to convert an object into JSON
	// contains only the most used, not all Settings
	public static class JsonHelper
	{
		/// <summary>
		/// A missing file throws ArgumentException before any parsing.
		/// </summary>
		public static T LoadObjectFromFile<T>(string filePathName, JsonSerializerSettings jsonSettings)
		{
			if (!File.Exists(filePathName))
			{
				throw new ArgumentException($"Couldn't find '{filePathName}' ");
			}

			return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePathName), jsonSettings);
		}

		/// <summary>
		/// The target file must already exist and is overwritten completely.
		/// </summary>
		public static void WriteObjectToFile<T>(string filePathName, JsonSerializerSettings jsonSettings, T writeObject)
		{
			if (!File.Exists(filePathName))
			{
				throw new ArgumentException($"Couldn't find '{filePathName}' ");
			}

			var jsonObject = JsonConvert.SerializeObject(writeObject, jsonSettings);
			File.WriteAllText(filePathName, jsonObject);
		}
    }
}

using System.IO;
using System.Runtime.Remoting;
using Nordanix.ResourceReader;

namespace Apex.Remoting
{
	public class FWUpdatePackage
	{
		private FWTypes updateType;

		private Stream stream;

		public FWTypes UpdateType => updateType;

		public Stream UpdateStream => stream;

		public FWUpdatePackage(FWTypes fwType, MemoryStream file, byte[] hash, int fileSize)
		{
			updateType = fwType;
			stream = GetStreamFromPackage(file, hash, fileSize);
		}

		/// <summary>
		/// Decompresses fileSize bytes, checks them against the given hash and returns the stream
		/// rewound to the start. Reads repeat until fileSize bytes are filled or the stream ends.
		/// </summary>
		private MemoryStream GetStreamFromPackage(MemoryStream file, byte[] hash, int fileSize)
		{
			byte[] array = new byte[fileSize];
			System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(file, System.IO.Compression.CompressionMode.Decompress);
			int total = 0;
			while (total < fileSize)
			{
				int read = gZipStream.Read(array, total, fileSize - total);
				if (read == 0)
				{
					break;
				}
				total += read;
			}
			gZipStream.Close();
			MemoryStream memoryStream = new MemoryStream(array);
			byte[] hash2 = ServerConfig.CalculateCertificate(memoryStream);
			if (!ServerConfig.AreCertificatesSame(hash2, hash))
			{
				throw new RemotingException(Nordanix.ResourceReader.Resources.Text.GetText("Dialog_TransferedfileHaswrongcontrol"));
			}
			// Rewound because computing the hash read the stream.
			memoryStream.Position = 0L;
			return memoryStream;
		}
	}
}

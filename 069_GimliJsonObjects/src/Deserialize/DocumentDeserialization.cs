using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;

namespace Gimli.JsonObjects.Deserialize
{
    /// <summary>
    /// Reads the JSON that a document stores in the DB. Type names written with the JSON pick the
    /// concrete class, so abstract types such as GimliParameter can be read.
    /// </summary>
    public static class DocumentDeserialization
    {
        private static readonly JsonSerializerSettings mSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public static T DeserializeObject<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data, mSettings);
        }

        /// <summary>
        /// Unzips GZip data of <paramref name="size"/> bytes of UTF-8 JSON and reads it as T.
        /// </summary>
        public static T UnzipAndDeserialize<T>(byte[] data, int size)
        {
            var buffer = new byte[size];
            using (var zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                int read = 0;
                while (read < size)
                {
                    int n = zip.Read(buffer, read, size - read);
                    if (n == 0) break;
                    read += n;
                }
            }
            return DeserializeObject<T>(Encoding.UTF8.GetString(buffer));
        }
    }
}

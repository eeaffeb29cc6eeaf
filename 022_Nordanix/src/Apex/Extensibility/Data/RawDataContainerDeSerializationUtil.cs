using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using Apex.Extensibility.Data;


namespace Apex.Extensibility.Data
{
    /// <summary>
    /// Handles the DeSerialization and Serialization 
    /// </summary>
    public static class RawDataContainerDeSerializationUtil
    {
        #region DeSerialization

        /// <summary>
        /// Deserializes a Container from a file.
        /// </summary>
        /// <param name="fileName">the file name where the Container resides</param>
        /// <returns>Returns a deserialized RawDataContainer or null when deserialization fails.</returns>
        public static RawDataContainer LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (var inputFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return LoadDataFromStream(inputFileStream);
            }
        }

        /// <summary>
        /// Deserializes a Container from a byte array.
        /// </summary>
        /// <param name="inPutData">The input byre array</param>
        /// <returns>Returns a deserialized RawDataContainer or null when deserialization failes.</returns>
        public static RawDataContainer LoadDataFromStream(byte[] inPutData)
        {
            using (var ms = new MemoryStream(inPutData))
            {
                RawDataContainer container = LoadDataFromStream(ms);
                ms.Close();
                return container;
            }
        }

        /// <summary>
        /// Deserializes a Container from a stream.
        /// Checks if the Container resides in an old asseambly, if so the new assembly is set
        /// </summary>
        /// <param name="stream">The used stream</param>
        /// <returns>Returns a deserialized RawDataContainer or null when deserialization failes.</returns>
        public static RawDataContainer LoadDataFromStream(Stream stream)
        {
            var bin = new BinaryFormatter
                          {
                              AssemblyFormat = FormatterAssemblyStyle.Simple,
                              Binder = new RawDataContainerDeserializationBinder()
                          };

            try
            {
                RawDataContainer deserializedRawDataContainer = (RawDataContainer)bin.Deserialize(stream);
                return deserializedRawDataContainer;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to deserialize. Reason: " + ex.Message);
                return null;
            }
        }

        #endregion

        #region Serialization


        /// <summary>
        /// Serializes a RawDataContainer
        /// </summary>
        /// <param name="data">the RawDataContainer to be serialized</param>
        /// <returns>Returns the serialized Memory Stream. Can be 0 in case of an error</returns>
        private static MemoryStream SerializeContainer(RawDataContainer data)
        {
            var stream = new MemoryStream();
            var bFormatter = new BinaryFormatter();
            try
            {
                bFormatter.Serialize(stream, data);
                return stream;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to serialize. Reason: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Serializes a RawDataContainer to the Memory stream 
        /// </summary>
        /// <param name="data">the RawDataContainer to be serialized</param>
        /// <returns>The serialized RawDataContainer or null in case of an error.</returns>
        public static byte[] SerializeRawDataContainer(RawDataContainer data)
        {
            MemoryStream stream = SerializeContainer(data);
            if (stream != null)
            {
                stream.Close();
                return stream.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Serializes a RawDataContainer to the File named as inputted (FileStream).
        /// </summary>
        /// <param name="data">the RawDataContainer to be serialized</param>
        /// <param name="fileName">the name of the file the raw data will be stored in</param>
        /// <returns>Returns True if successful. False otherwise</returns>
        public static bool SerializeAndSaveRawDataContainer(RawDataContainer data, string fileName)
        {
            MemoryStream str = SerializeContainer(data);
            if (str == null)
            {
                return false;
            }
            FileStream outFileStream = null;
            try
            {
                // To write to a File
                outFileStream = new FileStream(fileName, FileMode.Create);
                outFileStream.Write(str.GetBuffer(), 0, (int)str.Length);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to serialize. Reason: " + ex.Message, true);
            }
            finally
            {
                str.Close();
                if (outFileStream != null)
                {
                    outFileStream.Close();
                }
            }
            return false;
        }


        #endregion
    }

    /// <summary>
    /// Class is used to deSerializes the RawDataContainer.
    /// It sets the code base to the used assembly, as in previous 
    /// Apex Versions the Container resided in the Layouts Assembly
    /// </summary>
    internal sealed class RawDataContainerDeserializationBinder : SerializationBinder
    {
        /// <summary>
        /// Overrides the TypeBinding Method an sets the
        /// codeBase to the used assembly if needed.
        /// </summary>
        /// <param name="assemblyName">type assembly name</param>
        /// <param name="typeName">type name</param>
        /// <returns>the type that fits to the passed strings</returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Correct assembly to new one
            assemblyName = Assembly.Load("Nordanix").FullName;

            Type type =
                Type.GetType(String.Format("{0}, {1}", typeName,
                                           assemblyName), true);
            return type;
        }
    }
}

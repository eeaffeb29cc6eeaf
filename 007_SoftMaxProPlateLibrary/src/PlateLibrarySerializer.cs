using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.CommonComponents.ErrorHandling;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using SoftMaxPro.Logger;
using SoftMaxPro.Constants;

namespace SoftMaxPro.PlateLibrary
{
    /// <summary> Loads and saves plate libraries. </summary>
    public class PlateLibrarySerializer
    {
        /// <summary>Gets or sets the name of the custom file.</summary>
        /// <value>The name of the custom file.</value>
        public static string CustomFileName { get; set; }

        /// <summary>Loads the plate library from resources.</summary>
        /// <returns>Microplate Library.</returns>
        public MicroplateLibrary LoadPlateLibraryFromResources()
        {
            lock (mLocker)
            {
                // User cannot select the standard plates as they are maintained in this file in resources.
                var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SoftMaxPro.PlateLibrary.Resources.MaxlineMicroplateLibrary.xml");
                return  LoadXmlPlateLibrary(resourceStream);
            }
        }

        public MicroplateLibrary LoadXmlPlateLibrary(Stream stream)
        {
            lock(mLocker)
            {
                if (stream == null)
                {
                    return null;
                }
                TextReader reader = new StreamReader(stream);
                var serializer = new XmlSerializer(typeof(MicroplateLibrary));
                // DTD processing is prohibited and no resolver is set, so the XML cannot pull in
                // external entities.
                var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });

                var plateLibrary = (MicroplateLibrary)serializer.Deserialize(xmlReader);
                xmlReader.Close();
                reader.Close();
                return plateLibrary;
            }
        }

        public MicroplateLibrary LoadXmlPlateLibrary(string fileName)
        {
            lock (mLocker)
            {
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    return null;
                }
                StreamReader reader = new StreamReader(fileName);
                // The reader is not closed here; the inner load closes it through its StreamReader
                // wrapper.
                return LoadXmlPlateLibrary(reader.BaseStream);
            }
        }

        public bool SaveXmlPlateLibrary(string fileName, MicroplateLibrary library)
        {
            lock (mLocker)
            {
                // Saving only overwrites an existing file; a missing file makes this return false
                // without creating it.
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    return false;
                }
                Stream stream = new FileStream(fileName, FileMode.Create);
                return SaveXmlPlateLibrary(stream, library);
            }
        }

        /// <summary>Saves the microplate library.</summary>
        /// <param name="stream">The stream.</param>
        /// <param name="library">The library.</param>
        /// <returns>Saved or not.</returns>
        private bool SaveXmlPlateLibrary(Stream stream, MicroplateLibrary library)
        {
            lock (mLocker)
            {
                if (stream == null)
                {
                    return false;
                }
                var writer = new XmlTextWriter(stream, Encoding.Unicode) {Formatting = Formatting.Indented};
                var serializer = new XmlSerializer(typeof(MicroplateLibrary));
                serializer.Serialize(writer, library);
                writer.Close();
                return true;
            }
        }

        /// <summary>Loads the plate library.</summary>
        /// <returns>Microplate Library.</returns>
        public MicroplateLibrary LoadPlateLibrary()
        {
            lock (mLocker)
            {
                var fileName = GetLibraryFileName();

            // With no user library file, a fresh library holding only the built-in plates is
            // returned.
            if (File.Exists(fileName))
            {
                MicroplateLibrary plateLibrary = LoadPlateLibrary(fileName);
                return plateLibrary;
            }

                return new MicroplateLibrary(true);
            }
        }

        /// <summary>Saves the plate library.</summary>
        /// <param name="library">The library.</param>
        /// <returns>Saved or not</returns>
        public bool SavePlateLibrary(MicroplateLibrary library)
        {
            lock (mLocker)
            {
                string fileName = GetLibraryFileName();

            return SavePlateLibrary(library, fileName);
        }
        }

        /// <summary>Loads the plate library.</summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>Microplate Library.</returns>
        public MicroplateLibrary LoadPlateLibrary(string fileName)
        {
            lock (mLocker)
            {
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    return null;
                }

                FileStream file;
                //This error is being faced whenever the plate document is resaved using "Save As".
                //This error is being faced during DrawerPositions, Settings and Plate Library
                //This is completely out of control of SMP hence we will catch the error and return no library.
                try
                {
                    // Open failures return null so the caller sees no library instead of an
                    // exception.
                    file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                }
                catch (AccessViolationException)
                {
                    return null;
                }
                catch (UnauthorizedAccessException)
                {
                    return null;
                }
                catch (IOException)
                {
                    return null;
                }
                MicroplateLibrary library = null;
                try
                {
                    IComponentError error;
                    IObjectReader objectReader = BinaryDataReader.CreateBinaryReader(file, out error, true);
                    if (objectReader != null)
                    {
                        ISectionReader sectionReader = objectReader.GetSectionReader("PlateLibrary");
                        library = new MicroplateLibrary();
                        library.Deserialize(sectionReader);
                    }
                }
                catch (InvalidCastException)
                {
                    library = null;
                }
                catch (IOException)
                {
                    library = null;
                }
                finally
                {
                    file.Close();
                }

                if (library == null)
                {
                    return null;
                }

                // The built-in set is attached after reading so lookups fall back to it; it is not
                // part of the saved file.
                var pl = LoadPlateLibraryFromResources();
                if (pl != null)
                    library.SetInternalPlateLibrary(pl);

                foreach (var microplate in library.Plates)
                {
                    // Stored names are migrated on load, so renamed plates match new names and are
                    // saved with them next time.
                    microplate.MicroplateName = MicroplateLibrary.MapToNewMicroplateName(microplate.MicroplateName);
                }
                return library;
            }
        }

        /// <summary>Saves the plate library.</summary>
        /// <param name="plateLibrary">The plate library.</param>
        /// <param name="fileName">The file name.</param>
        /// <returns>Plate Library Saved or not</returns>
        public static bool SavePlateLibrary(MicroplateLibrary plateLibrary, string fileName)
        {
            FileStream file = null;
            try
            {
                SmpLogger.Trace(TraceEventId.FileSaved, "[PlateLibrarySerializer.SavePlateLibrary] Save library", fileName);
                file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                // Truncation and rewind make sure no bytes from an older, longer file remain.
                file.SetLength(0);
                file.Position = 0;
                var dataWriter = new BinaryDataWriter();
                // A nonzero result means the writer could not be created; the file is then left
                // empty and false is returned.
                if (dataWriter.CreateWriter(file) == 0)
                {
                    SectionObject section = new SectionObject("PlateLibrary") {Version = plateLibrary.Version};
                    ISectionWriter sectionWriter = dataWriter.GetSectionWriter(section);
                    plateLibrary.Serialize(sectionWriter);
                    sectionWriter.Done();
                    dataWriter.Done();
                }
                else
                {
                    file.Close();
                    return false;
                }
                file.Close();
            }
            catch (IOException)
            {
                if (file != null)
                {
                    file.Close();
                }
                return false;
            }
            return true;
        }

        /// <summary>Gets the name of the library file.</summary>
        /// <returns>File Name.</returns>
        private static string GetLibraryFileName()
        {
            // A set CustomFileName overrides the default path, for both loading and saving.
            if (!string.IsNullOrEmpty(CustomFileName))
            {
                return CustomFileName;
            }
            string fileName = SMPConstants.GetSmpApplicationDataFolder() + "\\PlateLibrary";
            // The folder is created before the file path is used, so the first save does not fail
            // for a missing directory.
            DirectoryUtility.CreateAndShareFolder(fileName);
            return fileName + "\\CustomPlates.plt";
        }

        private object mLocker = new object();
    }
}

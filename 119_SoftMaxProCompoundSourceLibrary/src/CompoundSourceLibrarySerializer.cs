using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.Logger;

namespace SoftMaxPro.CompoundSourceLibrary
{
	public class CompoundSourceLibrarySerializer
	{
		public CompoundSourceLibrary LoadCompoundSourceLibraryFromResources()
		{
			// All public methods share one lock.
			lock ( mLocker )
			{
				//Get the resource file stream
				var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream( "SoftMaxPro.CompoundSourceLibrary.Resources.MaxlineCompoundPlateLibrary.xml" );

				return LoadXmlCompoundSourceLibrary( stream );
			}
		}

		public CompoundSourceLibrary LoadXmlCompoundSourceLibrary( Stream stream )
		{
			lock ( mLocker )
			{
				if ( stream == null )
				{
					return null;
				}

				//Create a xml reader
				TextReader textReader = new StreamReader( stream );
				var xmlSerializer = new XmlSerializer( typeof (CompoundSourceLibrary) );
				// DTDs are ignored and no resolver is set, so the XML cannot pull in external
				// resources.
				var xmlReader = XmlReader.Create( textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null } );
				var ret = (CompoundSourceLibrary) xmlSerializer.Deserialize( xmlReader );
				// Closing the reader also closes the given stream.
				textReader.Close();
				return ret;
			}
		}


		/// <summary>
		///  Load certain platelibrary from a binary file.
		/// </summary>
		/// <param name="fileName">Source file name</param>
		public CompoundSourceLibrary LoadCompoundSourceLibrary( string fileName )
		{
			lock ( mLocker )
			{
				if ( string.IsNullOrEmpty( fileName ) || !File.Exists( fileName ) )
				{
					return null;
				}

				//Create a binary reader

				FileStream inputStreamReader;
				try
				{
					inputStreamReader = new FileStream( fileName, FileMode.Open, FileAccess.Read );
				}
				catch ( AccessViolationException ) // Trap access errors
				{
					return null;
				}
				catch ( UnauthorizedAccessException ) // User does not have access to this file
				{
					return null;
				}
				catch ( IOException ) // Some other IO problem
				{
					return null;
				}

				CompoundSourceLibrary sourceLibrary = null;

				//Read the serialized data
				try
				{
					IComponentError componentError;
					IObjectReader reader = BinaryDataReader.CreateBinaryReader( inputStreamReader, out componentError, true );
					if ( reader != null )
					{
						var sectionReader = reader.GetSectionReader( "CompoundSourceLibrary" );

						sourceLibrary = new CompoundSourceLibrary();
						sourceLibrary.Deserialize( sectionReader );
					}
				}
				catch ( InvalidCastException ) // Something wrong with the library format, bad stream 
				{
					sourceLibrary = null;
				}
				catch ( IOException ) // Some other IO problem
				{
					sourceLibrary = null;
				}
				finally
				{
					inputStreamReader.Close();
				}

				// Load internal compound library to provide fallback
				var internalCompoundSourceLibrary = LoadCompoundSourceLibraryFromResources();

				if ( sourceLibrary != null && internalCompoundSourceLibrary != null )
				{
					sourceLibrary.SetInternalCompoundSourceLibrary( internalCompoundSourceLibrary );
				}

				return sourceLibrary;
			}
		}


		public bool SaveCompoundSourceLibrary( CompoundSourceLibrary sourceLibrary, string fileName )
		{
			lock ( mLocker )
			{
				FileStream filestream = null;
				try
				{
					SmpLogger.Trace( TraceEventId.CompoundSourceLibrarySerializerPartialLibrary, "[CompoundSourceLibrarySerializer.SaveCompoundSourceLibrary] Save library", fileName );

					//Open operation will create the file if it does not exist
					filestream = new FileStream( fileName, FileMode.Create, FileAccess.ReadWrite );
					filestream.SetLength( 0 );
					filestream.Position = 0;

					//Create a binary writer
					var binaryWriter = new BinaryDataWriter();
					var decimalErr = binaryWriter.CreateWriter( filestream );
					// Only a result of 0 writes the section; on other results the file is left
					// empty and false is returned.
					if ( decimalErr == 0 )
					{
						//Create a new section object and add it to writer
						var section = new SectionObject( "CompoundSourceLibrary" );
						section.Version = sourceLibrary.Version;
						var sectionWriter = binaryWriter.GetSectionWriter( section );
						sourceLibrary.Serialize( sectionWriter );
						sectionWriter.Done();

						binaryWriter.Done();
					}

					filestream.Close();
					if ( decimalErr != 0 )
					{
						return false;
					}
				}
				catch ( IOException )
				{
					if ( filestream != null )
					{
						filestream.Close();
					}

					return false;
				}

				return true;
			}
		}

		private object mLocker = new object();
	}
}

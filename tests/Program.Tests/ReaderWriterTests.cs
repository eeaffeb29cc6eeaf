/*
 * Round-trip tests of the section-based binary format and of the text writer. Writing follows a
 * fixed order: CreateWriter or CreateMemoryWriter, GetSectionWriter, the typed writes, then Done
 * on each section and, last, on the writer. For in-memory output the bytes are taken from
 * GetWriter().GetStream() after Flush. Reading opens a file or a byte stream with
 * BinaryDataReader.CreateBinaryReader, which reports failure as a null reader plus an
 * IComponentError. Sections are then found by name or walked with GetFirstSectionReader and
 * GetNextSectionReader. SerializableObjectUtilities is checked with ISerializableObject types,
 * plain classes, lists, a boxed short and null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using Xunit;

namespace Program.Tests
{
    public class ReaderWriterTests
    {
        /// <summary>
        /// An item with its own serialization. Version is 2, and Deserialize reports success only
        /// when the section it reads carries version 2.
        /// </summary>
        public class Well : ISerializableObject
        {
            public int Row;
            public string Label;

            public int Version { get { return 2; } }

            public void Serialize(ISectionWriter sectionWriter)
            {
                sectionWriter.WriteInt("Row", Row);
                sectionWriter.WriteString("Label", Label);
            }

            public bool Deserialize(ISectionReader sectionReader)
            {
                long end;
                // Elements are fetched by name from position 0, so the order of these two reads
                // does not depend on the order the elements were written in.
                Row = sectionReader.GetElement("Row", 0, out end).ReadInt();
                Label = sectionReader.GetElement("Label", 0, out end).ReadString();
                return sectionReader.GetSectionObject().Version == 2;
            }
        }

        /// <summary>
        /// Has no serialization code of its own and mixes auto-properties with a public field; the
        /// round trip expects all four members back, so the helpers handle both properties and
        /// fields.
        /// </summary>
        public class Plate
        {
            public string Name { get; set; }
            public double Volume { get; set; }
            public bool Shaken { get; set; }
            public int Columns;
        }

        /// <summary>
        /// A GUID name per call keeps parallel runs apart; the failure test also uses a fresh name
        /// as a path that certainly does not exist.
        /// </summary>
        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "rw_" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Wraps bytes produced by a memory writer so they can be opened the same way a file is.
        /// </summary>
        private static IObjectReader OpenStream(byte[] bytes, out IComponentError error)
        {
            return BinaryDataReader.CreateBinaryReader(new MemoryStream(bytes), out error, true);
        }

        [Fact]
        public void SectionsWithTypedValuesNestedSectionsAndStreamsReadBackFromAFile()
        {
            string path = TempFile(".bin");
            var writer = new BinaryDataWriter();
            // A return of 0 means the file was created.
            Assert.Equal(0, writer.CreateWriter(path));
            ISectionWriter settings = writer.GetSectionWriter(new SectionObject("Settings") { Version = 3 });
            settings.WriteByte("byte", 200);
            settings.WriteString("string", "hello");
            settings.WriteShort("short", -5);
            // 60000 lies above the short range (32767) and 4000000000 above the int range, so the
            // unsigned writes are checked with values their signed forms cannot hold.
            settings.WriteUShort("ushort", 60000);
            settings.WriteUInt("uint", 4000000000);
            settings.WriteInt("int", -42);
            settings.WriteInt64("long", 1L << 40);
            settings.WriteDouble("double", 1.25);
            settings.WriteSingle("single", 2.5f);
            // The nested section is finished with Done before anything else is written into the
            // outer section.
            ISectionWriter nested = settings.GetSectionWriter(new SectionObject("Nested"));
            nested.WriteInt("inner", 7);
            nested.Done();
            settings.WriteStream("doubles", new[] { 1.5, 2.5, 3.5 });
            settings.Done();
            ISectionWriter data = writer.GetSectionWriter(new SectionObject("Data"));
            data.WriteString("name", "plate 1");
            data.Done();
            // Done on the writer comes before the file is opened for reading.
            writer.Done();

            IComponentError error;
            IObjectReader reader = BinaryDataReader.CreateBinaryReader(path, out error);
            Assert.Null(error);
            // A lookup by name does not move the sequential walk: GetFirstSectionReader below
            // still returns Settings, and GetNextSectionReader then returns Data.
            Assert.Equal("plate 1", reader.GetSectionReader("Data").GetFirst().ReadString());

            ISectionReader section = reader.GetFirstSectionReader();
            Assert.Equal("Settings", section.GetSectionObject().SectionName);
            Assert.Equal(3, section.GetSectionObject().Version);
            long end;
            Assert.Equal(200, section.GetElement("byte", 0, out end).ReadByte());
            Assert.Equal("hello", section.GetElement("string", 0, out end).ReadString());
            Assert.Equal(-5, section.GetElement("short", 0, out end).ReadShort());
            Assert.Equal(60000, section.GetElement("ushort", 0, out end).ReadUShort());
            Assert.Equal(4000000000u, section.GetElement("uint", 0, out end).ReadUInt());
            Assert.Equal(-42, section.GetElement("int", 0, out end).ReadInt());
            Assert.Equal(1L << 40, section.GetElement("long", 0, out end).ReadInt64());
            Assert.Equal(1.25, section.GetElement("double", 0, out end).ReadDouble());
            IElement single = section.GetElement("single", 0, out end);
            // The stored element type is checked as well as the value, so a float written with
            // WriteSingle stays a single and is not widened.
            Assert.Equal(DataTypes.TypeSingle, single.Type);
            Assert.Equal(2.5f, single.ReadSingle());
            Assert.Equal(8, end);

            IElement inner = section.GetElement("Nested", 0, out end);
            Assert.Equal(DataTypes.TypeSection, inner.Type);
            // A nested section comes back as an element of section type whose ReadSection gives a
            // reader over its own elements.
            Assert.Equal(7, inner.ReadSection().GetFirst().ReadInt());
            IElement stream = section.GetElement("doubles", 0, out end);
            Assert.Equal(DataTypes.TypeStream, stream.Type);
            Assert.Equal(new[] { 1.5, 2.5, 3.5 }, stream.ReadStream().GetStreamValues<double>());
            // An unknown element name gives null rather than an error.
            Assert.Null(section.GetElement("absent", 0, out end));

            Assert.Equal("Data", reader.GetNextSectionReader().GetSectionObject().SectionName);
            // Past the last section the walk returns null.
            Assert.Null(reader.GetNextSectionReader());
            reader.Done();
            File.Delete(path);
        }

        [Fact]
        public void AMemoryWriterGivesBytesThatTheStreamReaderOpens()
        {
            var writer = new BinaryDataWriter();
            Assert.Equal(0, writer.CreateMemoryWriter());
            ISectionWriter section = writer.GetSectionWriter(new SectionObject("Memory"));
            section.WriteInt("wells", 96);
            section.Done();
            // Flush comes before the bytes are copied, so every section written is already in the
            // MemoryStream.
            writer.Flush();
            byte[] bytes = ((MemoryStream)writer.GetWriter().GetStream()).ToArray();
            writer.Done();

            IComponentError error;
            IObjectReader reader = OpenStream(bytes, out error);
            Assert.Null(error);
            IElement element = reader.GetSectionReader("Memory").GetFirst();
            Assert.Equal("wells", element.Name);
            Assert.Equal(96, element.ReadInt());
        }

        [Fact]
        public void RepeatedLookupsByNameReturnEachSectionOfThatNameInTurn()
        {
            var writer = new BinaryDataWriter();
            writer.CreateMemoryWriter();
            // Two sections named Plate sit on either side of Notes. Each lookup by name resumes
            // after the last match: it gives index 0, then index 2, and a third lookup gives null.
            string[] names = { "Plate", "Notes", "Plate" };
            for (int i = 0; i < names.Length; i++)
            {
                ISectionWriter section = writer.GetSectionWriter(new SectionObject(names[i]));
                section.WriteInt("index", i);
                section.Done();
            }
            writer.Flush();
            byte[] bytes = ((MemoryStream)writer.GetWriter().GetStream()).ToArray();
            writer.Done();

            IComponentError error;
            IObjectReader reader = OpenStream(bytes, out error);
            Assert.Equal(0, reader.GetSectionReader("Plate").GetFirst().ReadInt());
            Assert.Equal(2, reader.GetSectionReader("Plate").GetFirst().ReadInt());
            Assert.Null(reader.GetSectionReader("Plate"));
        }

        [Fact]
        public void MissingEmptyForeignOldOrTruncatedInputIsRefusedWithItsError()
        {
            IComponentError error;
            // The reader fails on a path that was never created and returns PathDoesntExists
            // rather than throwing.
            Assert.Null(BinaryDataReader.CreateBinaryReader(TempFile(".bin"), out error));
            Assert.Equal((int)ErrorCommon.PathDoesntExists, error.ErrorID);

            // An empty stream gives UnexpectedError, unlike the damaged inputs below, which give
            // InvalidFileData.
            Assert.Null(OpenStream(new byte[0], out error));
            Assert.Equal((int)ErrorCommon.UnexpectedError, error.ErrorID);

            // This begins with the text writer's header string rather than the binary header, so
            // it is refused as data in another format.
            var foreign = new MemoryStream();
            var foreignWriter = new BinaryWriter(foreign);
            foreignWriter.Write("Text File");
            foreignWriter.Write(1);
            Assert.Null(OpenStream(foreign.ToArray(), out error));
            Assert.Equal((int)ErrorCommon.InvalidFileData, error.ErrorID);

            var future = new MemoryStream();
            var futureWriter = new BinaryWriter(future);
            // The real binary header followed by version 2 is also refused.
            futureWriter.Write(BinaryDataWriter.c_header);
            futureWriter.Write(2);
            Assert.Null(OpenStream(future.ToArray(), out error));
            Assert.Equal((int)ErrorCommon.InvalidFileData, error.ErrorID);

            var writer = new BinaryDataWriter();
            writer.CreateMemoryWriter();
            ISectionWriter section = writer.GetSectionWriter(new SectionObject("Cut"));
            section.WriteString("text", "0123456789");
            section.Done();
            writer.Flush();
            byte[] whole = ((MemoryStream)writer.GetWriter().GetStream()).ToArray();
            writer.Done();
            // Dropping the last 4 bytes is detected when the stream is opened, not later when the
            // element is read.
            Assert.Null(OpenStream(whole.Take(whole.Length - 4).ToArray(), out error));
            Assert.Equal((int)ErrorCommon.InvalidFileData, error.ErrorID);
        }

        [Fact]
        public void StreamReadsStopAtTheStreamEnd()
        {
            var writer = new BinaryDataWriter();
            writer.CreateMemoryWriter();
            ISectionWriter section = writer.GetSectionWriter(new SectionObject("Stream"));
            // Two ints written through a stream writer make an 8-byte stream, which matches the
            // Length checked below.
            IStreamWriter streamWriter = section.GetStreamWriter("ints");
            streamWriter.Write(11);
            streamWriter.Write(22);
            streamWriter.Done();
            section.Done();
            writer.Flush();
            byte[] bytes = ((MemoryStream)writer.GetWriter().GetStream()).ToArray();
            writer.Done();

            IComponentError error;
            IStreamReader stream = OpenStream(bytes, out error).GetFirstSectionReader().GetFirst().ReadStream();
            Assert.Equal("ints", stream.GetName());
            Assert.Equal(8, stream.Length);
            int readError;
            Assert.Equal(11, stream.ReadNextInt(out readError));
            // An 8-byte read past the 4 bytes left is refused and the position stays.
            stream.ReadNextInt64(out readError);
            Assert.Equal((int)ErrorCommon.InvalidFileData, readError);
            // Because the failed 8-byte read left the position where it was, the next int read
            // still gives 22.
            Assert.Equal(22, stream.ReadNextInt(out readError));
            Assert.Equal(0, readError);
            stream.ReadNextInt(out readError);
            // Once the stream is used up, a further read reports EmtpyStream.
            Assert.Equal((int)ErrorCommon.EmtpyStream, readError);
        }

        [Fact]
        public void ObjectsAndListsRoundTripThroughTheSerializationHelpers()
        {
            var writer = new BinaryDataWriter();
            var stream = new MemoryStream();
            // The writer writes into this caller-owned MemoryStream, which is read back with
            // ToArray after Flush and without calling Done on the writer.
            writer.CreateWriter((Stream)stream);
            ISectionWriter root = writer.GetSectionWriter(new SectionObject("Root"));
            SerializableObjectUtilities.WriteItem(root, new Well { Row = 3, Label = "C1" }, "Well");
            SerializableObjectUtilities.WriteItem(root, new Plate { Name = "P", Volume = 0.5, Shaken = true, Columns = 12 }, "Plate");
            SerializableObjectUtilities.WriteList(root, new List<int> { 1, 2, 3 }, "Numbers");
            SerializableObjectUtilities.WriteList(root, new List<Well> { new Well { Row = 1, Label = "A" }, new Well { Row = 2, Label = "B" } }, "WellList");
            // A null item is written under this name; its marker is later found under
            // SerializableObjectUtilities.s_ValueNull, not under "Nothing".
            SerializableObjectUtilities.WriteItem(root, null, "Nothing");
            root.Done();
            writer.Flush();

            IComponentError error;
            IObjectReader reader = OpenStream(stream.ToArray(), out error);
            ISectionReader section = reader.GetSectionReader("Root");
            long end;
            Well well = SerializableObjectUtilities.ReadItem<Well>(section.GetElement("Well", 0, out end));
            Assert.Equal(3, well.Row);
            Assert.Equal("C1", well.Label);

            Plate plate = SerializableObjectUtilities.ReadItem<Plate>(section.GetElement("Plate", 0, out end));
            Assert.Equal("P", plate.Name);
            Assert.Equal(0.5, plate.Volume);
            Assert.True(plate.Shaken);
            Assert.Equal(12, plate.Columns);

            Assert.Equal(new[] { 1, 2, 3 }, SerializableObjectUtilities.ReadList<int>(section.GetElement("Numbers", 0, out end)));
            List<Well> wells = SerializableObjectUtilities.ReadList<Well>(section.GetElement("WellList", 0, out end)).ToList();
            Assert.Equal(new[] { "A", "B" }, wells.Select(w => w.Label));
            // The first item of the list is stored under the element name Well0 inside the list's
            // section.
            Assert.Equal("Well0", section.GetElement("WellList", 0, out end).ReadSection().GetFirst().Name);

            // A null item is stored as a marker byte that reads back as the default.
            IElement marker = section.GetElement(SerializableObjectUtilities.s_ValueNull, 0, out end);
            Assert.Null(SerializableObjectUtilities.ReadItem<Well>(marker));
        }

        /// <summary>
        /// A class with only a short field, for checking that the helpers keep a short's type on
        /// the way back.
        /// </summary>
        public class Tray
        {
            public short Slots;
        }

        [Fact]
        public void AShortFieldOrABoxedShortReadsBackItsValue()
        {
            var writer = new BinaryDataWriter();
            var stream = new MemoryStream();
            writer.CreateWriter((Stream)stream);
            ISectionWriter root = writer.GetSectionWriter(new SectionObject("Root"));
            SerializableObjectUtilities.WriteItem(root, new Tray { Slots = 24 }, "Tray");
            // A boxed short written directly, as opposed to one held in a field.
            SerializableObjectUtilities.WriteItem(root, (short)-7, "Offset");
            root.Done();
            writer.Flush();

            IComponentError error;
            ISectionReader section = OpenStream(stream.ToArray(), out error).GetSectionReader("Root");
            long end;
            Assert.Equal(24, SerializableObjectUtilities.ReadItem<Tray>(section.GetElement("Tray", 0, out end)).Slots);
            Assert.Equal(-7, SerializableObjectUtilities.ReadItem<short>(section.GetElement("Offset", 0, out end)));
        }

        [Fact]
        public void TheTextWriterDumpsTaggedSectionsOrBareValues()
        {
            string tagged = TempFile(".txt");
            // In this configuration the expected text is a "Text File" header line, a version
            // line, then one tag per element carrying its type, name and value, with the section
            // closed by a tag of its type.
            var writer = new TextDataWriter(";", true, false, false, "");
            Assert.Equal(0, writer.CreateWriter(tagged));
            ISectionWriter section = writer.GetSectionWriter(new SectionObject("Plate") { Version = 2 });
            section.WriteInt("Count", 96);
            section.WriteString("Name", "A");
            section.Done();
            writer.Done();
            Assert.Equal("Text File\r\n<Version=1>\r\n<type=5120;name=Plate;version=2>" +
                         "<type=3072;name=Count;value=96><type=1024;name=Name;value=A><\\type=5120>",
                         File.ReadAllText(tagged));

            string bare = TempFile(".txt");
            // In this configuration no header or tags are written: only the values, each preceded
            // by the "," passed last, so the section gives ",96,A".
            writer = new TextDataWriter(";", false, true, false, ",");
            writer.CreateWriter(bare);
            section = writer.GetSectionWriter(new SectionObject("Plate"));
            section.WriteInt("Count", 96);
            section.WriteString("Name", "A");
            section.Done();
            writer.Done();
            Assert.Equal(",96,A", File.ReadAllText(bare));
            File.Delete(tagged);
            File.Delete(bare);
        }
    }
}

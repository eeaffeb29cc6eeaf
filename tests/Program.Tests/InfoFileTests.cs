/*
 * Tests InfoFileIO, which writes and reads an XML dataset description holding a creation time,
 * channels, planes and an optional measurements database name. Reading fills caller-supplied
 * collections passed by ref. The tests cover a write-then-read round trip, hand-written XML for
 * several planes stored in one file, and malformed content. Format errors throw
 * FileFormatException, while a root that is not a dataset throws FileLoadException. Every test
 * works under its own new temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelleRo.InfoFile;
using Xunit;

namespace Program.Tests
{
    public class InfoFileTests
    {
        private static string _NewPath()
        {
            // The folder in the path is new and not yet created; tests that write XML themselves
            // create it first.
            return Path.Combine(Path.GetTempPath(), "infofile_" + Guid.NewGuid().ToString("N"), "dataset.info");
        }

        /// <summary>
        /// Wraps the ref-based reader in out parameters, seeding empty lists, a minimum time and a
        /// null database name.
        /// </summary>
        private static void _Read(string path, out ICollection<ChannelInfo> channels, out ICollection<PlaneInfo> planes, out string database)
        {
            DateTime created = DateTime.MinValue;
            channels = new List<ChannelInfo>();
            planes = new List<PlaneInfo>();
            database = null;
            InfoFileIO.ReadInfoFile(path, ref created, ref channels, ref planes, ref database);
        }

        [Fact]
        public void WriteThenRead_GivesBackChannelsPlanesAndTheMeasurementsDatabase()
        {
            // No folder is created here, so the round trip relies on WriteInfoFile creating it.
            var path = _NewPath();
            var created = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local);
            // The assertions below read the third to sixth arguments back as wavelength, pixel
            // width, pixel height and bit depth.
            var channels = new List<ChannelInfo> { new ChannelInfo(0, "DAPI", 461.5, 640, 480, 12), new ChannelInfo(1, "FITC", 520, 640, 480, 16) };
            var planes = new List<PlaneInfo>
            {
                new PlaneInfo { zStepInDataset = 2, channelStepInDataset = 1, timeStepInDataset = 3, stageStepInDataset = 4, fileName = "a.tif" },
                new PlaneInfo { zStepInDataset = 0, channelStepInDataset = 0, timeStepInDataset = 0, stageStepInDataset = 0, fileName = @"/data/b.tif", isLinkedFile = true, setNumber = 7 },
            };

            InfoFileIO.WriteInfoFile(path, created, channels, planes, "measurements.db");

            DateTime readCreated = DateTime.MinValue;
            // Seeded with an old channel; only the written channels are expected back, so reading
            // replaces what the collection held.
            ICollection<ChannelInfo> readChannels = new List<ChannelInfo> { new ChannelInfo(9, "old", 0, 0, 0, 0) };
            ICollection<PlaneInfo> readPlanes = new List<PlaneInfo>();
            string database = null;
            InfoFileIO.ReadInfoFile(path, ref readCreated, ref readChannels, ref readPlanes, ref database);

            // DateTime equality compares ticks only, so this checks the written instant, not its
            // Kind.
            Assert.Equal(created, readCreated);
            Assert.Equal("measurements.db", database);
            Assert.Equal(new[] { "DAPI", "FITC" }, readChannels.Select(c => c.name));
            var dapi = readChannels.First();
            Assert.Equal(461.5, dapi.wavelength);
            Assert.Equal(new[] { 640, 480, 12 }, new[] { dapi.pixelWidth, dapi.pixelHeight, dapi.bitDepth });
            var first = readPlanes.First();
            Assert.Equal(new[] { 2, 1, 3, 4 }, new[] { first.zStepInDataset, first.channelStepInDataset, first.timeStepInDataset, first.stageStepInDataset });
            Assert.Equal("a.tif", first.fileName);
            // A plane written with its own file and no in-file positions reads back as one plane
            // per file.
            Assert.True(first.isOnePlanePerFile);
            Assert.False(first.isLinkedFile);
            var linked = readPlanes.Last();
            Assert.True(linked.isLinkedFile);
            Assert.Equal(7, linked.setNumber);
            Assert.Equal(@"/data/b.tif", linked.fileName);
        }

        [Fact]
        public void Read_TakesInFilePositionsAndSharedFilesAsManyPlanesPerFile()
        {
            var path = _NewPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Both planes name stack.tif, and only the second gives positions inside the file.
            File.WriteAllText(path,
                "<Dataset version=\"1.9.0\"><channels><channel step=\"0\" value=\"DAPI\"/></channels>" +
                "<planes filename=\"stack.tif\"><plane zStep=\"0\" timeStep=\"0\" channelStep=\"0\" stageStep=\"0\"/></planes>" +
                "<planes filename=\"stack.tif\"><plane zStep=\"1\" timeStep=\"0\" channelStep=\"0\" stageStep=\"0\" zStepInFile=\"5\" timeStepInFile=\"0\" channelStepInFile=\"1\" stageStepInFile=\"0\"/></planes></Dataset>");

            ICollection<ChannelInfo> channels;
            ICollection<PlaneInfo> planes;
            string database;
            _Read(path, out channels, out planes, out database);

            // Without a measurements element the database name stays null.
            Assert.Null(database);
            // A channel with no wavelength attribute reads as 0.
            Assert.Equal(0.0, channels.Single().wavelength);
            // Planes that share a file name are never one plane per file.
            Assert.All(planes, p => Assert.False(p.isOnePlanePerFile));
            Assert.False(planes.First().usingFilePosition);
            var inFile = planes.Last();
            // File positions are used only by the plane that states the in-file attributes.
            Assert.True(inFile.usingFilePosition);
            Assert.Equal(5, inFile.zStepInFile);
            Assert.Equal(1, inFile.channelStepInFile);
        }

        [Fact]
        public void Read_RejectsNewerVersionsBadPlanesAndAbsoluteEmbeddedFiles()
        {
            // In order: a newer version, a channel without a step, a negative z step, a missing z
            // step, an absolute path for an embedded file, a file name together with a link, and
            // an empty measurements element.
            var cases = new[]
            {
                "<dataset version=\"2.0\"><channels/></dataset>",
                "<dataset><channels><channel value=\"DAPI\"/></channels></dataset>",
                "<dataset><planes filename=\"a.tif\"><plane zStep=\"-1\" timeStep=\"0\" channelStep=\"0\" stageStep=\"0\"/></planes></dataset>",
                "<dataset><planes filename=\"a.tif\"><plane timeStep=\"0\" channelStep=\"0\" stageStep=\"0\"/></planes></dataset>",
                "<dataset><planes filename=\"/abs/a.tif\"/></dataset>",
                "<dataset><planes filename=\"a.tif\" link=\"b.tif\"/></dataset>",
                "<dataset><measurements/></dataset>",
            };
            foreach (var xml in cases)
            {
                // Each case gets its own folder and file, so one case can't affect the next.
                var path = _NewPath();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, xml);
                ICollection<ChannelInfo> channels;
                ICollection<PlaneInfo> planes;
                string database;
                Assert.Throws<FileFormatException>(() => _Read(path, out channels, out planes, out database));
            }

            var notInfo = _NewPath();
            Directory.CreateDirectory(Path.GetDirectoryName(notInfo));
            File.WriteAllText(notInfo, "<experiment/>");
            ICollection<ChannelInfo> c;
            ICollection<PlaneInfo> p;
            string d;
            // A readable XML file whose root is not a dataset fails with a load error rather than
            // a format error.
            Assert.Throws<FileLoadException>(() => _Read(notInfo, out c, out p, out d));
        }
    }
}

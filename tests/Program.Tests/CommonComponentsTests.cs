/*
 * Tests the shared helpers: enum display strings and mapping conversion, EventMap waits and abort
 * handling, application name and folders, loading assemblies by file pattern, unique file names,
 * byte-array conversions and the Array2D pair table. Tests that touch disk use GUID-named temp
 * folders and delete them in finally blocks, and the Documents test removes only a company folder
 * it created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.AssemblyHelper;
using GALRARIX.CommonComponents.Converters;
using GALRARIX.CommonComponents.DataElements;
using Xunit;

namespace Program.Tests
{
    public class CommonComponentsTests
    {
        /// <summary>
        /// Red has a DisplayString and Blue has none, so Blue falls back to its name.
        /// </summary>
        private enum Colour
        {
            [DisplayString("Deep red")] Red,
            Blue
        }

        [Fact]
        public void EnumDisplayStringComesFromTheAttributeOrTheName()
        {
            Assert.Equal("Deep red", EnumTools.GetDisplayString(Colour.Red));
            Assert.Equal("Blue", EnumTools.GetDisplayString(Colour.Blue));
        }

        /// <summary>
        /// Each Mapping pairs a definition with a description; ConvertTo finds the target member
        /// with the same description under the given definition.
        /// </summary>
        private enum ReadMode
        {
            [Mapping("Reader", "ABS")] Absorbance,
            [Mapping("File", "FL")] Fluorescence
        }

        private enum ReaderCode
        {
            [Mapping("reader", "abs")] Abs,
            [Mapping("Reader", "FL")] Fl
        }

        [Fact]
        public void ConvertToMapsThroughTheSharedDescriptionForTheDefinition()
        {
            // Definition and description match ignoring case: "READER" finds Absorbance's
            // ("Reader", "ABS"), and ReaderCode.Abs has ("reader", "abs").
            Assert.Equal(ReaderCode.Abs, ReadMode.Absorbance.ConvertTo(typeof(ReaderCode), "READER"));
        }

        [Fact]
        public void ConvertToRefusesANonEnumTargetAndAValueWithoutMappingForTheDefinition()
        {
            // A target type that is not an enum is rejected.
            Assert.Throws<ArgumentException>(() => ReadMode.Absorbance.ConvertTo(typeof(string), "Reader"));
            // Fluorescence is mapped for "File" only, and ReaderCode knows "FL" only for "Reader".
            Assert.Throws<ArgumentException>(() => ReadMode.Fluorescence.ConvertTo(typeof(ReaderCode), "Reader"));
        }

        [Fact]
        public void EventMapWaitAnyGivesTheCallersIndexAndWaitAllNeedsEveryEvent()
        {
            var first = new object();
            var second = new object();
            // The constructor takes the abort object; the maps here never set it.
            using (var map = new EventMap(new object()))
            {
                map.RegisterObjectEvent(first);
                map.RegisterObjectEvent(second);
                map.SetObjectEvent(second);

                // The unregistered object in front is skipped but still counts for the index.
                Assert.Equal(2, map.WaitAny(new List<object> { new object(), first, second }, 1000));
                // first is still unset, so WaitAll runs out its 50 ms.
                Assert.False(map.WaitAll(new List<object> { first, second }, 50));

                map.SetObjectEvent(first);
                // Without a list, WaitAll covers every registered object.
                Assert.True(map.WaitAll(1000));

                // Registering again re-arms the existing event.
                map.RegisterObjectEvent(first);
                Assert.False(map.WaitOne(first, 50));
            }
        }

        [Fact]
        public void EventMapReportsTimeoutsAndAbortAsFailedWaits()
        {
            var command = new object();
            var abort = new object();
            // The abort object is registered like the others but is left out of
            // GetRegisteredObjects.
            using (var map = new EventMap(abort))
            {
                map.RegisterObjectEvent(command);
                map.RegisterObjectEvent(abort);

                // A timeout gives -1 from WaitAny and false from WaitOne.
                Assert.Equal(-1, map.WaitAny(new List<object> { command }, 50));
                Assert.False(map.WaitOne(command, 50, true));

                map.SetObjectEvent(abort);
                // Once abort is set, the wait on the unset command returns false even with 1000 ms
                // allowed.
                Assert.False(map.WaitOne(command, 1000, true));
                Assert.Equal(new[] { command }, map.GetRegisteredObjects());

                map.ResetAll();
                // After ResetAll, setting IsAborted makes WaitOne without the abort flag return
                // true for an unset command.
                map.IsAborted = true;
                Assert.True(map.WaitOne(command, 0));
            }
        }

        [Fact]
        public void ApplicationNameVersionAndCompanyComeFromTheProgramAssembly()
        {
            // Under the test host there is no entry assembly, so the helper's own assembly stands in.
            var program = Assembly.GetEntryAssembly() ?? typeof(ApplicationHelper).Assembly;
            var product = program.GetCustomAttribute<AssemblyProductAttribute>().Product;
            var company = program.GetCustomAttribute<AssemblyCompanyAttribute>().Company;
            var version = program.GetName().Version;

            // The full name is the product plus major.minor; passing false leaves out the version.
            Assert.Equal(product + " " + version.Major + "." + version.Minor, ApplicationHelper.GetApplicationName());
            Assert.Equal(product, ApplicationHelper.GetApplicationName(false));
            Assert.Equal(company, ApplicationHelper.GetCompanyName());
        }

        [Fact]
        public void MyDocumentsApplicationFolderIsCreatedUnderCompanyAndProduct()
        {
            // The company folder's prior existence is recorded, so cleanup deletes only what this
            // test created.
            var companyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ApplicationHelper.GetCompanyName());
            var expected = Path.Combine(companyFolder, ApplicationHelper.GetApplicationName(false));
            var existed = Directory.Exists(companyFolder);
            try
            {
                // With false the expected folder is Documents\company\product, and it must exist
                // afterwards.
                Assert.Equal(expected, ApplicationHelper.GetMyDocumentsApplicationFolder(false));
                Assert.True(Directory.Exists(expected));
            }
            finally
            {
                if (!existed && Directory.Exists(companyFolder))
                    Directory.Delete(companyFolder, true);
            }
        }

        [Fact]
        public void GetAssemblyListByPatternLoadsMatchingAssembliesAndSkipsOtherFiles()
        {
            var root = Path.Combine(Path.GetTempPath(), "cc-asm-" + Guid.NewGuid().ToString("N"));
            var sub = Directory.CreateDirectory(Path.Combine(root, "sub")).FullName;
            try
            {
                // The real CommonComponents assembly is copied to the root and to sub. A text file
                // that matches the pattern checks that it is skipped, and Other.dll does not match
                // at all.
                var source = typeof(EnumTools).Assembly.Location;
                File.Copy(source, Path.Combine(root, "GALRARIX.CommonComponents.dll"));
                File.Copy(source, Path.Combine(sub, "GALRARIX.CommonComponents.dll"));
                File.WriteAllText(Path.Combine(root, "GALRARIX.NotAnAssembly.dll"), "text");
                File.WriteAllText(Path.Combine(root, "Other.dll"), "text");

                // false limits the search to the root; the default also searches sub, giving two
                // assemblies.
                var topOnly = AssemblyTools.GetAssemblyListByPattern(root, "GALRARIX.*.dll", false);
                var all = AssemblyTools.GetAssemblyListByPattern(root, "GALRARIX.*.dll");

                Assert.Equal(new[] { "GALRARIX.CommonComponents" }, topOnly.Select(a => a.GetName().Name));
                Assert.Equal(2, all.Count);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void GenerateFileNameKeepsAFreeNameAndNumbersPastTheHighestCopy()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cc-fn-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var file = Path.Combine(dir, "report.txt");
                // A free name comes back unchanged.
                Assert.Equal(file, FileUtility.GenerateFileName(file));

                File.WriteAllText(file, "");
                Assert.Equal(Path.Combine(dir, "report_1.txt"), FileUtility.GenerateFileName(file));

                File.WriteAllText(Path.Combine(dir, "report_3.txt"), "");
                File.WriteAllText(Path.Combine(dir, "report_old.txt"), "");
                // report_3 is the highest numbered copy, so the next is report_4; report_old has
                // no number and is ignored.
                Assert.Equal(Path.Combine(dir, "report_4.txt"), FileUtility.GenerateFileName(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ByteArrayConverterReadsWholeValuesOnly()
        {
            // 9 bytes hold two whole Int32 values; the trailing byte is dropped.
            var bytes = BitConverter.GetBytes(7).Concat(BitConverter.GetBytes(-2)).Concat(new byte[] { 9 }).ToArray();
            Assert.Equal(new List<int> { 7, -2 }, bytes.ConvertToInt32List());
            // 3 bytes cannot hold one float, so null is returned.
            Assert.Null(new byte[3].ConvertToSingletList());

            var floats = new float[2];
            // 5 bytes fit the 8 bytes of float[2]; into float[1], 4 bytes, the same 5 bytes throw.
            BitConverter.GetBytes(1.5f).Concat(new byte[] { 1 }).ToArray().CopyToUnsafe(floats);
            Assert.Equal(1.5f, floats[0]);
            Assert.Throws<ArgumentException>(() => new byte[5].CopyToUnsafe(new float[1]));
        }

        [Fact]
        public void ConvertToStringListReturnsTheBytesOfAnIncompleteString()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // BinaryWriter prefixes each string with its length, so "A1" is written as 2, 'A',
            // '1'.
            writer.Write("A1");
            writer.Write("plate");
            writer.Flush();
            var complete = stream.ToArray();
            // The extra 5 announces a 5-byte string but only 'a' follows, so both bytes come back
            // in rest.
            var bytes = complete.Concat(new byte[] { 5, (byte)'a' }).ToArray();

            byte[] rest;
            Assert.Equal(new List<string> { "A1", "plate" }, bytes.ConvertToStringList(out rest));
            Assert.Equal(new byte[] { 5, (byte)'a' }, rest);

            complete.ConvertToStringList(out rest);
            // When every string is complete, rest is null.
            Assert.Null(rest);
        }

        [Fact]
        public void Array2DKeepsPairsAlignedAfterRemoval()
        {
            var table = new Array2D();
            table.Add("A", 1);
            table.Add("B", 2);
            table.Add("C", 3);
            // Removing index 1 drops the pair ("B", 2); lookups in both directions stay aligned,
            // and missing keys give null or -1.
            table.RemoveIndex(1);

            Assert.Equal(3, table.FindByFirst("C"));
            Assert.Equal("A", table.FindBySecond(1));
            Assert.Null(table.FindByFirst("B"));
            Assert.Equal(-1, table.FindIndexBySecond(2));
        }
    }
}

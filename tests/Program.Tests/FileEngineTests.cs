using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using BelleRo.FileEngine;
using Xunit;

namespace Program.Tests
{
    public class FileEngineTests : IDisposable
    {
        private readonly string mFormatDir = Path.Combine(Path.GetTempPath(), "FileEngineTests-" + Guid.NewGuid());

        public FileEngineTests()
        {
            Directory.CreateDirectory(mFormatDir);
        }

        public void Dispose()
        {
            Directory.Delete(mFormatDir, true);
        }

        [Fact]
        public void PixelBufferPadsRowsToFourBytesAndFreesOnDispose()
        {
            var buffer = new PixelBuffer(5, 2, 24, IntPtr.Zero);
            Assert.Equal(16, buffer.Stride);
            Assert.NotEqual(IntPtr.Zero, buffer.PixelData);
            buffer.Dispose();
            Assert.Equal(IntPtr.Zero, buffer.PixelData);

            var detached = new PixelBuffer(3, 1, 8, IntPtr.Zero);
            IntPtr pointer = detached.DetachPixelData();
            Assert.NotEqual(IntPtr.Zero, pointer);
            Assert.Equal(0, detached.Width);
            Assert.Equal(4, detached.Stride);
            Marshal.FreeHGlobal(pointer);
        }

        [Fact]
        public void PixelBufferRejectsBadSizesAndDepths()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(0, 1, 8, IntPtr.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(1, 0, 8, IntPtr.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(1, 1, 1, IntPtr.Zero));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PixelBuffer(1, 1, 12, IntPtr.Zero));
        }

        [Fact]
        public void NoDisposeBufferLeavesTheCallersMemory()
        {
            IntPtr memory = Marshal.AllocHGlobal(4);
            Marshal.WriteByte(memory, 42);
            var buffer = new PixelBufferNoDispose(4, 1, 8, memory);
            Assert.Equal(memory, buffer.PixelData);
            buffer.Dispose();
            Assert.Equal(42, Marshal.ReadByte(memory));
            Marshal.FreeHGlobal(memory);
        }

        [Fact]
        public void PlaneTupleCloneEqualsAndIndicesDecide()
        {
            var tuple = new PlaneTuple { ZIndex = 1, ChannelIndex = 2, TimeIndex = 3, StageIndex = 4 };
            var clone = tuple.Clone();
            Assert.Equal(tuple, clone);
            Assert.Equal(tuple.GetHashCode(), clone.GetHashCode());
            clone.StageIndex = 5;
            Assert.NotEqual(tuple, clone);
        }

        [Fact]
        public void InitializeAndShutdownAreReferenceCounted()
        {
            ImageIO.Initialize(mFormatDir);
            ImageIO.Initialize(mFormatDir);
            // No part exports a format wrapper, so every required format is reported missing.
            Assert.Equal("Stack file Format, Meta TIFF File Format, Tiff File Format, ND File Format", ImageIO.LastError);
            ImageIO.Shutdown();
            ImageIO.Shutdown();
            Assert.Throws<FileEngineException>(() => ImageIO.Shutdown());
        }

        [Fact]
        public void InitializeFindsTheFormatFolderWhereverTheProgramLaysTheEngineOut()
        {
            var files = Directory.GetFiles(PluginManagerTests.ProgramFolder, "BelleRo.FileEngine.dll", SearchOption.AllDirectories);
            Assert.NotEmpty(files);
            foreach (var file in files)
            {
                // Each laid-out copy, loaded by its path, looks for its formats beside itself; a
                // started engine lists them in the file dialog filter.
                var imageIO = Assembly.LoadFile(file).GetType("BelleRo.FileEngine.ImageIO");
                Assert.Equal(file, imageIO.Assembly.Location);
                imageIO.GetMethod("Initialize", Type.EmptyTypes).Invoke(null, null);
                try
                {
                    Assert.EndsWith("|All Files|*.*", (string)imageIO.GetMethod("GetFileDialogFilterString").Invoke(null, null));
                }
                finally
                {
                    imageIO.GetMethod("Shutdown").Invoke(null, null);
                }
            }
        }

        [Fact]
        public void FailedInitializeLeavesTheEngineStopped()
        {
            Assert.Throws<FileEngineException>(() => ImageIO.Initialize(Path.Combine(mFormatDir, "missing")));
            Assert.Throws<FileEngineException>(() => ImageIO.Shutdown());
            Assert.Throws<FileEngineException>(() => ImageIO.ReadPlanePixels("a.tif", 0, null, 0, 0));
        }

        [Fact]
        public void WithNoWrappersNoFormatIsFoundOrRead()
        {
            string file = Path.Combine(mFormatDir, "plane.tif");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            ImageIO.Initialize(mFormatDir);
            try
            {
                Assert.Null(ImageIO.GetFormatFromFileSpec(file, true));
                Assert.Null(ImageIO.GetFormatFromFileSpec(file, false));
                Assert.Equal("All BelleRo|*.tif;*.nd;*.stk;*.scan;*.seq;*.inf|All Images|*|All Files|*.*", ImageIO.GetFileDialogFilterString());
                Assert.Equal(0, ImageIO.GetFormatPreference(FormatId.Tiff, ImageFormatPreference.PrefRgbImageLoadMode));

                var unknown = Assert.Throws<FileEngineException>(() => ImageIO.ReadPlanePixels(file, 0, null, 0, 0));
                Assert.IsType<FileEngineException>(unknown.InnerException);
                var missing = Assert.Throws<FileEngineException>(() => ImageIO.ReadPlanePixels(file + ".gone", 0, null, 0, 0));
                Assert.Contains("does not exist", missing.Message);
                using (var pixels = new PixelBuffer(1, 1, 8, IntPtr.Zero))
                {
                    Assert.Throws<FileEngineException>(() => ImageIO.WritePlanePixels(file, pixels, new Dictionary<string, object>()));
                }
            }
            finally
            {
                ImageIO.Shutdown();
            }
        }
    }
}

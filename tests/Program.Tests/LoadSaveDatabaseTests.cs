/*
 * Exercises SerializeViewItem.Serialize, which turns a document record (item) into the JSON text
 * sent to the database service. It also covers how a record is judged to be a protocol and how
 * DocumentTypes parses dialog filter strings. The serializer writes every value as a quoted string
 * and the tags as an array, and it leaves out unset fields and the data stream. When its second
 * argument is true, it writes only the guid and the lock state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using GALRARIX.LoadSaveDatabaseControl.EnCoding;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using SoftMaxPro;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The database store's document records as they are sent to the service, and the file-type
    /// filters of the dialogs. (The view models hold WPF types and do not load under Mono.)
    /// </summary>
    public class LoadSaveDatabaseTests
    {
        /// <summary>
        /// A fixed guid lets the tests build the expected JSON by concatenating it into the text.
        /// </summary>
        private static readonly Guid DocGuid = new Guid("11111111-2222-3333-4444-555555555555");

        [Fact]
        public void Serialize_WritesSetFieldsQuotedAndTagsAsArray()
        {
            var document = new item
            {
                guid = DocGuid,
                name = "Assay",
                locked = true,
                status = DocumentStatus.Open,
                sizeData = 42
            };

            var json = SerializeViewItem.Serialize(document);

            Assert.StartsWith("{", json);
            Assert.EndsWith("}", json);
            Assert.Contains("\"guid\":\"" + DocGuid + "\"", json);
            Assert.Contains("\"name\":\"Assay\"", json);
            Assert.Contains("\"locked\":\"true\"", json);
            Assert.Contains("\"status\":\"" + (int)DocumentStatus.Open + "\"", json);
            Assert.Contains("\"sizeData\":\"42\"", json);
            // The record was built without setting tags, yet a Software system tag is written, so
            // a record created this way already carries that tag; an empty list set by hand is
            // left out, as the next test shows.
            Assert.Contains("\"tags\":[{\"name\":\"Software\",\"system\":\"true\"}]", json);
        }

        [Fact]
        public void Serialize_LeavesOutUnsetValues()
        {
            var json = SerializeViewItem.Serialize(new item { name = "Assay", tags = new List<tagItem>() });

            Assert.DoesNotContain("guid", json);
            Assert.DoesNotContain("status", json);
            Assert.DoesNotContain("tags", json);
            Assert.DoesNotContain("lastChangeData", json);
            // No comma comes before the closing brace, so separators go only between fields that
            // are written.
            Assert.DoesNotContain(",}", json);
        }

        [Fact]
        public void Serialize_LeavesOutTheDocumentStream()
        {
            var json = SerializeViewItem.Serialize(new item { guid = DocGuid, name = "Assay", data = new MemoryStream(new byte[] { 1, 2 }) });

            Assert.Contains("\"name\":\"Assay\"", json);
            Assert.DoesNotContain("\"data\"", json);
        }

        [Fact]
        public void Serialize_ForLockWritesOnlyGuidAndLock()
        {
            var json = SerializeViewItem.Serialize(new item { guid = DocGuid, name = "Assay", locked = false }, true);

            // The exact text fixes the order, guid first and then locked, and shows that name is
            // dropped even though it is set.
            Assert.Equal("{\"guid\":\"" + DocGuid + "\",\"locked\":\"false\"}", json);
        }

        [Fact]
        public void IsProtocol_FollowsProtocolTagOrArchivedState()
        {
            Assert.False(new item().IsProtocol());
            Assert.True(new item { tags = new List<tagItem> { tagItem.Tag_Protocol } }.IsProtocol());
            // Either condition alone is enough: a Protocol tag, or the Archived status with no tag
            // at all.
            Assert.True(new item { status = DocumentStatus.Archived }.IsProtocol());
        }

        [Fact]
        public void DocumentTypes_ParseFilterAndDropGxPMarker()
        {
            // Each filter has the form "Name (*.ext)|*.ext"; the name is the text before the
            // parenthesis, and the extension is stored without its dot.
            var types = new DocumentTypes().AddType(new[] { "Data (*.sdax)|*.sdax", "Protocol (*.spr)|*.spr" });

            Assert.Equal(2, types.Count);
            Assert.Equal("Data", types[0].DocumentTypeName);
            Assert.Equal("sdax", types[0].TypeExtension);
            Assert.True(types[0].IsGxPExtension);
            // GetNonGxPExtension maps the GxP sdax to sda and returns the non-GxP spr unchanged.
            Assert.Equal("sda", types[0].GetNonGxPExtension());
            Assert.False(types[1].IsGxPExtension);
            Assert.Equal("spr", types[1].GetNonGxPExtension());
        }
    }
}

/*
 * Tests the shared helpers: JSON file round trips, reflection-based model comparison, the CSV
 * parser in its column and plate layouts, settings read from config files with defaults, response
 * and request messages, and the logging wrapper over NLog. NewModel gives equal instances unless
 * the name or the list values differ. Each test instance owns one temporary path that Dispose
 * deletes, and the logging test replaces the global NLog configuration and clears it again at its
 * end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.IO;
using System.Text;
using DalsaDex.Common.Helpers;
using DalsaDex.Common.Logger;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Common.Messages.Errors;
using Newtonsoft.Json;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Program.Tests
{
    public class DalsaDexCommonTests : IDisposable
    {
        public class Part
        {
            public string Name { get; set; }
            public List<int> Values { get; set; }
        }

        public class Model
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public Part Child { get; set; }
        }

        /// <summary>
        /// Minimal execution context; only Language varies, and leaving it null makes GetCulture
        /// return null.
        /// </summary>
        private class Context : IExecutionContext
        {
            public string UserName => "user";
            public string UserId => "1";
            public Guid SessionId => Guid.Empty;
            public string Language { get; set; }
        }

        private readonly string mFile = Path.Combine(Path.GetTempPath(), "DalsaDexCommonTests-" + Guid.NewGuid());

        public void Dispose()
        {
            // File.Delete does nothing for a missing file, so this also works for tests that never
            // create it.
            File.Delete(mFile);
        }

        private static Model NewModel(string name = "a", params int[] values)
        {
            // Without values the child list is {1, 2}; any values passed replace it.
            return new Model { Id = 1, Name = name, Child = new Part { Name = "c", Values = new List<int>(values.Length > 0 ? values : new[] { 1, 2 }) } };
        }

        [Fact]
        public void JsonHelper_WritesAndLoadsObjectThroughExistingFile()
        {
            // The file is created first because both helpers throw ArgumentException for a missing
            // path, as the next test shows.
            File.WriteAllText(mFile, "");
            var settings = new JsonSerializerSettings { Formatting = Formatting.Indented };

            JsonHelper.WriteObjectToFile(mFile, settings, NewModel("json", 3, 4));
            var loaded = JsonHelper.LoadObjectFromFile<Model>(mFile, settings);

            Assert.Equal("json", loaded.Name);
            Assert.Equal(new List<int> { 3, 4 }, loaded.Child.Values);
        }

        [Fact]
        public void JsonHelper_MissingFileThrowsOnLoadAndWrite()
        {
            Assert.Throws<ArgumentException>(() => JsonHelper.LoadObjectFromFile<Model>(mFile, null));
            Assert.Throws<ArgumentException>(() => JsonHelper.WriteObjectToFile(mFile, null, NewModel()));
            // The failed write leaves no file behind.
            Assert.False(File.Exists(mFile));
        }

        [Fact]
        public void CompareModels_ComparesNestedPropertiesAndCollectionsInOrder()
        {
            Assert.True(CompareObjectsHelper.CompareModels(NewModel(), NewModel()));
            // Lists compare element by element in order, so {2, 1} or a longer list differs; a
            // null child against a set one differs, and a null first argument throws.
            Assert.False(CompareObjectsHelper.CompareModels(NewModel(), NewModel("a", 2, 1)));
            Assert.False(CompareObjectsHelper.CompareModels(NewModel(), NewModel("a", 1, 2, 3)));
            var withoutChild = NewModel();
            withoutChild.Child = null;
            Assert.False(CompareObjectsHelper.CompareModels(NewModel(), withoutChild));
            Assert.Throws<ArgumentNullException>(() => CompareObjectsHelper.CompareModels<Model>(null, NewModel()));
        }

        [Fact]
        public void GetModelsDifferences_ListsOnlyDifferingProperties()
        {
            var result = CompareObjectsHelper.GetModelsDifferences(NewModel("x"), NewModel("y"));

            // The report holds one line per differing property in the form shown; only Name
            // differs here, since Id and Child are equal.
            Assert.Equal("property = Name value1 = x, value2 = y \n", result);
        }

        [Fact]
        public void CollectionContainsProperModel_ComparesTheFirstMatchInFull()
        {
            var source = new[] { NewModel("a", 9), NewModel("b") };
            // The predicate picks the candidate; the match is then compared in full.
            Func<Model, Model, bool> sameName = (m, e) => m.Name == e.Name;

            Assert.True(CompareObjectsHelper.CollectionContainsProperModel(source, NewModel("b"), sameName));
            // "a" is found by name, but its values {9} differ from {1, 2}, so the result is false;
            // "c" has no match at all.
            Assert.False(CompareObjectsHelper.CollectionContainsProperModel(source, NewModel("a"), sameName));
            Assert.False(CompareObjectsHelper.CollectionContainsProperModel(source, NewModel("c"), sameName));
        }

        [Fact]
        public void SemicolonCSVData_ColumnFormatKeysRowsAndReplacesHeaders()
        {
            // Rows are keyed by the lower-cased first column, which is not listed as a header; the
            // quoted last cell keeps its semicolon and turns doubled quotes into one.
            var text = "Well;Conc;Name;conc2\nA1;5;x;7\nB2;6;\"y;\"\"z\"\"\";8";
            var data = new SemicolonCSVData(Encoding.UTF8.GetBytes(text), ';', null,
                new Dictionary<string, string> { { "conc", "Concentration" } }).Init();

            // The second column starting with "conc" becomes a duplicate name and is dropped.
            Assert.Equal(new List<string> { "Concentration", "Name" }, data.Headers);
            Assert.Equal(new List<string> { "5", "x" }, data.Values["a1"]);
            Assert.Equal(new List<string> { "6", "y;\"z\"" }, data.Values["b2"]);
        }

        [Fact]
        public void SemicolonCSVData_PlateFormatKeysCellsByRowLetterAndColumn()
        {
            // Plate layout: the first row holds column numbers after a title cell, the first
            // column holds row letters, and each cell is keyed by lower-case letter plus number,
            // so "30" lands under "b1" and the empty cell gets no key.
            var text = "Sheet;1;2\nA;10;20\nB;30;";
            var data = new SemicolonCSVData(Encoding.UTF8.GetBytes(text), ';').Init(false);

            Assert.Equal(new List<string> { "Sheet" }, data.Headers);
            Assert.Equal(new List<string> { "10" }, data.Values["a1"]);
            Assert.Equal(new List<string> { "20" }, data.Values["a2"]);
            Assert.Equal(new List<string> { "30" }, data.Values["b1"]);
            Assert.False(data.Values.ContainsKey("b2"));
        }

        [Fact]
        public void SemicolonCSVData_PlateHeaderWithFractionalColumnIsRejected()
        {
            // A column header of 1.5 is not a whole number, so Init(false) throws
            // ValidationException.
            var data = new SemicolonCSVData(Encoding.UTF8.GetBytes("Sheet;1;1.5\nA;1;2"), ';');

            Assert.Throws<ValidationException>(() => data.Init(false));
        }

        [Fact]
        public void SettingsHelper_ReadsSettingsAndSectionsOfAGivenConfigFile()
        {
            // A minimal config file holding one appSettings entry; a key not in it reads as null.
            File.WriteAllText(mFile, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"Port\" value=\"8081\" /></appSettings></configuration>");

            Assert.Equal("8081", SettingsHelper.ReadSetting(mFile, "Port"));
            Assert.Null(SettingsHelper.ReadSetting(mFile, "Host"));
            Assert.IsType<AppSettingsSection>(SettingsHelper.GetSection(mFile, "appSettings"));
        }

        [Fact]
        public void SettingsHelper_MissingApplicationSettingsYieldDefaults()
        {
            // With an empty path and a key absent from the settings, ReadSetting returns null and
            // the typed readers return the defaults passed in.
            Assert.Null(SettingsHelper.ReadSetting("", "DalsaDexCommonTests.Missing"));
            Assert.Equal(5, SettingsHelper.ReadSettingInt("DalsaDexCommonTests.Missing", 5));
            Assert.True(SettingsHelper.ReadSettingBool("DalsaDexCommonTests.Missing", true));
            Assert.Equal("d", SettingsHelper.ReadSettingString("DalsaDexCommonTests.Missing", "d"));
        }

        [Fact]
        public void ResponseMessage_ModelMeansSuccessAndErrorIsKept()
        {
            // The one-argument constructor means success with the model; the error constructor
            // keeps the error object and leaves Model at default(int), 0.
            var ok = new ResponseMessage<int>(5);
            var error = new ErrorInfo { Message = "failed" };
            var failed = new ResponseMessage<int>(ResultStatusEnum.Error, error);

            Assert.Equal(ResultStatusEnum.Success, ok.Status);
            Assert.Equal(5, ok.Model);
            Assert.Equal(ResultStatusEnum.Error, failed.Status);
            Assert.Same(error, failed.Error);
            Assert.Equal(0, failed.Model);
        }

        [Fact]
        public void MessageHelper_CultureComesFromTheMessageContext()
        {
            // GetCulture reads the context's Language; as an extension on any object it returns
            // null for a plain string.
            var request = new RequestMessage<string>("m", new Context { Language = "de-DE" });

            Assert.Equal("de-DE", request.GetCulture().Name);
            Assert.Null(new RequestMessage<string>("m", new Context()).GetCulture());
            Assert.Null("no message".GetCulture());
        }

        [Fact]
        public void LogService_PrefixesCategoryAndSkipsDisabledLevels()
        {
            // The memory target records only the message layout, and the rule admits Info to
            // Fatal, so the Debug call leaves nothing.
            var target = new MemoryTarget { Layout = "${message}" };
            var config = new LoggingConfiguration();
            config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, target);
            LogManager.Configuration = config;
            var log = new LogService("DalsaDexCommonTests");

            // Messages are prefixed with the category name and formatted with their arguments; the
            // Warning details go on a second line after "Details: ".
            log.Info(LogCategoryEnum.General, "read {0}", 3);
            log.Warning(LogCategoryEnum.General, "slow", "2 s");
            log.Debug(LogCategoryEnum.General, "hidden {0}", 1);

            Assert.Equal(new List<string> { "General: read 3", "General: slow\nDetails: 2 s" }, target.Logs);
            // Clears the global configuration set above.
            LogManager.Configuration = null;
        }
    }
}

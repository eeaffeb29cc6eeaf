using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.AutomationSampleApp;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The scripting logic of 158 beneath its WPF window. A script that compiles cannot be run
    /// here: the engine references "&lt;program folder&gt;\SoftMaxPro.AutomationInterface.dll", a
    /// Windows path.
    /// </summary>
    public class AutomationSampleAppTests
    {
        // The error sits on the script's third line.
        private const string BadScript = "public void Main()\r\n{\r\n\tint x = ;\r\n}\r\n";

        [Fact]
        public void EngineWrapsTheScriptInElevenLinesOfGeneratedCode()
        {
            var engine = new NewScriptingEngine();

            Assert.False(engine.Compile(BadScript, typeof(System.Uri).Assembly.Location, "System.Uri"));
            Assert.Equal(new[] { 14 }, engine.GetErrors().Errors.Cast<CompilerError>().Select(e => e.Line).Distinct());
        }

        [Fact]
        public void ViewModelWithoutAClientReportsErrorsOnTheScriptsOwnLines()
        {
            var viewModel = new ScriptingWindowViewModel();

            Assert.Null(viewModel.AutomationClient);
            Assert.Equal("No client DLL found.", viewModel.ClientDll);
            Assert.False(viewModel.Execute(BadScript));
            // With no client type the generated lines fail too; they are reported on line 1.
            List<string> lines = viewModel.CompilerErrorsCollection.Select(e => e.Line).Distinct().ToList();
            Assert.Equal(new[] { "1", "3" }, lines.OrderBy(l => l));
        }

        [Fact]
        public void ResultsAppendAsLinesAndEmptyingRaisesNoChange()
        {
            var result = new ResultString();
            var changed = new List<string>();
            result.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            result.AppendResult("one");
            result.AppendResult("two");
            Assert.Equal("one\rtwo\r", result.Result);

            result.Empty();
            Assert.Equal("", result.Result);
            Assert.Equal(new[] { "Result", "Result" }, changed);
        }
    }
}

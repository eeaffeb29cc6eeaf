/*
 * Compiles and runs user-written C# snippets against an automation client that is found by
 * reflection. At construction, ScriptingWindowViewModel scans the executable's folder for a DLL
 * whose path contains "AutomationClient". It then instantiates the first public concrete class
 * with that text in its name and records the DLL path, type name and a member listing. Execute has
 * NewScriptingEngine wrap the snippet in a generated Script class implementing IScript and compile
 * it in memory. If compilation fails, the errors are mapped back to snippet lines. Otherwise the
 * Script instance receives the client and ResultString, and Main is called. ResultString and
 * StatusControlViewModel raise PropertyChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Linq;

namespace SoftMaxPro.AutomationSampleApp
{
    //-------------------------------------------------------------------------
    public class NotifyPropertyChanged : System.ComponentModel.INotifyPropertyChanged
    {
				//---------------------------------------------------------------------
				public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
				/// <summary>
				/// Raises PropertyChanged only when something is subscribed; with no subscribers
				/// the call does nothing.
				/// </summary>
				protected void OnPropertyChanged(string name)
        {
					if (PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

    }
    //-------------------------------------------------------------------------
    public class CompilerErrors
    {
				//---------------------------------------------------------------------
				public string Line
				{
					// Line is kept as text; the window converts it back with Convert.ToInt32 to
					// find the line to select.
					get;
					set;
				}
				//---------------------------------------------------------------------
				public string Error
				{
					get;
					set;
				}

    }

		//-------------------------------------------------------------------------
		public enum Language 
		{ 
			VB,
			CSharp
		}

		



		//-------------------------------------------------------------------------
		public class NewScriptingEngine
		{
			//---------------------------------------------------------------------
			Language mLanguage = Language.CSharp;
			/// <summary>
			/// Provider, compiler and parameters are rebuilt by Initialize on every Compile.
			/// mResults keeps the last compile result for GetErrors and FindInterface.
			/// </summary>
			CodeDomProvider mProvider;
			ICodeCompiler mCompiler;
			CompilerParameters mParameters;
			CompilerResults mResults;
			string mTypeName;
			public string LastError { get; private set; }
			//---------------------------------------------------------------------------
			protected CodeDomProvider GetProvider(Language language)
			{
				CodeDomProvider codeDomProvider = null;

				// Any value other than the two listed leaves the provider null.
				switch (language)
				{
					case Language.VB:
						codeDomProvider = new Microsoft.VisualBasic.VBCodeProvider();
						break;
					case Language.CSharp:
						codeDomProvider = new Microsoft.CSharp.CSharpCodeProvider();
						break;
				}
				return codeDomProvider;
			}
			//---------------------------------------------------------------------------
			public bool Initialize(string clientDLL)
			{
				mProvider = GetProvider(mLanguage);
				mCompiler = mProvider.CreateCompiler();

				mParameters = new CompilerParameters();
				mParameters.GenerateExecutable = false;  //DLL flag for compile
				mParameters.GenerateInMemory = true;  //if false, then the DLL will be generated to disk
				mParameters.IncludeDebugInformation = false;

				// References cover the framework, the client DLL path, the automation interface
				// DLL next to the executable, and this executable itself. The last one lets the
				// script implement IScript and use ResultString and StatusControlViewModel.
				mParameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
				mParameters.ReferencedAssemblies.Add("System.dll");
				mParameters.ReferencedAssemblies.Add("System.Runtime.Serialization.dll");
				mParameters.ReferencedAssemblies.Add(clientDLL);

				mParameters.ReferencedAssemblies.Add(GetDirectoryPrefix() + "\\SoftMaxPro.AutomationInterface.dll");
				string dllPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				mParameters.ReferencedAssemblies.Add(dllPath);
				return true;
			}
			//---------------------------------------------------------------------
			public bool Compile(string script, string clientDLL, string typeName)
			{
				if (!Initialize(clientDLL))
				{
					return false;
				}
				// mTypeName must be set before GetFullscript, because CSharpPrefix splices it into
				// the generated field declaration and cast.
				mTypeName = typeName;
				script = GetFullscript(script, mLanguage);
				// With GenerateInMemory set, the assembly is loaded directly from CompilerResults
				// rather than read from disk.
				mResults = mCompiler.CompileAssemblyFromSource(mParameters, script);
				// Warnings also count in Errors, so HasErrors alone decides whether the compile failed.
				if (!mResults.Errors.HasErrors)
				{
					return true;
				}
				return false;                
			}
			//---------------------------------------------------------------------
			public bool Run(object automationInterface, ResultString result, StatusControlViewModel status)
			{
				// Creates the first compiled type that implements IScript, which is the generated
				// Script class. The result is null if nothing was compiled.
				IScript iscript = (IScript)FindInterface("IScript");
				if(iscript == null)
				{
					return false;
				}

				// Initialize runs outside the try block, so its exceptions reach the caller. Only
				// exceptions from Main are captured into LastError.
				iscript.Initialize(automationInterface, result, status);
				try
				{
					iscript.Main();
				}
				catch (Exception ex)
				{
					// Each Execute creates a new engine, so LastError starts null on every run and
					// holds only this run's failure.
					LastError = ex.Message;
					return false;
				}
				return true;
			}
			//---------------------------------------------------------------------
			public CompilerResults GetErrors()
			{
				return mResults;
			}
			//---------------------------------------------------------------------
			private string GetDirectoryPrefix()
			{
				return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			}
			//---------------------------------------------------------------------
			private static string VBPrefix()
			{
				// mLanguage is initialised to CSharp and never reassigned in the shown code, so
				// this VB wrapper is reached only if that changes.
				return "Public Class Script Implements MD.Utilities.IScript\nDim AutomationObject As AutomationInterface.IAutomationService\nPublic Sub Initialize(Host As AutomationInterface.IAutomationService) Implements IScript.Initialize\nMe.AutomationObject = Host\nEnd Sub\n Public Sub ExecuteScript() Implements MD.Utilities.IScript.ExecuteScript()";
			}
			//---------------------------------------------------------------------
			private static string VBSuffix()
			{
				return " End Sub \nEnd Class";
			}
			//---------------------------------------------------------------------
			private string GetFullscript(string Source, Language language)
			{
				// The user text is placed inside the class body, so it must consist of member
				// declarations, such as the default "public void Main()". Other language values
				// yield an empty source.
				switch (language)
				{
					case Language.VB:
						return VBPrefix() + Source + VBSuffix();
					case Language.CSharp:
						return CSharpPrefix() + Source + CSharpSuffix();
					default:
						return "";

				}
			}
			//---------------------------------------------------------------------
			private string CSharpPrefix()
			{
				return "public class Script : SoftMaxPro.AutomationSampleApp.IScript\r\n{\r\n" +
                    "\tprotected " + mTypeName + " AutomationObject;\r\n" +
                    "\tprotected SoftMaxPro.AutomationSampleApp.ResultString Results;\r\n" +
                    "\tprotected SoftMaxPro.AutomationSampleApp.StatusControlViewModel Status;\r\n" +
                    "\tpublic void Initialize(object Host, SoftMaxPro.AutomationSampleApp.ResultString resultObject, SoftMaxPro.AutomationSampleApp.StatusControlViewModel status)\r\n\t{\r\n" +
                    "\t\tAutomationObject = (" + mTypeName + ")Host;\r\n" +
                    "\t\tResults = resultObject;\r\n" +
                    "\t\tStatus = status;\r\n" +
                    "\t}\r\n"; 
			}
			//---------------------------------------------------------------------
			private static string CSharpSuffix()
			{
				// The leading newline puts the closing brace on its own line, so it still closes
				// the class when the snippet ends mid-line or with a // comment.
				return "\n}";
			}
			//---------------------------------------------------------------------
			private object FindInterface(string InterfaceName)
			{
				if (mResults == null)
					return null;

				Assembly global = mResults.CompiledAssembly;

				System.Type[] exportedTypes = global.GetTypes();
				foreach(System.Type type in exportedTypes)
				{
					// Matches the interface name case-insensitively; the matched type is created
					// through its parameterless constructor.
					if (type.GetInterface(InterfaceName, true) != null)
					{
						object local = global.CreateInstance(type.FullName);
						return local;
					}
				}
				return null;
			}
		}


    //-------------------------------------------------------------------------
    public class ResultString : NotifyPropertyChanged
    {
			//---------------------------------------------------------------------
			private string mResult;
      public void AppendResult(string result)
      {
        // Each result is followed by "\r". Appending a null string adds only the separator,
        // because string concatenation treats null as empty.
        mResult += result;
        mResult += "\r";
				OnPropertyChanged("Result");
			}
      public string Result 
			{ 
				get { return mResult; } 
				// Neither this setter nor Empty raises PropertyChanged, so a bound view updates
				// only at the next AppendResult.
				set { mResult = value; }
			}

      public void Empty()
      {
        mResult = "";
      }
    }
    //-------------------------------------------------------------------------
    public class StatusControlViewModel : NotifyPropertyChanged
    {
			//---------------------------------------------------------------------
			private string mStatus;
			public string StatusString
			{
				get { return mStatus; }
				set 
				{
					mStatus = value;
					OnPropertyChanged("StatusString");
				}
			}
		}

		//-------------------------------------------------------------------------
		public class AutomationClientInfo
		{
			//---------------------------------------------------------------------
			public string mClientName;
			/// <summary>
			/// mClientName holds the client DLL path, or a message when none was found. mTypeName
			/// is the full type name used in the generated cast. mMembers is the "\r"-separated
			/// listing shown by Interface.
			/// </summary>
			public string mTypeName;
			public string mMembers;
		}
    //-------------------------------------------------------------------------
    public class ScriptingWindowViewModel : NotifyPropertyChanged
    {
			//---------------------------------------------------------------------
			private ObservableCollection<CompilerErrors> mCompilerErrorsCollection = new ObservableCollection<CompilerErrors>();
      private string mError;
			private object mAutomationClient;
			private AutomationClientInfo mClientInfo = new AutomationClientInfo();
			private NewScriptingEngine mEngine;
      /// <summary>
      /// Public field that the window binds the result box to directly.
      /// </summary>
      public ResultString mResult = new ResultString();
      /// <summary>
      /// Entries use the exact text MemberInfo.ToString() produces; matching members are left out
      /// of the Interface listing.
      /// </summary>
      private List<string> mExcludeList = new List<string>() {
        "Int32 SelectDatabaseFromFile(System.String)",
        "Int32 SelectDatabaseFromTcpIP(System.String, System.String)",
        "Int32 SelectDocument(Boolean, Boolean, Boolean)",
        "Int32 Logon(System.String, System.String)",
        "Int32 SetUserName(System.String)",
        "Int32 SetProtocolFolder(System.String)"
      };

			//---------------------------------------------------------------------
			public object AutomationClient
			{
				get { return mAutomationClient; }
			}
			//---------------------------------------------------------------------
			public string ClientDll
			{
				get { return mClientInfo.mClientName; }
			}
			//---------------------------------------------------------------------
			public string Interface
			{
				get { return mClientInfo.mMembers; }
			}
			//---------------------------------------------------------------------
			public ObservableCollection<CompilerErrors> CompilerErrorsCollection
			{
				get { return mCompilerErrorsCollection; }
				set
				{
					mCompilerErrorsCollection = value;
					OnPropertyChanged("CompilerErrorsCollection");
				}
			}
      
			//---------------------------------------------------------------------
			public string Error
			{
				get { return mError; }
				set
				{
					mError = value;
					OnPropertyChanged("Error");
				}
			}
			//---------------------------------------------------------------------
			public string ReaderStatus
			{
				get;
				set;
			}
			//---------------------------------------------------------------------
			public bool IsConnected
			{
				get;
				set;
			}
			//---------------------------------------------------------------------
			public bool IsNotConnected
			{
				// IsConnected does not raise PropertyChanged itself, so Execute raises it by hand
				// after changing the value.
				get { return !IsConnected; }
			}


			//---------------------------------------------------------------------
			public ScriptingWindowViewModel()
			{
				// The out argument replaces the instance created by the field initializer.
				mAutomationClient = FindAutomationClient(out mClientInfo);
				ReaderStatus = "Event Not Connected";
			}
			//---------------------------------------------------------------------
			public bool Execute(string windowScript)
			{
				CompilerErrorsCollection.Clear();

				IsConnected = false;
				OnPropertyChanged("IsConnected");

				// A fresh engine per run means compile results and LastError never carry over from
				// an earlier script.
				mEngine = new NewScriptingEngine();
				mResult.Empty();
				Error = "";

				if (!mEngine.Compile(windowScript, mClientInfo.mClientName, mClientInfo.mTypeName))
				{ 
					foreach (CompilerError error in mEngine.GetErrors().Errors)
					{
						// Compiled script is preceeded by class and run functions
						int eLine = error.Line - 11;
						if (eLine <= 0)
							eLine = 1;
						CompilerErrorsCollection.Add(new CompilerErrors { Error = error.ErrorText, Line = eLine.ToString() } );
					}
					return false;
				}

				RunEngine();
				return false;
			}
			//---------------------------------------------------------------------
			void RunEngine()
			{
				// Status is passed as null, so a script's Status field is null when it runs.
				mEngine.Run(mAutomationClient, mResult, null);
				// After a successful run LastError is null, so this adds only an empty "\r" line
				// to the results.
				mResult.AppendResult( mEngine.LastError);
				OnPropertyChanged("Result");
			}
			//---------------------------------------------------------------------
			public void Closing()
			{
				// Disposes the client only if it implements IDisposable, then drops the reference;
				// the window calls this when it closes.
				IDisposable disposable = mAutomationClient as IDisposable;
				if(disposable != null)
					disposable.Dispose();
				mAutomationClient = null;
			}
			//---------------------------------------------------------------------
			public string LoadScript(string fileName)
			{
				// Reads the whole file as one string; failures are not caught here.
				StreamReader sr = new StreamReader(fileName);
				string returnString = sr.ReadToEnd();
				sr.Close();
				return returnString;
			}

			private object FindAutomationClient(out AutomationClientInfo clientInfo)
			{
				clientInfo = new AutomationClientInfo();
				//Is there a dll in the same folder as this program? if so load it and return the automation client
				string[] paths = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*.dll");
				foreach (string path in paths)
				{
					if (path.Contains("AutomationClient"))
					{
						try
						{
							Assembly assembly = Assembly.LoadFrom(path);

							foreach (System.Type type in assembly.GetTypes())
							{
								if (type.Name.Contains("AutomationClient"))
								{
									// The first public, non-abstract class whose name contains
									// "AutomationClient" is chosen. It is created through its
									// parameterless constructor, and the search ends there.
									if (type.IsClass && type.IsPublic && !type.IsAbstract)
									{
										clientInfo.mClientName = path;
										clientInfo.mTypeName = type.FullName;
										clientInfo.mMembers = FindClassMembers(type);
										return assembly.CreateInstance(type.FullName);										
									}
								}
							}
						}
						catch (Exception camEx)
						{
							clientInfo.mClientName = camEx.Message;
						}
					}
				}
				// Reached when no DLL yields a suitable class, so the window label shows this text
				// and the type name and listing are empty.
				clientInfo.mClientName = "No client DLL found.";
				clientInfo.mTypeName = string.Empty;
				clientInfo.mMembers = string.Empty;
				return null;
			}

			private string FindClassMembers(System.Type type)
			{
				string result = string.Empty;
				try
				{
					// Collects the public instance methods and events declared on the type itself,
					// excluding inherited ones, sorted by name.
					var members = type.FindMembers(
						System.Reflection.MemberTypes.Event | System.Reflection.MemberTypes.Method,
						System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
						null, null).OrderBy(info => info.Name);
					foreach (var member in members)
					{
            string str = member.ToString();
            // Drops event accessor methods (add_ and remove_) and the excluded signatures. For
            // example, "Int32 Logon(System.String, System.String)" is omitted, and every kept
            // member adds one "\r"-terminated line.
            if (!str.Contains("add_") && !str.Contains("remove_") && !mExcludeList.Contains(str) )
            {
              result += str;
              result += "\r";
            }
					}
					return result;        
				}
				catch (Exception ex)
				{
					// On a reflection failure, the exception message becomes the listing that
					// Interface shows.
					return ex.Message;
				}

			}

    }
}

using System;

namespace ReadersFlex3SampleApp.Annotations
{
  /// <summary>
  /// Indicates that the marked method builds string by format pattern and (optional) arguments.
  /// Parameter, which contains format string, should be given in constructor.
  /// The format string should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form
  /// </summary>
  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property |
                  AttributeTargets.Delegate)]
  public sealed class StringFormatMethodAttribute : Attribute
  {
    /// <summary>
    /// Specifies which parameter of an annotated method should be treated as format-string
    /// </summary>
    public StringFormatMethodAttribute(string formatParameterName)
    {
      FormatParameterName = formatParameterName;
    }

    public string FormatParameterName { get; private set; }
  }

  /// <summary>
  /// Marks a member whose values come from the provider named by Name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class ValueProviderAttribute : Attribute
  {
    public ValueProviderAttribute(string name)
    {
      Name = name;
    }

    [NotNull]
    public string Name { get; private set; }
  }

  /// <summary>
  /// Marks a method that raises property change notification; the optional parameter names which
  /// argument carries the property name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
  {
    public NotifyPropertyChangedInvocatorAttribute()
    {
    }

    public NotifyPropertyChangedInvocatorAttribute(string parameterName)
    {
      ParameterName = parameterName;
    }

    public string ParameterName { get; private set; }
  }

  /// <summary>
  /// Describes the dependency between method input and output
  /// </summary>
  /// <example>
  /// <para>Function Definition Table syntax:</para>
  /// <list type="table">
  /// <item>
  /// <description>FDT      ::= FDTRow [;FDTRow]*</description>
  /// </item>
  /// <item>
  /// <description>FDTRow   ::= Input =&gt; Output | Output &lt;= Input</description>
  /// </item>
  /// <item>
  /// <description>Input    ::= ParameterName: Value [, Input]*</description>
  /// </item>
  /// <item>
  /// <description>Output   ::= [ParameterName: Value]* {halt|stop|void|nothing|Value}</description>
  /// </item>
  /// <item>
  /// <description>Value    ::= true | false | null | notnull | canbenull</description>
  /// </item>
  /// </list>
  /// If method has single input parameter, it's name could be omitted.<br/>
  /// Using <c>halt</c> (or <c>void</c>/<c>nothing</c>, which is the same) for method output means that the methos doesn't return normally.<br/>
  /// <c>canbenull</c> annotation is only applicable for output parameters.<br/>
  /// You can use multiple <c>[ContractAnnotation]</c> for each FDT row, or use single attribute with rows separated by semicolon.<br/>
  /// </example>
  /// <examples>
  /// <list>
  /// <item><description><c>[ContractAnnotation("=&gt; halt")]</c><br/>void TerminationMethod()</description></item>
  /// <item><description><c>[ContractAnnotation("halt &lt;= condition: false")]</c><br/>void Assert(bool condition, string text) // regular assertion method</description></item>
  /// <item><description><c>[ContractAnnotation("s:null =&gt; true")]</c><br/>bool IsNullOrEmpty(string s) // string.IsNullOrEmpty()</description></item>
  /// <item><description><c>[ContractAnnotation("=&gt; null")]</c><br/>void Foo() // method which body always evaluates to null</description></item>
  /// <item><description><c>[ContractAnnotation("s:null=&gt;false; =&gt;true,result:notnull; =&gt;false, result:null")]</c><br/>bool TryParse(string s, out Foo result)</description></item>
  /// </list>
  /// </examples>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public sealed class ContractAnnotationAttribute : Attribute
  {
    /// <summary>
    /// Uses forceFullStates set to false.
    /// </summary>
    public ContractAnnotationAttribute([NotNull] string contract) : this(contract, false)
    {
    }

    /// <summary>
    /// Contract holds the table rows as described above; forceFullStates is stored unchanged for
    /// tools that read the annotation.
    /// </summary>
    public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
    {
      Contract = contract;
      ForceFullStates = forceFullStates;
    }

    public string Contract { get; private set; }

    public bool ForceFullStates { get; private set; }
  }

  /// <summary>
  /// Indicates that the value of marked element could be <c>null</c> sometimes, so the check for <c>null</c> is necessary before its usage
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
                  AttributeTargets.Parameter | AttributeTargets.Delegate)]
  public sealed class CanBeNullAttribute : Attribute { }

  /// <summary>
  /// Indicates that the value of marked element could never be <c>null</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
                  AttributeTargets.Parameter | AttributeTargets.Delegate)]
  public sealed class NotNullAttribute : Attribute { }

  /// <summary>
  /// Indicates that collection or enumerable value does not contain null elements
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
                  AttributeTargets.Parameter | AttributeTargets.Delegate)]
  public sealed class ItemNotNullAttribute : Attribute { }

  /// <summary>
  /// Indicates that collection or enumerable value can contain null elements
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
                  AttributeTargets.Parameter | AttributeTargets.Delegate)]
  public sealed class ItemCanBeNullAttribute : Attribute { }

  /// <summary>
  /// Marks a parameter that takes the name of a parameter of the calling method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class InvokerParameterNameAttribute : Attribute { }
}

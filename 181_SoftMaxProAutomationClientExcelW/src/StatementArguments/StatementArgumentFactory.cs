/*
 * Picks the argument accessor for a statement name, falling back to one shared pass-through
 * accessor for names that are not registered. Lookup is case-sensitive, so only exactly
 * "SetSimulationMode" gets boolean retyping.
 */
using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.StatementArguments
{
  public class StatementArgumentFactory
  {
    private static ArgumentsAccessor _mNoRetypedArgumentses = new NoRetypedArgumentses();

    private static IDictionary<string, ArgumentsAccessor> statements = new Dictionary<string, ArgumentsAccessor>()
    {
      {"SetSimulationMode", new SetSimulationMode() }
    };

    public static ArgumentsAccessor GetArgumentsAccessor(string statementName)
    {
      var statementArgumentsAccessor = _mNoRetypedArgumentses;
      if (statements.ContainsKey(statementName))
        statementArgumentsAccessor = statements[statementName];

      return statementArgumentsAccessor;
    }
  }
}

/*
 * Base of every workflow statement, holding its arguments and the last stamped start time. The
 * constructor copies the arguments as strings. SetArgs later replaces them with any array, such as
 * a validator's normalised result, without conversion.
 */
using System;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public abstract class Statement
  {
    public abstract void Accept(IVisitor visitor);
    public abstract object[] GetStatementArguments();
    public abstract string GetName();

    protected Statement(object[] args)
    {
      mArgs = args == null ? new object[0] : new object[args.Length];
      for (var i = 0; i < mArgs.Length; i++)
      {
        // Null entries become empty strings, so {null, 3} is stored as {"", "3"}.
        mArgs[i] = args[i] == null ? string.Empty : Convert.ToString(args[i]);
      }

    }

    public void SetArgs(object[] args)
    {
      mArgs = args;
    }

    public DateTime GetStartTime()
    {
      return mStartTime;
    }

    protected void SetStartTime()
    {
      mStartTime = DateTime.Now;
    }

    protected object[] GetArgValues()
    {
      return mArgs;
    }

    protected object[] mArgs;

    private DateTime mStartTime;

  }
}

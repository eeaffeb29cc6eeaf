/*
 * Statement holding a duration in seconds, handed out as whole milliseconds.
 */
using System;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class Pause : Statement
  {
    public Pause(object[] args) : base(args)
    {
    }

    public override void Accept(IVisitor visitor)
    {
      SetStartTime();
      visitor.Visit(this);
    }

    public override object[] GetStatementArguments()
    {
      // translate time to milliseconds
      int convertedTime = 0;
      object currentTime = mArgs[0];

      Type currentTimeType = currentTime.GetType();

      // Constructor-stored arguments are strings, so they are parsed here with the current
      // culture; for example "1.5" becomes 1.5.
      if (currentTimeType.Name.Equals("String"))
      {
        currentTime = Convert.ToDouble(mArgs[0]);
        currentTimeType = currentTime.GetType();
      }

      if (currentTimeType.Name.Equals("Double"))
      {
        // For example, 1.5 seconds gives 1500; a fractional millisecond is rounded to the nearest
        // integer, with ties going to even.
        convertedTime = Convert.ToInt32(((Double)(currentTime)) * 1000.0);
      }
      else
      {
        // Any other type must be a boxed int, or this cast throws.
        convertedTime = (((int)currentTime)) * 1000;
      }

      return new object[] {convertedTime};
    }

    public override string GetName()
    {
      return "Pause";
    }
  }
}

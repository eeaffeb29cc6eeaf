/*
 * Container statement whose two arguments are an operator and a test value. Accept stamps the
 * time, visits itself and its children, then revisits. ConditionSatisfied upper-cases all the text
 * and compares as doubles when both sides parse, else as integers, else as strings. It then maps
 * the comparison sign to EQ, NE, LT, GT, LE or GE.
 */
using System;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public class WaitUntil : StatementContainer
  {
    public WaitUntil(object[] args) : base(args)
    {
    }

    public override void Accept(IVisitor visitor)
    {
      SetStartTime();
      visitor.Visit(this);
      VisitChildren(visitor);
      visitor.Revisit(this);
    }

    public override object[] GetStatementArguments()
    {
      return GetArgValues();
    }

    public override string GetName()
    {
      return "WaitUntil";
    }

    public bool ConditionSatisfied(string currentValue) 
    {
      // Fewer than two arguments throws IndexOutOfRangeException. Upper-casing makes the operator
      // case-insensitive, so "lt" matches LT.
      var enteredOperator = mArgs[0].ToString().ToUpper();
      var enteredTestValue = mArgs[1].ToString().ToUpper();
      currentValue = currentValue.ToUpper();

      double currentValueDouble;
      double testValueDouble;
      // Numeric comparison avoids text order: "5" against "10" with LT is true here, whereas as
      // culture strings "5" sorts after "10".
      if (Double.TryParse(currentValue, out currentValueDouble) && Double.TryParse(enteredTestValue, out testValueDouble))
      {
        return ConditionSatisfied(enteredOperator, currentValueDouble, testValueDouble);
      }

      int currentValueInt;
      int testValueInt;
      if (Int32.TryParse(currentValue, out currentValueInt) && Int32.TryParse(enteredTestValue, out testValueInt))
      {
        return ConditionSatisfied(enteredOperator, currentValueInt, testValueInt);
      }

      // Non-numeric values compare as culture-sensitive strings after upper-casing, so "idle" EQ
      // "IDLE" is true.
      return ConditionSatisfied(enteredOperator, currentValue, enteredTestValue);
    }

    private bool ConditionSatisfied(String enteredOperator, double currentValue, double testValue)
    {
      return ConditionSatisfied(enteredOperator, currentValue.CompareTo(testValue));
    }

    private bool ConditionSatisfied(String enteredOperator, Int32 currentValue, Int32 testValue)
    {
      return ConditionSatisfied(enteredOperator, currentValue.CompareTo(testValue));
    }

    private bool ConditionSatisfied(String enteredOperator, String currentValue, String testValue)
    {
      return ConditionSatisfied(enteredOperator, String.Compare(currentValue, testValue));
    }

    /// <summary>
    /// Maps a CompareTo sign to the operator; an unrecognised operator yields false.
    /// </summary>
    private bool ConditionSatisfied(String enteredOperator, Int32 comparisonResult)
    {
      if (enteredOperator.Equals("EQ"))
        return comparisonResult == 0;
      else if (enteredOperator.Equals("NE"))
        return comparisonResult != 0;
      else if (enteredOperator.Equals("LT"))
        return comparisonResult < 0;
      else if (enteredOperator.Equals("GT"))
        return comparisonResult > 0;
      else if (enteredOperator.Equals("LE"))
        return comparisonResult <= 0;
      else return enteredOperator.Equals("GE") && comparisonResult >= 0;
    }
  }
}

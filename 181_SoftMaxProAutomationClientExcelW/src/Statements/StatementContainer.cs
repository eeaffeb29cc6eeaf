/*
 * Statement owning an ordered list of child statements. VisitChildren passes the visitor to each
 * child's Accept in insertion order, so nested containers recurse.
 */
using System.Collections.Generic;
using SoftMaxPro.AutomationClient.ExcelWorkflow.Visitors;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Statements
{
  public abstract class StatementContainer : Statement
  {
    protected StatementContainer(object[] args) : base(args)
    {
    }

    public void VisitChildren(IVisitor visitor)
    {
      foreach (var statement in mChildren)
      {
        statement.Accept(visitor);
      }
    }

    public void AddChild(Statement child)
    {
      mChildren.Add(child);
    }

    private readonly List<Statement> mChildren = new List<Statement>();
  }
}

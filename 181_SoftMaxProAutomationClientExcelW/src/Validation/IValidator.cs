/*
 * Contract for expanding argument arrays and reporting accumulated validation error messages.
 */
using System.Collections.Generic;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Validation
{
  internal interface IValidator
	{
    object[] GenerateFullArgs(object[] args);
    bool HasError();
    List<string> GetErrors();
	}
}

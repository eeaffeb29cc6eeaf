/*
 * Declares three internal kinds of change: name, value and activity.
 */
using GALRARIX.ExceptionLogging;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace SoftMaxPro.ViewController.AuditTrail.Messages
{
    internal enum ChangeEnum
    {
        Name,
        Value,
        Activity
    }
}

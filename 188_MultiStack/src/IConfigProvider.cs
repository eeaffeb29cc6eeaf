/*
 * Exposes read-only workflow settings: job-list use, workflow type, simple-mode protocol and
 * grouping, and stack repeat count.
 */
namespace MultiStack
{
    public interface IConfigProvider
    {
        bool UseJobLists { get; }
        WorkflowType WorkflowType{ get; }
        string SimpleModeProtocol { get; }
        bool SimpleModeGroupPlates { get; }
        int NrOfStackRepeats { get; }
    }
}

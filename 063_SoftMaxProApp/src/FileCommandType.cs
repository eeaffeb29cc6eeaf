/*
 * Two-valued enum; default(FileCommandType) is DataFile, the first member.
 */
namespace SoftMaxProApp
{
    public enum FileCommandType
    {
        DataFile,
        Protocol
    }
}

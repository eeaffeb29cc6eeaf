/*
 * Plain record of an error: start and end positions plus an integer error type, all copied in by
 * the constructor.
 */
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    public class ErrorInfo
    {
        public int start;
        public int end;
        public int error;

        public ErrorInfo(int startError, int endError, int errorType)
        {
            start = startError;
            end = endError;
            error = errorType;
        }
    }
}

/*
 * Wraps any model object in a RequestMessage together with an execution context. Each call builds
 * a new ExecutionContext, so no two requests share a context.
 */
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Context;

namespace Gimli.Shared.Actors.Messages
{
    public static class MessageExtensions
    {
        public static RequestMessage<T> CreateRequestMessage<T>(this T model)
        {
            return new RequestMessage<T>(model, GetExecutionContext());
        }

        public static IExecutionContext GetExecutionContext()
        {
            return new ExecutionContext();
        }
    }
}

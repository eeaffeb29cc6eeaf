/*
 * Serializable type with no members, so only its type carries meaning when it is sent.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class DeleteAnalysisServiceResult
    {
    }
}

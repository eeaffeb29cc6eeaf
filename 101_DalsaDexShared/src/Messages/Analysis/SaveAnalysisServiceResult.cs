/*
 * Serializable reply with no members; only its type carries meaning.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    [Serializable]
    public class SaveAnalysisServiceResult
    {
    }
}

/*
 * Sealed serializable request with no parameters; only its type carries meaning.
 */
using System;

namespace DalsaDex.Shared.Messages.ExperimentTemplate
{
    [Serializable]
    public sealed class GetExperimentTemplates
    {
    }
}

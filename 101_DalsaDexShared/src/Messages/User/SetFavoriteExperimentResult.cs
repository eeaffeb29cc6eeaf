/*
 * Empty sealed result type with no fields for the favorite experiment request.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class SetFavoriteExperimentResult
    {
    }
}

/*
 * Serializable request with no parameters; only its type carries meaning.
 */
using System;

namespace DalsaDex.Shared.Messages.Color
{
    [Serializable]
    public class GetColorTable
    {
    }
}

/*
 * Serializable reply type with no members; only its type carries meaning.
 */
using System;
using DalsaDex.Common.Messages.Errors;

namespace DalsaDex.Shared.Messages.Color
{
    [Serializable]
    public class ColorResult
    {
    }
}

/*
 * Serializable request with no fields; its type alone is the request.
 */
using System;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class GetRepositoryStains
    {
    }
}

/*
 * Empty serializable message whose type alone signals its meaning, since it has no fields.
 */
using System;

namespace DalsaDex.Shared.Messages.Storage
{
	[Serializable]
    public class ImagesCommitted
    {
    }
}

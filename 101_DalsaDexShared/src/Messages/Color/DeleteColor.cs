/*
 * Serializable request naming the color to delete by its Name string.
 */
using System;

namespace DalsaDex.Shared.Messages.Color
{
    [Serializable]
    public class DeleteColor
    {
        public string Name { get; set; }
    }
}

/*
 * Serializable request identifying a stain by its Name string only.
 */
using System;

namespace DalsaDex.Shared.Messages.Stain
{
    [Serializable]
    public class DeleteStain
    {
        public string Name { get; set; }
    }
}

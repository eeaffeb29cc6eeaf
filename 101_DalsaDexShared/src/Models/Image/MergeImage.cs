/*
 * Pairs raw image bytes with source-image settings and a merge position. Pos starts as
 * MergeImagePos.None.
 */
using System;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Interfaces.Image;

namespace DalsaDex.Shared.Models.Image
{
	[Serializable]
	public class MergeImage
	{
        public byte[] Data { get; set; }
        
        public SourceImageBase Settings { get; set; }
        
        public MergeImagePos Pos { get; set; }

        public MergeImage()
        {
            Pos = MergeImagePos.None;
        }
	}
}

/*
 * Serializable data holders. SubZoneInfo gives a float rectangle as top, left, width and height,
 * with an optional zone index; ZoneInfo gives one zone's index, pixel size, tile size, an image
 * flag and an optional cavity; and two single-string wrappers carry a folder path and an actor
 * path.
 */
namespace DalsaDex.Shared.Models.Storage
{
    using System;

    /// <summary>
    /// SubZoneInfo
    /// </summary>
    [Serializable]
    public class SubZoneInfo
    {
        public float Top { get; set; }

        public float Left { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public int? ZoneIndex { get; set; }
    }

    /// <summary>
    /// ZoneInfo
    /// </summary>
    [Serializable]
    public class ZoneInfo
    {
        public int ZoneIndex { get; set; }

        public bool HasImages { get; set; }

        public int SizeX { get; set; }

        public int SizeY { get; set; }

        public int TileSizeX { get; set; }

        public int TileSizeY { get; set; }

        public int? Cavity { get; set; }
    }

    [Serializable]
    public class StorageFolderInfo
    {
        public string FolderPath { get; set; }
    }

    [Serializable]
    public class StorageLocationActorPath
    {
        public string Path { get; set; }
    }
}

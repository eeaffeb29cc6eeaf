/*
 * Value type that splits a site id on underscores into a zone index and X and Y integers.
 */
using System;

namespace DalsaDex.Shared.Messages.Analysis
{
    public struct SiteInfo
    {
        public int ZoneIndex;
        public int X;
        public int Y;

        public SiteInfo(string siteId)
        {
            var ids = siteId.Split('_');

            // A non-numeric zone part becomes -1, so "A_3_4" gives ZoneIndex -1, X 3 and Y 4.
            if (!int.TryParse(ids[0], out this.ZoneIndex))
            {
                this.ZoneIndex = -1;
            }

            // X and Y use int.Parse, which throws on non-numeric text, and fewer than three parts
            // throws IndexOutOfRangeException.
            this.X = int.Parse(ids[1]);
            this.Y = int.Parse(ids[2]);
        }
    }
}

/*
 * Holds a rectangular region of interest in a site, plus the site's host position, as six
 * non-negative integer parameters in a parameter suite. The constructor rejects negative values
 * and then creates one named, modifiable ValueParameter for each value. Each instance gets a fresh
 * GUID as its suite id, including copies made by Clone. Equality through IsEqualTo compares only
 * the six values. A zero width or height marks the region as empty, which callers treat as "no
 * ROI".
 */
using System;
using System.Windows;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
    public class SiteRoi : ParameterSuite
    {
        /// <summary>
        /// These flags are applied to all six value parameters, so each one is created as
        /// modifiable.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
        // ReSharper disable InconsistentNaming
        private const Facets Properties = Facets.DefaultFlags | Facets.Modifiable;
        // ReSharper restore InconsistentNaming

        public SiteRoi()
            : this(0, 0, 0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Zero passes every check; only negative values throw, and each exception names the
        /// argument that failed.
        /// </summary>
        public SiteRoi(int originX, int originY, int width, int height, int hostSiteX, int hostSiteY)
            : base(Guid.NewGuid().ToString())
        {
            if (originX < 0) throw new ArgumentException(@"Negative values not allowed", "originX");
            if (originY < 0) throw new ArgumentException(@"Negative values not allowed", "originY");
            if (width < 0) throw new ArgumentException(@"Negative values not allowed", "width");
            if (height < 0) throw new ArgumentException(@"Negative value not allowed", "height");
            if (hostSiteX < 0) throw new ArgumentException(@"Negative value not allowed", "hostSiteX");
            if (hostSiteY < 0) throw new ArgumentException(@"Negative value not allowed", "hostSiteY");

            _Initialize(originX, originY, width, height, hostSiteX, hostSiteY);
        }

        /// <summary>
        /// The fixed parameter names are the keys the six values are registered under in this
        /// suite.
        /// </summary>
        private void _Initialize(int originX, int originY, int width, int height, int hostSiteX, int hostSiteY)
        {
            OriginX = ValueParameter<int>.Create(this, "SiteRoiOriginX", string.Empty, string.Empty, Properties, originX);
            OriginY = ValueParameter<int>.Create(this, "SiteRoiOriginY", string.Empty, string.Empty, Properties, originY);
            Width = ValueParameter<int>.Create(this, "SiteRoiWidth", string.Empty, string.Empty, Properties, width);
            Height = ValueParameter<int>.Create(this, "SiteRoiHeight", string.Empty, string.Empty, Properties, height);
            HostSiteX = ValueParameter<int>.Create(this, "HostSiteX", string.Empty, string.Empty, Properties, hostSiteX);
            HostSiteY = ValueParameter<int>.Create(this, "HostSiteY", string.Empty, string.Empty, Properties, hostSiteY);
        }

        /// <summary>
        /// The copy goes back through the public constructor, so it gets a new GUID and its values
        /// are validated again.
        /// </summary>
        public SiteRoi Clone()
        {
            return new SiteRoi(OriginX.GetValue(),
                OriginY.GetValue(),
                Width.GetValue(),
                Height.GetValue(),
                HostSiteX.GetValue(),
                HostSiteY.GetValue());
        }

        public ValueParameter<int> OriginX { get; private set; }
        public ValueParameter<int> OriginY { get; private set; }
        public ValueParameter<int> Width { get; private set; }
        public ValueParameter<int> Height { get; private set; }
        public ValueParameter<int> HostSiteX { get; private set; }
        public ValueParameter<int> HostSiteY { get; private set; }

        /// <summary>
        /// The origin is ignored here: origin (5, 5) with width 10 and height 0 is still empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return Width.GetValue() == 0 || Height.GetValue() == 0; }
        }

        /// <summary>
        /// The result is a System.Windows.Rect with double coordinates; the host site position is
        /// not included.
        /// </summary>
        public Rect ToRectangle()
        {
            var left = OriginX.GetValue();
            var top = OriginY.GetValue();
            var width = Width.GetValue();
            var height = Height.GetValue();

            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// All six values must match, including the host site, but the GUIDs are not compared, so a
        /// clone is equal to its source.
        /// </summary>
        public bool IsEqualTo(SiteRoi other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.OriginX.GetValue() == OriginX.GetValue() &&
                other.OriginY.GetValue() == OriginY.GetValue() &&
                other.Width.GetValue() == Width.GetValue() &&
                other.Height.GetValue() == Height.GetValue() &&
                other.HostSiteX.GetValue() == HostSiteX.GetValue() &&
                other.HostSiteY.GetValue() == HostSiteY.GetValue();
        }
    }
}

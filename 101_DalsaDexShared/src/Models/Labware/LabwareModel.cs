namespace DalsaDex.Shared.Models.Labware
{
    using System;
    using System.ComponentModel.DataAnnotations;

    using DalsaDex.Shared.Validations;
    using DalsaDex.Shared.Validations.Labware;

    using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

    /// <summary>
    /// Material of the labware
    /// </summary>
    [Serializable]
    public sealed class Material
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Material"/> class.
        /// </summary>
        public Material()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Material"/> class.
        /// </summary>
        /// <param name="id">Material ID.</param>
        /// <param name="name">Material name.</param>
        public Material(string id, string name)
        {
            // The name parameter is stored as Title.
            Id = id;
            Title = name;
        }
    }

    /// <summary>
    /// Category and section counts, each count required and positive.
    /// </summary>
    [Serializable]
    public class RecommendedLabware
    {
        [Required]
        public LabwareCategory Type { get; set; }

        [Required]
        [PositiveNumber("sectionsX", false)]
        public int SectionsX { get; set; }

        [Required]
        [PositiveNumber("sectionsY", false)]
        public int SectionsY { get; set; }
    }

    [Serializable]
    public sealed class LabwareFull
    {
        public Experiment.LabwareModelExp Labware { get; private set; }

        public LabwareType Type { get; private set; }

        /// <summary>
        /// Both the type and the labware are required; a null for either throws.
        /// </summary>
        public LabwareFull(LabwareType type, Experiment.LabwareModelExp labware)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            
            if (labware == null)
            {
                throw new ArgumentNullException("labware");
            }

            Labware = labware;
            Type = type;
        }
    }

    /// <summary>
    /// Labware settings where every field is nullable, so an unset value stays distinct from zero.
    /// </summary>
    [Serializable]
    public class LabwareData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareData" /> class.
        /// </summary>
        public LabwareData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareData" /> class.
        /// </summary>
        /// <param name="labware">
        /// The labware.
        /// </param>
        public LabwareData(LabwareData labware)
        {
            // Copies all fields of the source; a null source throws.
            Type = labware.Type;
            SectionsX = labware.SectionsX;
            SectionsY = labware.SectionsY;
            Freeze = labware.Freeze;
            SlideFrostArea = labware.SlideFrostArea;
        }
        
        public LabwareCategory? Type { get; set; }

        [PositiveNumber("sectionsX", false)]
        public uint? SectionsX { get; set; }

        [PositiveNumber("sectionsY", false)]
        public uint? SectionsY { get; set; }

        [JsonProperty("freeze")]
        public Freeze? Freeze { get; set; }

        [PositiveNumber("frost_area", false)]
        [JsonProperty("frost_area")]
        public decimal? SlideFrostArea { get; set; }
    }

    /// <summary>
    /// Like LabwareData but without freeze and frost area, plus an Id.
    /// </summary>
    [Serializable]
    public class RecentLabware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecentLabware" /> class.
        /// </summary>
        public RecentLabware()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecentLabware" /> class.
        /// </summary>
        /// <param name="labware">
        /// The labware.
        /// </param>
        public RecentLabware(LabwareData labware)
        {
            // Freeze and frost area of the source are not copied.
            Type = labware.Type;
            SectionsX = labware.SectionsX;
            SectionsY = labware.SectionsY;
        }

        public LabwareCategory? Type { get; set; }

        [PositiveNumber("sectionsX", false)]
        public uint? SectionsX { get; set; }

        [PositiveNumber("sectionsY", false)]
        public uint? SectionsY { get; set; }

        public string Id { get; set; }
    }

    /// <summary>
    /// Container type
    /// </summary>
    [Serializable]
    public sealed class LabwareType
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        [JsonProperty("id")]
        public string Id { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; private set; }

        /// <summary>
        /// Gets the category type.
        /// </summary>
        /// <value>The category type.</value>
        [JsonProperty("type")]
        public LabwareCategory Type { get; private set; }

        /// <summary>
        /// Gets or sets the section x.
        /// </summary>
        /// <value>The section x count in container.</value>
        [JsonProperty("sectionX")]
        public uint SectionX { get; set; }

        /// <summary>
        /// Gets or sets the section y.
        /// </summary>
        /// <value>The section y count in container.</value>
        [JsonProperty("sectionY")]
        public uint SectionY { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareType"/> class.
        /// </summary>
        public LabwareType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareType"/> class.
        /// </summary>
        /// <param name="id">Container ID.</param>
        /// <param name="name">Container name.</param>
        /// <param name="type">Category type for ID.</param>
        public LabwareType(string id, string name, LabwareCategory type)
        {
            Id = id;
            Name = name;
            Type = type;
        }
    }

    /// <summary>
    /// A position as whole X and Y values.
    /// </summary>
    [Serializable]
    public struct Position
    {
        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        public int X { get; set; }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        public int Y { get; set; }
    }

    /// <summary>
    /// Container model.
    /// </summary>
    [Serializable]
    [PlateHeightConstraint("height")]
    [PlateLengthConstraint("length")]
    [PlateWidthConstraint("width")]
    [WellDiameterConstraint("cavitySizeWidth")]
    [CavitySizeLengthConstraint("cavitySizeLength")]
    [CavityDistanceConstraint("cavityDistances")]
    public class LabwareModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [JsonProperty("id", Order = 0)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        [JsonProperty("readonly", Order = 1)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the type id.
        /// </summary>
        /// <value>The type id.</value>
        [Required]
        [JsonProperty("typeId", Order = 1)]
        public string TypeId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Required]
        [JsonProperty("name", Order = 2)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the material id.
        /// </summary>
        /// <value>The material id.</value>
        [Required]
        [JsonProperty("materialId", Order = 2)]
        public string MaterialId { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        [JsonProperty(Order = 89)]
        public decimal Height { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        [JsonProperty(Order = 89)]
        public decimal Width { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        [JsonProperty(Order = 89)]
        public decimal Length { get; set; }

        /// <summary>
        /// Gets or sets the plate clearance.
        /// </summary>
        /// <value>The plate clearance.</value>
        [JsonProperty(Order = 89)]
        [PositiveNumber("plateClearance", false)]
        public decimal PlateClearance
        {
            // Derived, not stored: height less cavity depth (zero when null) less bottom
            // thickness; for example 14.5 - 10.9 - 1.2 = 2.4.
            get
            {
                return Height - (CavityDepth ?? 0) - CavityBottomThickness;
            }

            // The setter ignores its value, so JSON and copies can assign it without changing the
            // derived result.
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the cavity first length.
        /// </summary>
        /// <value>The cavity first length.</value>
        [PositiveNumber("cavityFirstLength", false)]
        [JsonProperty(Order = 99)]
        public decimal CavityFirstLength { get; set; }

        /// <summary>
        /// Gets or sets the cavity distance length.
        /// </summary>
        /// <value>The cavity distance length.</value>
        [PositiveNumber("cavityDistanceLength", true)]
        [JsonProperty(Order = 99)]
        public decimal? CavityDistanceLength { get; set; }

        /// <summary>
        /// Gets or sets the cavity distance width.
        /// </summary>
        /// <value>The cavity distance width.</value>
        [PositiveNumber("cavityDistanceWidth", true)]
        [JsonProperty(Order = 99)]
        public decimal? CavityDistanceWidth { get; set; }

        /// <summary>
        /// Gets or sets the cavity first width.
        /// </summary>
        /// <value>The cavity first width.</value>
        [PositiveNumber("cavityFirstWidth", false)]
        [JsonProperty(Order = 99)]
        public decimal CavityFirstWidth { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [cavity shape square].
        /// </summary>
        /// <value><c>true</c> if [cavity shape square]; otherwise, <c>false</c>.</value>
        [JsonProperty(Order = 99)]
        public bool? CavityShapeSquare { get; set; }

        /// <summary>
        /// Gets or sets the cavity bottom thickness.
        /// </summary>
        /// <value>The cavity bottom thickness.</value>
        [PositiveNumber("cavityBottomThickness", false)]
        [JsonProperty(Order = 99)]
        public decimal CavityBottomThickness { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [cavity clear bottom].
        /// </summary>
        /// <value><c>true</c> if [cavity clear bottom]; otherwise, <c>false</c>.</value>
        [JsonProperty(Order = 99)]
        public bool? CavityClearBottom { get; set; }

        /// <summary>
        /// Gets or sets the cavity depth.
        /// </summary>
        /// <value>The cavity depth.</value>
        [PositiveNumber("cavityDepth", true)]
        [JsonProperty(Order = 99)]
        public decimal? CavityDepth { get; set; }

        /// <summary>
        /// Gets or sets the size of the cavity width.
        /// </summary>
        /// <value>The size of the cavity width.</value>
        [PositiveNumber("cavitySizeWidth", true)]
        [JsonProperty(Order = 99)]
        public decimal CavitySizeWidth { get; set; }

        /// <summary>
        /// Gets or sets the size of the cavity length.
        /// </summary>
        /// <value>The size of the cavity length.</value>
        [PositiveNumber("cavitySizeLength", true)]
        [JsonProperty(Order = 99)]
        public decimal? CavitySizeLength { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareModel"/> class.
        /// </summary>
        public LabwareModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabwareModel"/> class.
        /// </summary>
        /// <param name="id">Container ID.</param>
        /// <param name="name">Container name.</param>
        /// <param name="readOnly">Container read only flag.</param>
        /// <param name="typeId">Container type ID.</param>
        public LabwareModel(string id, string name, bool readOnly, string typeId)
        {
            Id = id;
            Name = name;
            ReadOnly = readOnly;
            TypeId = typeId;
        }

        /// <summary>
        /// A null source leaves every field at its default instead of throwing.
        /// </summary>
        public LabwareModel(LabwareModel src)
        {
            if (src == null)
            {
                return;
            }

            Id = src.Id;
            ReadOnly = src.ReadOnly;
            TypeId = src.TypeId;
            Name = src.Name;
            MaterialId = src.MaterialId;
            Height = src.Height;
            Width = src.Width;
            Length = src.Length;
            // Has no effect, since PlateClearance is always derived from height, depth and bottom
            // thickness.
            PlateClearance = src.PlateClearance;
            CavityFirstLength = src.CavityFirstLength;
            CavityDistanceLength = src.CavityDistanceLength;
            CavityDistanceWidth = src.CavityDistanceWidth;
            CavityFirstWidth = src.CavityFirstWidth;
            CavityShapeSquare = src.CavityShapeSquare;
            CavityBottomThickness = src.CavityBottomThickness;
            CavityClearBottom = src.CavityClearBottom;
            CavityDepth = src.CavityDepth;
            CavitySizeWidth = src.CavitySizeWidth;
            CavitySizeLength = src.CavitySizeLength;
        }
    }
}

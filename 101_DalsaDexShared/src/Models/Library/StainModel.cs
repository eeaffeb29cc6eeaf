namespace DalsaDex.Shared.Models.Library
{
    using System;
    using System.ComponentModel.DataAnnotations;

    using Newtonsoft.Json;

    /// <summary>
    /// StainBase model
    /// </summary>
    [Serializable]
    public class StainBaseModel
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataType(DataType.Text)]
        [JsonProperty("name", Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("color", Order = 1)]
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the name of the color.
        /// </summary>
        /// <value>
        /// The name of the color.
        /// </value>
        [DataType(DataType.Text)]
        [JsonProperty("colorName", Order = 1)]
        public string ColorName { get; set; }
    }

    /// <summary>
    /// Stain repository model
    /// </summary>
    [Serializable]
    public class StainRepositoryModel : StainBaseModel
    {
        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("filter", Order = 2)]
        public string Filter { get; set; }

        /// <summary>
        /// Gets or sets the dye.
        /// </summary>
        /// <value>
        /// The dye.
        /// </value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("dye", Order = 3)]
        public string Dye { get; set; }

        /// <summary>
        /// Gets or sets the excitation.
        /// </summary>
        /// <value>
        /// The excitation.
        /// </value>
        [Required]
        [JsonProperty("excitation", Order = 4)]
        public int Excitation { get; set; }

        /// <summary>
        /// Gets or sets the emission.
        /// </summary>
        /// <value>
        /// The emission.
        /// </value>
        [Required]
        [JsonProperty("emission", Order = 5)]
        public int Emission { get; set; }

        /// <summary>
        /// Gets or sets the color of the emission.
        /// </summary>
        /// <value>
        /// The color of the emission.
        /// </value>
        [JsonProperty("emissionColor", Order = 6)]
        public string EmissionColor { get; set; }

        /// <summary>
        /// Gets or sets the name of the emission color.
        /// </summary>
        /// <value>
        /// The name of the emission color.
        /// </value>
        [JsonProperty("emissionColorName", Order = 7)]
        public string EmissionColorName { get; set; }

        /// <summary>
        /// Gets the filter display.
        /// </summary>
        /// <returns>
        /// The filter display value or Filter value.
        /// </returns>
        public string GetFilterDisplay()
        {
            // A display text, once set, overrides Filter; otherwise Filter itself is shown.
            if (!string.IsNullOrEmpty(_filterDisplay))
            {
                return _filterDisplay;
            }

            return Filter;
        }

        /// <summary>
        /// Sets the filter display.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetFilterDisplay(string value)
        {
            // Empty or null values are ignored, so a display text can never be cleared back to
            // Filter through this setter.
            if (!string.IsNullOrEmpty(value))
            {
                _filterDisplay = value;
            }
        }

        /// <summary>
        /// Gets the dye display.
        /// </summary>
        /// <returns>
        /// The dye display value or Dye value.
        /// </returns>
        public string GetDyeDisplay()
        {
            // A display text, once set, overrides Dye; otherwise Dye itself is shown.
            if (!string.IsNullOrEmpty(_dyeDisplay))
            {
                return _dyeDisplay;
            }

            return Dye;
        }

        /// <summary>
        /// Sets the dye display.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetDyeDisplay(string value)
        {
            // Empty or null values are ignored, so a display text can never be cleared back to Dye
            // through this setter.
            if (!string.IsNullOrEmpty(value))
            {
                _dyeDisplay = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is active.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if active value, <c>false</c> if not.
        /// </returns>
        public bool GetIsActive()
        {
            // True unless SetIsActive has turned it off, since the field starts true.
            return _isActive;
        }

        /// <summary>
        /// Sets the isActive.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetIsActive(bool value)
        {
            // The display texts and active flag are private fields with no JSON attribute, so JSON
            // never carries them.
            _isActive = value;
        }

        /// <summary>
        /// Gets or sets the filter display.
        /// </summary>
        /// <value>
        /// The filter display.
        /// </value>
        private string _filterDisplay;

        /// <summary>
        /// Gets or sets the dye display.
        /// </summary>
        /// <value>
        /// The dye display.
        /// </value>
        private string _dyeDisplay;

        /// <summary>
        /// Gets or sets whether this is active.
        /// </summary>
        /// <value>
        /// Is active
        /// </value>
        private bool _isActive = true;

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="StainRepositoryModel"/> class.
        /// </summary>
        public StainRepositoryModel()
        {
        }

        /// <summary>
        /// Copies the specified rep.
        /// </summary>
        /// <param name="rep">The repository model.</param>
        public void Copy(StainRepositoryModel rep)
        {
            // Copies only the public data; the display texts and the active flag of this instance
            // are kept.
            Name = rep.Name;
            Filter = rep.Filter;
            Dye = rep.Dye;
            Color = rep.Color;
            ColorName = rep.ColorName;
            Excitation = rep.Excitation;
            Emission = rep.Emission;
            EmissionColor = rep.EmissionColor;
            EmissionColorName = rep.EmissionColorName;
        }
    }

    /// <summary>
    /// Stain device model
    /// </summary>
    [Serializable]
    public class StainDeviceModel : StainBaseModel
    {
        /// <summary>
        /// Gets or sets the color of the emission.
        /// </summary>
        /// <value>
        /// The color of the emission.
        /// </value>
        [JsonProperty("emissionColor", Order = 1)]
        public string EmissionColor { get; set; }

        /// <summary>
        /// Gets or sets the name of the emission color.
        /// </summary>
        /// <value>
        /// The name of the emission color.
        /// </value>
        [JsonProperty("emissionColorName", Order = 1)]
        public string EmissionColorName { get; set; }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("filterDisplay", Order = 1)]
        public string FilterDisplay { get; set; }

        /// <summary>
        /// Gets or sets the dye.
        /// </summary>
        /// <value>
        /// The dye.
        /// </value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("dyeDisplay", Order = 1)]
        public string DyeDisplay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if active; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("active", Order = 5)]
        public bool Active { get; set; }

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="StainDeviceModel"/> class.
        /// </summary>
        public StainDeviceModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StainDeviceModel"/> class.
        /// </summary>
        /// <param name="rep">Repository stain.</param>
        public StainDeviceModel(StainRepositoryModel rep)
        {
            // Takes the display texts, falling back to Filter and Dye, and the active flag from
            // the repository stain.
            Name = rep.Name;
            Color = rep.Color;
            ColorName = rep.ColorName;
            FilterDisplay = rep.GetFilterDisplay();
            DyeDisplay = rep.GetDyeDisplay();
            Active = rep.GetIsActive();
            EmissionColor = rep.EmissionColor;
            EmissionColorName = rep.EmissionColorName;
        }
    }

    /// <summary>
    /// The stain properties
    /// </summary>
    [Serializable]
    public class StainProperties
    {
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        [JsonProperty("color", Order = 1)]
        public ColorModel Color { get; set; }
        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        [DataType(DataType.Text)]
        [JsonProperty("filter", Order = 2)]
        public string Filter { get; set; }
        /// <summary>
        /// Gets or sets the dye.
        /// </summary>
        /// <value>
        /// The dye.
        /// </value>
        [DataType(DataType.Text)]
        [JsonProperty("dye", Order = 3)]
        public string Dye { get; set; }
    }

    /// <summary>
    /// The stain ui model
    /// </summary>
    [Serializable]
    public class StainUiModel
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("name", Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the excitation.
        /// </summary>
        /// <value>
        /// The excitation.
        /// </value>
        [Required]
        [JsonProperty("excitation", Order = 4)]
        public int Excitation { get; set; }

        /// <summary>
        /// Gets or sets the emission.
        /// </summary>
        /// <value>
        /// The emission.
        /// </value>
        [Required]
        [JsonProperty("emission", Order = 5)]
        public int Emission { get; set; }

        /// <summary>
        /// Gets or sets the color of the emission.
        /// </summary>
        /// <value>
        /// The color of the emission.
        /// </value>
        [JsonProperty("emissionColor", Order = 6)]
        public string EmissionColor { get; set; }

        /// <summary>
        /// Gets or sets the name of the emission color.
        /// </summary>
        /// <value>
        /// The name of the emission color.
        /// </value>
        [JsonProperty("emissionColorName", Order = 7)]
        public string EmissionColorName { get; set; }

        /// <summary>
        /// Gets or sets the original.
        /// </summary>
        /// <value>
        /// The original.
        /// </value>
        [JsonProperty("original", Order = 5)]
        public StainProperties Original { get; set; }

        /// <summary>
        /// Gets or sets the current.
        /// </summary>
        /// <value>
        /// The current.
        /// </value>
        [JsonProperty("current", Order = 5)]
        public StainProperties Current { get; set; }

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="StainUiModel"/> class.
        /// </summary>
        public StainUiModel()
        {
            // Both property sets are created so JSON or callers can fill them without null checks.
            Original = new StainProperties();
            Current = new StainProperties();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StainUiModel"/> class.
        /// </summary>
        /// <param name="rep">The repository model.</param>
        public StainUiModel(StainRepositoryModel rep)
        {
            // Copies the public data of the repository stain; its display texts and active flag
            // are not used here.
            Name = rep.Name;
            Excitation = rep.Excitation;
            Emission = rep.Emission;
            EmissionColor = rep.EmissionColor;
            EmissionColorName = rep.EmissionColorName;

            // Original and Current get separate objects with equal values, so editing Current
            // leaves Original as it was.
            Original = new StainProperties
            {
                Color = new ColorModel(rep.ColorName, rep.Color),
                Dye = rep.Dye,
                Filter = rep.Filter
            };

            Current = new StainProperties
            {
                Color = new ColorModel(rep.ColorName, rep.Color),
                Dye = rep.Dye,
                Filter = rep.Filter
            };
        }
    }

    /// <summary>
    /// The extended stain properties.
    /// </summary>
    [Serializable]
    public class ExtendedStainProperties : StainProperties
    {
        /// <summary>
        /// Gets or sets the excitation.
        /// </summary>
        /// <value>
        /// The excitation.
        /// </value>
        public int Excitation { get; set; }

        /// <summary>
        /// Gets or sets the emission.
        /// </summary>
        /// <value>
        /// The emission.
        /// </value>
        public int Emission { get; set; }

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="ExtendedStainProperties"/> class.
        /// </summary>
        public ExtendedStainProperties()
        {
            // Color is created empty so Name and Code can be set without a null check.
            Color = new ColorModel();
        }
    }

    /// <summary>
    /// Tl Repository Model
    /// </summary>
    [Serializable]
    public class TlRepositoryModel
    {

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [JsonProperty("name", Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        [JsonProperty("color", Order = 2)]
        public string Color { get; set; }

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="TlRepositoryModel"/> class.
        /// </summary>
        public TlRepositoryModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TlRepositoryModel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="color">The color.</param>
        public TlRepositoryModel(string name, string color)
        {
            // Name and colour as kept in the repository.
            Name = name;
            Color = color;
        }
    }

    /// <summary>
    /// The transmitted light model for device.
    /// </summary>
    [Serializable]
    public class TlDeviceModel
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [JsonProperty("name", Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Сolor.
        /// </summary>
        /// <value>
        /// The Сolor.
        /// </value>
        [JsonProperty("color", Order = 10)]
        public string Сolor { get; set; }

        /// <summary>
        /// Gets or sets whether this is active.
        /// </summary>
        [JsonProperty("active", Order = 20)]
        public bool Active { get; set; }

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="TlDeviceModel"/> class.
        /// </summary>
        public TlDeviceModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TlDeviceModel"/> class.
        /// </summary>
        /// <param name="rep">
        /// Repository stain.
        /// </param>
        public TlDeviceModel(TlRepositoryModel rep)
        {
            // A device entry made from the repository always starts active.
            Name = rep.Name;
            // This property name is spelled with a non-Latin first letter; use it as written.
            Сolor = rep.Color;
            Active = true;
        }
    }
}

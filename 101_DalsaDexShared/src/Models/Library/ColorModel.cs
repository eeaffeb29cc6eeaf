namespace DalsaDex.Shared.Models.Library
{
    using System;
    using System.ComponentModel.DataAnnotations;

    using Newtonsoft.Json;

    /// <summary>
    /// The model of color.
    /// </summary>
    [Serializable]
    public class ColorModel
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("name", Order = 1)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        [Required]
        [DataType(DataType.Text)]
        [JsonProperty("code", Order = 2)]
        public string Code { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorModel"/> class.
        /// </summary>
        public ColorModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorModel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="code">The code.</param>
        public ColorModel(string name, string code)
        {
            // Name is the readable label and Code the colour value; both are required on
            // validation.
            Name = name;
            Code = code;
        }
    }
}

namespace DalsaDex.Shared.Models.Library
{
    using System;

    /// <summary>
    /// The autofocus range model.
    /// </summary>
    [Serializable]
    public class AutofocusRangeModel
    {

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// NOTE: THIS CONSTRUCTOR IS USED BY JSON, DO NOT DELETE IT
        /// Initializes a new instance of the <see cref="AutofocusRangeModel"/> class.
        /// </summary>
        public AutofocusRangeModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutofocusRangeModel"/> class.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public AutofocusRangeModel(string key, string value)
        {
            // The key becomes the identifier and the value the displayed title.
            Id = key;
            Title = value;
        }
    }
}

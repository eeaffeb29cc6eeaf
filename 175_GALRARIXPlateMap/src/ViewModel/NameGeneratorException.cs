namespace GALRARIX.PlateMap.ViewModel
{
    using System;

    /// NameGeneratorException
    /// Class used to notify special cases when generating names, example: sample or group properties missing
    public class NameGeneratorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NameGeneratorException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public NameGeneratorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NameGeneratorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public NameGeneratorException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

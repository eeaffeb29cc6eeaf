using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using GALRARIX.Utilities;
using SoftMaxPro.Utilities.NumberFormatting;

namespace SoftMaxPro.ViewController.DisplayModel
{
    /// <summary>
    /// This class will keep the display settings of the Raw data.
    /// </summary>
    public class RawDataOptions : IDeepCloneable<RawDataOptions>, INumberToStringConfigurationContainer
    {
        /// <summary>
        /// The configuration is created here so that DeepClone can call DeepClone on it without a
        /// null check.
        /// </summary>
        public RawDataOptions()
        {
            FormatingConfiguration = new NumberToStringConfiguration();
            FormatingName = string.Empty;
        }

        public bool IsWithReducedNumberSelected { get; set; }

        /// <summary>
        /// Gets or sets Formating name
        /// </summary>
        public string FormatingName { get; set; }

        /// <summary>
        /// Gets or sets Formating Configuration
        /// </summary>
        public NumberToStringConfiguration FormatingConfiguration { get; set; }
    
        public override int GetHashCode()
        {
            // Hashes only the flag, which is also the only field Equals compares.
            return IsWithReducedNumberSelected ? 0 : 1;
        }

        /// <summary>
        /// Create a deep clone of the object.
        /// </summary>
        /// <returns>A deep clone of the object.</returns>
        public virtual RawDataOptions DeepClone()
        {
            var result = new RawDataOptions();
            result.IsWithReducedNumberSelected = this.IsWithReducedNumberSelected;
            // The configuration is cloned so the copy and the source never share it.
            result.FormatingConfiguration = this.FormatingConfiguration.DeepClone();
            result.FormatingName = this.FormatingName;
            return result;
        }

        public override bool Equals(object obj)
        {
            var rdso = obj as RawDataOptions;
            if (rdso == null)
                return false;

            // Formatting name and configuration take no part in equality, so two options that
            // differ only in formatting compare equal.
            return this.IsWithReducedNumberSelected == rdso.IsWithReducedNumberSelected;
        }
    }
}

using System;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;

namespace SoftMaxPro.Utilities.NumberFormatting
{
	/// <summary>
	/// Provides base class for sofmaxpro's number to string converters.
	/// </summary>
	public abstract class DocumentModelNumberToStringConverterBase : NumberToStringConverterBase, IDocumentModelNumberToStringConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentModelNumberToStringConverterBase"/> class.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
        protected DocumentModelNumberToStringConverterBase(NumberToStringConfiguration configuration)
			: base(configuration)
		{
			// The abstract builder runs here, inside the base constructor and before any derived
			// constructor body. An override may rely only on Configuration and on fields set by
			// initializers.
			SyncToModel();
		}

		/// <summary>
		/// Gets the representative number format.
		/// </summary>
		/// <returns></returns>
		public DocumentModelInterface.NumberFormatBase GetRepresentativeNumberFormat()
		{
			return _format;
		}

		/// <summary>
		/// Syncs to model.
		/// </summary>
		protected void SyncToModel()
		{
			_format = BuildNumberFormater(Configuration);
		}

		/// <summary>
		/// Converts the value to String.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>value as string</returns>
		public override String Convert(Double value)
		{
			return _format.GetStringRepresentationOf(value);
		}

        /// <summary>
        /// Called when [configuration changed].
        /// </summary>
        protected override void OnConfigurationChanged()
		{
			base.OnConfigurationChanged();
			// The format is rebuilt after the base handler has run. Convert and
			// GetRepresentativeNumberFormat both read the cached format, so it must follow every
			// configuration change.
			SyncToModel();
		}

		#region private fields

		private DocumentModelWrapper.NumberFormat _format;

		#endregion

		#region protected overridables
		protected abstract DocumentModelWrapper.NumberFormat BuildNumberFormater(NumberToStringConfiguration configuration);

		#endregion
	}
}

/*
 * Read-only binding surface over a Cartridge. Most properties forward straight to the cartridge,
 * while Labels flattens its filter sets into display strings. EEPROMVersion is the only value that
 * does not come from the cartridge and is set from outside.
 */
namespace SoftMaxPro.ParadigmPlugIn.UserInterface
{
	using System.Collections.Generic;
	using Apex.Device.Cartridges;
	using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

	public class CartridgeInfoViewModel : NotifyPropertyChanged
	{
		#region Data

		private readonly Cartridge mCart;

		#endregion Data

		#region Con

		/// <summary>
		/// Instantiate a new instance of the CartridgeInfoViewModel class.
		/// </summary>
		public CartridgeInfoViewModel(Cartridge cart)
		{
			mCart = cart;
		}

		#endregion Con

		#region Properties
		/// <summary>
		/// ModelName and Alias both return the cartridge's Alias.
		/// </summary>
		public string ModelName => mCart.Alias;

		public string SerialNumber => mCart.SerialNr;

		public int Version => mCart.Version;

		public string EEPROMVersion { get; set; }

		public string TypeNumber => mCart.Type.ToString();

		public string Alias => mCart.Alias;

		public int NrOfChannels => mCart.NrOfChannels;
		
		/// <summary>
		/// The list is rebuilt on every get. For example, a filter set "FS1" with labels "A" and
		/// "B" gives "FS1 - A B ", with a trailing space.
		/// </summary>
		public List<string> Labels
		{
			get
			{
				var labelsText = new List<string>();
				foreach (var fs in mCart.FilterSets)
				{
					var labelText = fs.Name;
					labelText += " - ";
					foreach (var lb in fs.Labels)
					{
						labelText += lb+" ";
					}
					labelsText.Add(labelText);
				}
				return labelsText;
			}
		}
		#endregion Properties
	}
}

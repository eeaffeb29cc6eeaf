using System;
using System.Collections.Generic;
using System.Linq;
namespace GALRARIX.DeviceInterface
{
	/// <summary>
	/// An instrument may have different versions that contain different hardware,
	/// but are still controlled by the same software.
	/// DescriptorBuilder is used to link a <see cref="IInstrumentDescriptor"/> with a <see cref="IDeviceModel"/> 	
	/// </summary>
	public sealed class DescriptorBuilder
	{
		/// <summary>
		/// Creates a DescriptorBuilder.
		/// </summary>
		/// <param name="descriptor">Instrument descriptor</param>
		/// <param name="build">Function used to create a <see cref="IDeviceModel"/></param>
		public DescriptorBuilder(IInstrumentDescriptor descriptor, Func<IDeviceModel> build)
		{
			// Neither argument is checked for null. A null build function only fails when a reader
			// model is generated for this descriptor.
			Build = build;
			Descriptor = descriptor;
		}

		/// <summary>
		/// Creates a reader model
		/// </summary>
		internal Func<IDeviceModel> Build { get; private set; }

		/// <summary>
		/// Instrument descriptor
		/// </summary>
		internal IInstrumentDescriptor Descriptor { get; private set; }
	}

	/// <summary>
	/// An instrument plugin may support more than one ReaderModel and thus more than one InstrumentDescriptor.
    /// This class is a default instrument plugin for the supported reader models.
    /// The reader models are supplied in the constructor
	/// </summary>
    /// <seealso cref="IReaderModelPlugin" />
    public sealed class ReaderModelPlugin : IReaderModelPlugin
	{
		/// <summary>
		/// The keys are matched with the descriptor's own Equals and GetHashCode.
		/// InstrumentDescription does not override these, so lookups only succeed with the same
		/// descriptor instance that was registered.
		/// </summary>
		private readonly Dictionary<IInstrumentDescriptor, Func<IDeviceModel>> _aspects;


		/// <summary>
		/// Creates a plugin with several aspects
		/// </summary>
		/// <param name="aspects">ReaderModels and instrument descriptors supported by this plugin</param>
		public ReaderModelPlugin(ICollection<DescriptorBuilder> aspects)
		{
			if (aspects == null)
			{
				throw new ArgumentNullException(nameof(aspects));
			}
			// At least one descriptor is required, so a plugin never reports an empty list of
			// supported models.
			if (aspects.Count < 1)
			{
				throw new ArgumentException("aspect needs to contain at least one element");
			}

			// ToDictionary throws ArgumentException if two builders share an equal descriptor. It
			// throws ArgumentNullException if a descriptor is null, and NullReferenceException if
			// an element of the collection is null.
			_aspects = aspects.ToDictionary(a => a.Descriptor, a => a.Build);
		}

		/// <summary>
		/// Creates a one aspect plugin
		/// </summary>
		/// <param name="aspect">ReaderModels and instrument descriptors supported by this plugin</param>
		public ReaderModelPlugin(DescriptorBuilder aspect) : this(new[] { aspect })
		{			
		}
		

		/// <summary>
		/// Returns a collection of supported reader models
		/// </summary>
		/// <returns>Collection of reader models</returns>
		public ICollection<IInstrumentDescriptor> GetSupportedReaderModels()
		{
            // Returns the live key collection of the dictionary. Callers that try to add or remove
            // items get NotSupportedException.
            return _aspects.Keys;
		}

		/// <summary>
		/// Generates a new instance of an IDeviceModel
		/// </summary>
		/// <param name="instrumentDescriptor">Instrument descriptor to create reader model for</param>
		/// <returns>Generated reader model</returns>
		public IDeviceModel GenerateReaderModelBase(IInstrumentDescriptor instrumentDescriptor)
		{
			if (instrumentDescriptor == null)
			{
				throw new ArgumentNullException(nameof(instrumentDescriptor));
			}

			Func<IDeviceModel> func;
            if (_aspects.TryGetValue(instrumentDescriptor, out func))
            {
                // Each call runs the build function again, so every call normally gives a new
                // reader model.
                return func.Invoke();
            }

            // A descriptor this plugin does not know about returns null instead of throwing, so
            // callers must check the result.
            return null;
	        }
	}
}

namespace SoftMaxPro.DataPersistence
{
    using GALRARIX.CommonComponents.ReaderWriter;
    using System.Xml;
    using System.Xml.Serialization;

    /// <exclude />
    [XmlTypeAttribute("SerializableWellData")]
    public class SerializableWellDataInfo : SerializableObject
    {
        private int mNumberOfWavelengths;
        private double[] mTimeOrigins;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializableWellDataInfo()
        {
            // mTimeOrigins stays null until NumberOfWavelengths is assigned, so GetTimeOrigin
            // before that throws.
            this.mNumberOfWavelengths = 0;
        }

        /// <summary>
        /// Gets or sets Name of well data.
        /// </summary>
        [XmlAttribute()]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets row for well.
        /// </summary>
        [XmlAttribute()]
        public int Row
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets col for well.
        /// </summary>
        [XmlAttribute()]
        public int Col
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets masked state of well.
        /// </summary>
        [XmlAttribute()]
        public bool IsMasked
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets reduced value of well.
        /// </summary>
        [XmlAttribute()]
        public string ReducedValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets normalized raw value of well.
        /// </summary>
        [XmlAttribute()]
        public string NormalizedRawValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the reference global timestamp (in minutes).
        /// </summary>
        public double ReferenceTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the index of the reference reading in the list of all available readings for this well.
        /// </summary>
        public int ReferenceTimeIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of wavelengths
        /// </summary>
        public int NumberOfWavelengths
        {
            get
            {
                return this.mNumberOfWavelengths;
            }
            set
            {
                // Saves number of wavelengths
                this.mNumberOfWavelengths = value;

                // Determines well array size based on number of wavelengths & re-sizes
                this.mTimeOrigins = new double[this.mNumberOfWavelengths];
            }
        }

        /// <summary>
        /// Gets the global timestamp (in minutes) for the specified wavelength index.
        /// </summary>
        /// <param name="wavelengthIndex">The index of the wavelength.</param>
        /// <returns>The timestamp (in minutes).</returns>
        public double GetTimeOrigin(int wavelengthIndex)
        {
            return this.mTimeOrigins[wavelengthIndex];
        }

        /// <summary>
        /// Sets the timestamp for the specified wavelength index.
        /// </summary>
        /// <param name="wavelengthIndex">The index of the wavelength.</param>
        /// <param name="timeOrigin">The timestamp to set.</param>
        public void SetTimeOrigin(int wavelengthIndex, double timeOrigin)
        {
            // Indexes at or past the count are ignored silently, while GetTimeOrigin throws for
            // them; a negative index still throws.
            if (wavelengthIndex < this.mNumberOfWavelengths)
            {
                this.mTimeOrigins[wavelengthIndex] = timeOrigin;
            }
        }

        /// <summary>
        /// Serializer
        /// </summary>
        /// <param name="sectionWriter">writer object of type ISectionWriter</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Serialize always writes the newest layout without Name, matching the Deserialize
            // branches for versions above 60001 and at least 60542.
            sectionWriter.WriteItem(this.Row); // 4 bytes
            sectionWriter.WriteItem(this.Col); // 4 bytes
            sectionWriter.WriteItem(this.IsMasked); // 1 byte

            sectionWriter.WriteItem(this.ReducedValue);
            sectionWriter.WriteItem(this.NormalizedRawValue);

            sectionWriter.WriteItem(this.ReferenceTime); // 8 bytes
            sectionWriter.WriteItem(this.ReferenceTimeIndex); // 4 bytes
            sectionWriter.WriteItem(this.NumberOfWavelengths); // 4 bytes

            // One double follows per wavelength, so 3 wavelengths add 3 items after the count.
            for (int i = 0; i < this.NumberOfWavelengths; i++)
            {
                sectionWriter.WriteItem(this.mTimeOrigins[i]); // 8 bytes
            }
        }

        /// <summary>
        /// Deserializer
        /// </summary>
        /// <param name="sectionReader">reader object of type ISectionReader</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The file-format version of this section selects which field layout is read; each
            // branch must consume items in exactly the order a writer of that version produced
            // them, since GetNext advances a shared cursor.
            int version = sectionReader.GetSectionObject().Version;

            // Only versions up to 60001 lead with a Name item; later ones start directly with Row.
            if (version > 60001)
            {
                this.Row = sectionReader.GetFirst().ReadItem<int>(); // 4 bytes

                this.Col = sectionReader.GetNext().ReadItem<int>(); // 4 bytes
                this.IsMasked = sectionReader.GetNext().ReadItem<bool>(); // 1 byte

                this.ReducedValue = sectionReader.GetNext().ReadItem<string>();
                this.NormalizedRawValue = sectionReader.GetNext().ReadItem<string>();
            }
            else
            {
                // Dummy read, Name is not used anymore
                sectionReader.GetFirst().ReadItem<string>();

                this.Row = sectionReader.GetNext().ReadItem<int>(); // 4 bytes

                this.Col = sectionReader.GetNext().ReadItem<int>(); // 4 bytes
                this.IsMasked = sectionReader.GetNext().ReadItem<bool>(); // 1 byte

                this.ReducedValue = sectionReader.GetNext().ReadItem<string>();
                this.NormalizedRawValue = sectionReader.GetNext().ReadItem<string>();
            }

            // Versions below 60542 carry no ReferenceTime and no per-wavelength origins, so those
            // stay at their defaults: ReferenceTime 0 and, if NumberOfWavelengths was read,
            // origins all 0.
            if (version < 60542)
            {
                if (version >= 60521)
                {
                    // One time kinetics data
                    sectionReader.GetNext().ReadBytes();

                    this.ReferenceTimeIndex = sectionReader.GetNext().ReadItem<int>(); // 4 bytes
                }

                if (version >= 60541)
                {
                    this.NumberOfWavelengths = sectionReader.GetNext().ReadItem<int>(); // 4 bytes
                    // This byte block follows the wavelength count in these versions and is
                    // skipped, so mTimeOrigins keeps the zeros from the resize.
                    sectionReader.GetNext().ReadBytes();
                }
            }
            else
            {
                this.ReferenceTime = sectionReader.GetNext().ReadItem<double>(); // 8 bytes
                this.ReferenceTimeIndex = sectionReader.GetNext().ReadItem<int>(); // 4 bytes
                this.NumberOfWavelengths = sectionReader.GetNext().ReadItem<int>(); // 4 bytes

                // The setter above has just reallocated mTimeOrigins to this count, so the loop
                // indexes stay in range; a count of 0 reads no origins.
                for (int i = 0; i < this.NumberOfWavelengths; i++)
                {
                    this.mTimeOrigins[i] = sectionReader.GetNext().ReadItem<double>(); // 8 bytes
                }
            }

            return true;
        }
    }
}

using System;
using System.Globalization;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.ErrorHandlingInterface; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Utilities;
// using GALRARIX.SoftMaxPro.PlateUtilities; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReadersCommon.Properties;
using SoftMaxPro.Utilities;
using SoftMaxPro.PlateLibrary;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Container for PlateDescriptor
    /// </summary>
    public class PlateDescriptor : IDisplayableSetting, ISettingsCompatibility, ICloneable
    {
        #region Member Variables
        private Microplate mMicroplate;
        /// <summary>
        /// A 96-well plate is looked up when no size is given.
        /// </summary>
        private const int defaultPlate = 96;
        public const string DefaultMicroPlateGroup = "MultimodeGroup";
        // Divide by 1000 in the get accessors as the plate library should be also updated.
        private const int mmfactor = 1000;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PlateDescriptor class.
        /// </summary>
        public PlateDescriptor()
        {
            // The library lookup throws if no plate of the default size is found, so construction
            // can fail.
            LoadPlateDescriptor(defaultPlate, DefaultMicroPlateGroup);
        }

        /// <summary>
        /// Constructor for the PlateDescriptor.
        /// </summary>
        /// <param name="microplateGroup">The microplate group.</param>
        public PlateDescriptor(string microplateGroup)
        {
            LoadPlateDescriptor(defaultPlate, microplateGroup);
        }

        /// <overloads>
        /// Initializes a new instance of the PlateDescriptor class.
        /// </overloads>
        /// <summary>
        /// PlateDescriptor constructor.
        /// </summary>
        /// <param name="plateSize">Size of the plate.</param>
        /// <param name="microplateGroup">The microplate group.</param>
        public PlateDescriptor(int plateSize, string microplateGroup)
        {
            LoadPlateDescriptor(plateSize, microplateGroup);
        }

        /// <summary>
        /// Constructor for the PlateDescriptor.
        /// </summary>
        /// <param name="plateSize">Size of the plate.</param>
        public PlateDescriptor(int plateSize)
        {
            LoadPlateDescriptor(plateSize, DefaultMicroPlateGroup);
        }

        /// <summary>
        /// Loads the plate descriptor.
        /// </summary>
        /// <param name="plateName">Name of the plate.</param>
        /// <param name="groupName">Name of the group.</param>
        public void LoadPlateDescriptor(string plateName, string groupName)
        {
            // Unlike the size-based loader, a failed name lookup leaves the current plate in place
            // instead of throwing.
            Microplate microplate = MaxlineSettings.PlateLibrary.GetFirstPlateInfo(plateName, groupName);
            if (null != microplate)
            {
                Microplate = microplate;
            }
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="originalObject">PlateDescriptor to copy</param>
        public PlateDescriptor(PlateDescriptor originalObject)
        {
            // With no source plate the copy keeps Microplate null, and the dimension getters will
            // then throw if called.
            if (originalObject.Microplate == null)
            {
                return;
            }
            
            // A new Microplate is filled from the source so the copy does not share the plate
            // object with the original.
            Microplate = new Microplate();
            Microplate.CopyFrom(originalObject.Microplate);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the microplate information.
        /// </summary>
        /// <value>The microplate.</value>
        public Microplate Microplate
        {
            get { return mMicroplate; }
            set { mMicroplate = value; }
        }

        /// <summary>
        /// Gets the number of rows in plate.
        /// </summary>
        /// <value>The number of rows.</value>
        [XmlAttribute]
        public int NumberOfRows
        {
            // Every dimension getter reads through mMicroplate and needs a loaded plate.
            get { return mMicroplate.PlateSpecification.NumberOfRows; }
        }

        /// <summary>
        /// Gets the number of columns in plate
        /// </summary>
        /// <value>The number of cols.</value>
        [XmlAttribute]
        public int NumberOfCols
        {
            get { return mMicroplate.PlateSpecification.NumberOfColumns; }
        }

        /// <summary>
        /// Gets the total number of the wells.
        /// </summary>
        /// <value>The number of wells.</value>
        [XmlIgnore]
        public int NumberOfWells
        {
            get { return mMicroplate.PlateSpecification.NumberOfWells; }
        }

        /// <summary>
        /// Gets the X coordinate of the center of first well.
        /// </summary>
        /// <value>The center of first well X.</value> 
        public double CenterOfFirstWellX
        {
            // Library values are divided by 1000 here; for example a stored 14380 is returned as
            // 14.38. The division is in double because the specification value is not truncated to
            // int first only if it is already a floating type.
            get { return (mMicroplate.PlateSpecification.CenterOfFirstWellX / mmfactor); }
        }

        /// <summary>
        /// Gets the Y coordinate of the center of first well.
        /// </summary>
        /// <value>The center of first well Y.</value>
        public double CenterOfFirstWellY
        {
            get { return (mMicroplate.PlateSpecification.CenterOfFirstWellY / mmfactor); }
        }

        /// <summary>
        /// Gets the distance between wells in X.
        /// </summary>
        /// <value>The distance between wells X.</value>
        public double DistanceBetweenWellsX
        {
            get { return (mMicroplate.PlateSpecification.DistanceBetweenWellsX / mmfactor); }
        }

        /// <summary>
        /// Gets the distance between wells in Y.
        /// </summary>
        /// <value>The distance between wells Y.</value>
        public double DistanceBetweenWellsY
        {
            get { return (mMicroplate.PlateSpecification.DistanceBetweenWellsY / mmfactor); }
        }

        /// <summary>
        /// Gets the thickness of well bottom.
        /// </summary>
        /// <value>The well bottom thickness.</value>
        public double WellBottomThickness
        {
            get { return (mMicroplate.PlateSpecification.WellBottomThickness / mmfactor); }
        }

        /// <summary>
        /// Gets the diameter of well.
        /// </summary>
        /// <value>The diameter of well.</value>
        public double WellDiameter
        {
            get { return (mMicroplate.PlateSpecification.WellDiameter / mmfactor); }
        }

        #endregion

        #region ISettingsCompatibility Implementation

        /// <summary>
        /// Determines whether two PlateDescriptors are compatible.
        /// </summary>
        /// <param name="inSettings">The in settings.</param>
        /// <returns><c>true</c> if two PlateDescriptors are compatible; otherwise, <c>false</c>.</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            // Even if the two plates are of the same type, they could have different name.
            // Therefore only the type is compared.

            if (inSettings.GetType() == typeof(PlateDescriptor))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copy from the other plate descriptor.
        /// </summary>
        /// <param name="inSettings">Other plate descriptor object.</param>
        public void CopyFrom(object inSettings)
        {
            PlateDescriptor otherPlate = inSettings as PlateDescriptor;
            if (null == otherPlate)
            {
                return;
            }

            // This copies into the existing plate object, so it requires this instance to already
            // hold a Microplate.
            mMicroplate.CopyFrom(otherPlate.mMicroplate);
        }

        /// <summary>
        /// Loads the plate descriptor.
        /// </summary>
        /// <param name="plateSize">Size of the plate.</param>
        /// <param name="microplateGroup">Microplate group.</param>
        private void LoadPlateDescriptor(int plateSize, string microplateGroup)
        {
            // Plates of the requested size are looked up in the given group.
            var plates = MaxlineSettings.PlateLibrary.GetPlates(plateSize, microplateGroup);

            if (plates == null || plates.Count == 0)
            {
                throw new InvalidOperationException("Plate of this Group not found");
            }
            // The first plate of the requested size in the group becomes the current plate.
            Microplate = plates[0];
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Determines whether two objects are the same.
        /// </summary>
        /// <param name="obj">The PlateDescriptor obj to compare.</param>
        /// <returns><c>true</c> if two PlateDescriptors are the same; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (!BasicEquality.AreSameTypeCompare(this, obj))
            {
                return false;
            }
            var otherPlateDescriptor = (PlateDescriptor)obj;
            // Two descriptors without a plate are equal; one with and one without are not.
            if (Microplate == null && otherPlateDescriptor.Microplate == null)
            {
                return true;
            }
            if (Microplate != null && otherPlateDescriptor.Microplate == null)
            {
                return false;
            }
            if (Microplate == null && otherPlateDescriptor.Microplate != null)
            {
                return false;
            }
            return mMicroplate.Equals(otherPlateDescriptor.Microplate);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. GetHashCode is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // Throws when no plate is loaded, even though Equals accepts that case.
            return mMicroplate.GetHashCode();
        }

        /// <summary>
        /// Provides the string conversion for a plate descriptor object.
        /// </summary>
        /// <returns>A System.String object representation for the plate descriptor settings.</returns>
        public override string ToString()
        {
            // The text form is the well count only, for example "96" for a 96-well plate,
            // formatted independent of the current culture.
            return mMicroplate.PlateSpecification.NumberOfWells.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones an existing PlateSettings object.
        /// </summary>
        /// <returns>Copy of the original object.</returns>
        public virtual object Clone()
        {
            return new PlateDescriptor(this);
        }

        #endregion

        /// <summary>
        /// Confirms if the already loaded ExistingMicroplate is compatible
        /// </summary>
        /// <param name="microplateGroup">Group to which the Microplate belongs</param>
        /// <returns>True if the Microplate  is compatible</returns>
        public bool IsExistingMicroplateCompatible(string microplateGroup)
        {
            // Get the microplate from the library
            Microplate libMicroplate = MaxlineSettings.PlateLibrary.GetFirstPlateInfo(
                                            mMicroplate.MicroplateName, microplateGroup);
            // In Mutimode the well height is excluded during the configuration compare.
            mMicroplate.PlateSpecification.MaskPlateHeight = true;

            // Check the common settings are same and return
            //false if one of the categories don't
            if (libMicroplate == null || !libMicroplate.Equals(mMicroplate))
            {
                // A plate missing from the given group, or differing from its library entry apart
                // from height, is treated as incompatible.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is existing read area settings compatible with] [the specified area settings].
        /// </summary>
        /// <param name="areaSettings">The area settings.</param>
        /// <returns></returns>
        public bool IsExistingReadAreaSettingsCompatible(ReadAreaSettings areaSettings)
        {
            // Check that the rows and columns does not exceed the plate bounds.
            foreach (RowColumnBase rowColumn in areaSettings.SelectedRowColumns)
            {
                // Indices are zero-based, so an index equal to the row or column count is already
                // outside the plate; for 8 rows, RowIndex 8 fails.
                if ((rowColumn.ColumnIndex >= Microplate.PlateSpecification.NumberOfColumns) ||
                    (rowColumn.RowIndex >= Microplate.PlateSpecification.NumberOfRows))
                {
                    return false;
                }
            }

            return true;
        }

        #region IDisplayableSetting Members

        public override string DisplayName
        {
            get { return Resources.PlateType; }
        }

        public override Type GetUIClassType()
        {
            return typeof(PlateDescriptorUI);
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // A missing plate shows as an empty name rather than failing the summary.
                string microplateName = ((Microplate != null) ?
                                                Microplate.MicroplateName : string.Empty);
                var summary = new ParameterSuite(Resources.PlateTypeKey)
                                { DisplayName = Resources.PlateType, IsVisible = false };

                var plateTypeParam = new ValueParameter(null, Resources.PlateTypeDetail,
                                                            microplateName, string.Empty, string.Empty);
                summary.AddParameter(plateTypeParam);

                return summary;
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Serializes the plate descriptor to the specified section writer.
        /// </summary>
        /// <param name="sectionWriter">Section of file to serialize to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, Microplate, "Microplate");
        }

        /// <summary>
        /// Deserializes the plate descriptor from the specified section reader.
        /// </summary>
        /// <param name="sectionReader">Section of file to deserialize from.</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement retrievedElement = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // The plate is read from the element after any base content, mirroring the order
            // written by Serialize.
            Microplate = SerializableObjectUtilities.ReadItem<Microplate>(retrievedElement);
            return true;
        }
        #endregion
    }
}

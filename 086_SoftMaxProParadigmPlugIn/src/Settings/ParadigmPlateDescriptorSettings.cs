using System ;
using System.Linq ;
using Apex ;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;
using Apex.Extensibility.Layouts ;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Properties;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// Defines Paradigm's data for a microplate
    /// </summary>
    public class ParadigmPlateDescriptorSettings : PlateDescriptor
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public ParadigmPlateDescriptorSettings()
            : base ()
        {
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="plateSize">Number of wells</param>
        /// <param name="microplateGroup">Plate property group name</param>
        public ParadigmPlateDescriptorSettings( int plateSize, string microplateGroup )
            : base ( plateSize, microplateGroup )
        { }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="plateSize">Number of wells</param>
        public ParadigmPlateDescriptorSettings( int plateSize )
            : base ( plateSize )
        { }

        /// <summary>
        /// Creates new settings from a base class.
        /// </summary>
        public ParadigmPlateDescriptorSettings(PlateDescriptor originalObject) : base(originalObject)
        {
            // Only a ParadigmPlateDescriptorSettings source carries lid and orientation; any other
            // PlateDescriptor leaves them at their defaults (not lidded, first enum value) after
            // the base copy.
            if (originalObject != null && originalObject is ParadigmPlateDescriptorSettings )
            {
                // Both values are copied after the base constructor has run, so a derived source's
                // plate data and these two fields reach the new instance together.
                Orientation = ((ParadigmPlateDescriptorSettings)originalObject).Orientation;
                IsLidded = ((ParadigmPlateDescriptorSettings)originalObject).IsLidded;
            }
        }

        /// <summary>
        /// Specifies if the plate is lidded or not.
        /// For the purposes of error checking the lidded state is passed to the readers in the acknowledge labware state message.
        /// </summary>
        public bool IsLidded { get; set; }

        /// <summary>
        /// Reflects how the plate will sit on the plate stage.
        /// </summary>
        public PlateOrientation Orientation { get; set; }

        /// <summary>
        /// Gets his instance's parameter summary
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite holds three entries: plate name, a hidden orientation entry and the
                // height, in that order.
                ParameterSuite paramSummary = new ParameterSuite(SoftMaxPro.ReadersCommon.Properties.Resources.PlateTypeKey);
                paramSummary.DisplayName = SoftMaxPro.ReadersCommon.Properties.Resources.PlateType;
                string plateName = string.Empty;
                double plateHeight = 0.0;
                // With no microplate selected the summary still builds, showing an empty name and
                // a height of 0.0 mm.
                if (Microplate != null)
                {
                    plateName = Microplate.MicroplateName;
                    // The lidded height is shown when a lid is on, since that is the height the
                    // plate occupies on the stage.
                    plateHeight = IsLidded ? Microplate.PlateSpecification.PlateHeightWithLid : Microplate.PlateSpecification.PlateHeight;
                }

                paramSummary.AddParameter(new ValueParameter(null, SoftMaxPro.ReadersCommon.Properties.Resources.PlateTypeDetail, plateName, string.Empty));
                // Orientation is kept out of view but still carried, with the lid text as its
                // detail, so code reading the summary by ID can find it.
                ValueParameter vpOrientation = new ValueParameter(null, "PlateOrientationID", Orientation.ToString(), IsLidded ? SoftMaxPro.ParadigmPlugIn.Properties.Resources.Lidded : string.Empty);

                vpOrientation.IsVisible = false;
                paramSummary.AddParameter(vpOrientation);
                // The height is divided by 1000 before it is shown in millimetres; for example
                // 14350 is shown as "14.4 mm".
                paramSummary.AddParameter(new ValueParameter( null, "PlateHeightID", "Height", ((plateHeight/1000.0).ToString("0.0 mm"))));
                return paramSummary;
            }
        }

        /// <summary>
        /// Serializes this instance into the specified section.
        /// </summary>
        /// <param name="sectionWriter">Section where the data will be saved</param>
        public override void Serialize( ISectionWriter sectionWriter )
        {
            // Base fields go first; Deserialize relies on this order and reads IsLidded straight
            // after them.
            base.Serialize( sectionWriter );
            SerializableObjectUtilities.WriteItem( sectionWriter, IsLidded , "IsLidded");
            SerializableObjectUtilities.WriteItem( sectionWriter, Orientation , "Orientation");
        }

        /// <summary>
        /// Des erializes an instance from a specified section.
        /// </summary>
        /// <param name="sectionReader">Section to load the data from</param>
        public override bool Deserialize( ISectionReader sectionReader )
        {
            // When the base reader has consumed elements, reading continues with the next one;
            // otherwise reading starts again from the first element of the section.
            IElement elem = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            IsLidded = elem.ReadItem<bool>();
            // Orientation must stay second after IsLidded, matching the write order in Serialize.
            Orientation = sectionReader.GetNext().ReadItem<PlateOrientation>();
            return true;
        }

        /// <summary>
        /// Makes a copy of this object
        /// </summary>
        /// <returns>New object</returns>
        public override object Clone()
        {
            // The copy constructor carries lid and orientation because "this" is always a
            // ParadigmPlateDescriptorSettings.
            ParadigmPlateDescriptorSettings cloned = new ParadigmPlateDescriptorSettings(this);
            return cloned;
        }

        /// <summary>
        /// Gets the class type for the settings instance
        /// </summary>
        /// <returns>This class type</returns>
        public override Type GetUIClassType()
        {
            return GetType();
        }

        /// <summary>
        /// Generates a hash code for the current values of this instance
        /// </summary>
        /// <returns>A unique number</returns>
        public override int GetHashCode()
        {
            // Equal objects give equal sums, which is all a hash needs; unequal settings may still
            // collide, for example a lid adding 100 against an orientation value of 100.
            return base.GetHashCode() + (IsLidded? 100:0) + (int)Orientation;
        }

        /// <summary>
        /// Determines if an object is just like this instance
        /// </summary>
        /// <param name="obj">This object is likely to thave the same exact values</param>
        /// <returns>True of False</returns>
        public override bool Equals( object obj )
        {
            // A differing type, or a null argument, fails here before the casts below run.
            if( !BasicEquality.AreSameTypeCompare( this , obj ) )
            {
              return false ;
            }
            if( ( ( ParadigmPlateDescriptorSettings )obj ).IsLidded != IsLidded ) return false ;
            if( ( ( ParadigmPlateDescriptorSettings )obj ).Orientation != Orientation ) return false ;

            // The cheap lid and orientation checks run before the base comparison.
            return base.Equals( obj );
        }
    }
}

/*
 * Picks this reader's microplate definition from the shared plate library. Every constructor
 * except the copying one turns a plate size and group into a Microplate through
 * LoadPlateDescriptor, defaulting to 96 wells and the SpectraMaxL group. If the requested group
 * has no plates of that size, the lookup tries the multimode group and throws when that has none
 * either. Clone goes through the copying constructor, and serialization is left entirely to the
 * base class.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ReadersSpecLSettings
{
    public class SpectraMaxLPlateDescriptor: PlateDescriptor
    {
        private const int defaultPlate = 96;
        public const string SpecLPlateGroup = "SpectraMaxL";

        public SpectraMaxLPlateDescriptor()
        {
            // With no arguments the plate is a 96-well plate from the SpectraMaxL group, or from
            // the multimode group when that group returns none.
            LoadPlateDescriptor(defaultPlate, SpecLPlateGroup);
        }

        public SpectraMaxLPlateDescriptor(string microplateGroup)
            :base(microplateGroup)
        {
            LoadPlateDescriptor(defaultPlate, microplateGroup);
        }

        public SpectraMaxLPlateDescriptor(int plateSize, string microplateGroup) : base(plateSize, microplateGroup)
        {
            LoadPlateDescriptor(plateSize, microplateGroup);
        }

        public SpectraMaxLPlateDescriptor(PlateDescriptor originalObj)
        {
           // When the source holds no Microplate, nothing is copied and no new Microplate is made.
           if (originalObj.Microplate == null )
                return;

            // A new Microplate instance is created and filled through CopyFrom, so the copy does
            // not hold the source's plate object.
            Microplate = new PlateLibrary.Microplate();
            Microplate.CopyFrom(originalObj.Microplate);
        }

        public SpectraMaxLPlateDescriptor(int plateSize)
        {
            LoadPlateDescriptor(plateSize, SpecLPlateGroup);
        }

        public PlateLibrary.Microplate GetMicroplateById(int plateSize, string microPlateId)
        {
            // This searches the SpectraMaxL group whatever group this descriptor was loaded from.
            // Each plate name is resolved to its first plate info and matched by MicroplateID, and
            // null is returned when no plate matches.
            var podiumPlates = MaxlineSettings.PlateLibrary.GetPlateNames(plateSize, SpecLPlateGroup);
            foreach (string podiumPlate in podiumPlates)
            {
                var microPlate = MaxlineSettings.PlateLibrary.GetFirstPlateInfo(podiumPlate, SpecLPlateGroup);
                if (microPlate.MicroplateID.Equals(microPlateId))
                    return microPlate;
            }
            return null;
        }

        /// <summary>
        /// Load plate based on plate size and group name. If no plate is found in the group, use the multimode group.
        /// </summary>
        /// <param name="plateSize">Requested plate size</param>
        /// <param name="microplateGroup">Microplate group.</param>
        private void LoadPlateDescriptor(int plateSize, string microplateGroup)
        {
            var plates =
                MaxlineSettings.PlateLibrary.GetPlates(plateSize, microplateGroup);
            // A null result is what triggers the fallback lookup in the multimode group for the
            // same plate size.
            if (plates == null)
            {
                plates = MaxlineSettings.PlateLibrary.GetPlates(plateSize,
                                                                "MultimodeGroup");
                if (plates == null)
                    throw new InvalidOperationException("Plate of this size/group cannot be found");
                
            }
            // The first plate returned for the size and group becomes this descriptor's plate.
            Microplate = plates[0];
        }

        public override Type GetUIClassType()
        {
            return typeof(PlateDescriptorUI);
        }


        #region ISettingsCompatibility Members
        public bool IsCompatibleWith(object inSettings)
        {
            // Any PlateDescriptor counts as compatible, not only this subclass.
            return inSettings is PlateDescriptor;
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            return new SpectraMaxLPlateDescriptor(this);
        }

        #endregion

        #region ISerializable Members
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }
        public override bool Deserialize(ISectionReader sectionReader)
        {
            bool toReturn = base.Deserialize(sectionReader);
            return toReturn;
        }
        #endregion
    }
}

/*
 * Holds the current plate type, the plan container and an editor control, verifies a candidate
 * plate and applies plates, and raises PlateTypeChanged along with ordinary property-change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace AcquisitionPlanLib
{
    public interface IPlateTypeSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// The boolean result comes with a message that is passed back through the out parameter.
        /// </summary>
        bool VerifyPlateType(IPlateType plate, out string verificationMessage);
        IAcquisitionPlanContainer ApplyPlateType(IPlateType plate);
        Control GetEditorCotnrol();
        IPlateType CurrentPlateType { get; }
        IAcquisitionPlanContainer Container { get; set; }
        IEnumerable<string> GetListOfAvailablePlateSize { get; }
        IEnumerable<IPlateType> GetListOfPlateNamesOfPlateSize(int plateSize);
        /// <summary>
        /// This overload returns nothing, unlike the one taking only a plate, and adds a deletePlan
        /// flag.
        /// </summary>
        void ApplyPlateType(IPlateType selectedPlate, bool deletePlan);
        event EventHandler<PlateTypeChangedEventArgs> PlateTypeChanged;
    }

}

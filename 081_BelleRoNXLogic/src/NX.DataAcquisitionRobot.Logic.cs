/*
 * Defines an event argument that carries one flag, set only in the constructor, telling handlers
 * whether the acquisition status should be shown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Acquisition;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    #region class AcquisitionDataUpdatedEventArgs

    [SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Reviewed. Suppression is OK here.")]
    public class AcquisitionDataUpdatedEventArgs : EventArgs
    {
        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the AcquisitionDataUpdatedEventArgs class.
        /// </summary>
        public AcquisitionDataUpdatedEventArgs(bool shouldAcquisitionStatusBeDisplayed)
        {
            ShouldAcquisitionStatusBeDisplayed = shouldAcquisitionStatusBeDisplayed;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The private setter means handlers receiving the event can read the flag but cannot
        /// change it.
        /// </summary>
        public bool ShouldAcquisitionStatusBeDisplayed { get; private set; }

        #endregion Public Properties
    }

    #endregion class AcquisitionDataUpdatedEventArgs
}

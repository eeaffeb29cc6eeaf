using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Hardware;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
    /// <summary>
    /// This takes the responsibility to any type of devices which are added to the hardware setting dialog.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class HardwareSetting : DeviceSetting<PositionSettingItem>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareSetting"/> class.
        /// </summary>
        /// <param name="name">Name of the parameter collection.</param>
        public HardwareSetting(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareSetting"/> class. 
        /// </summary>
        /// <remarks>Used by the TypeProxy to create instances.</remarks>
        /// <seealso cref="TypeProxy"/>
        public HardwareSetting()
            : this(Guid.NewGuid().ToString())
        {
        }

        #endregion Constructors
    }
}

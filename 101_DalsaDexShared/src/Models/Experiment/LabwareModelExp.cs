/*
 * Adds to LabwareModel an optional acquisition GUID, a freeze setting and a slide frost area. The
 * copy constructor lets LabwareModel copy its own fields. It copies these three only when the
 * source is itself a LabwareModelExp; otherwise they stay null.
 */
using System;
using DalsaDex.Shared.Models.Labware;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Модель отображения лабвари
    /// </summary>
    [Serializable]
    public class LabwareModelExp : LabwareModel
    {
        public LabwareModelExp()
        {
        }

        public LabwareModelExp(LabwareModel labware)
            : base(labware)
        {
            var ex = labware as LabwareModelExp;
            if (ex != null)
            {
                AcquisitionId = ex.AcquisitionId;
                Freeze = ex.Freeze;
                SlideFrostArea = ex.SlideFrostArea;
            }
        }

        public Guid? AcquisitionId
        {
            get;
            set;
        }

        /// <summary>
        /// Заморозка
        /// </summary>
        public Freeze? Freeze
        {
            get;
            set;
        }

        /// <summary>
        /// Площадь замораживания слайда
        /// </summary>
        public decimal? SlideFrostArea
        {
            get;
            set;
        }
    }
}

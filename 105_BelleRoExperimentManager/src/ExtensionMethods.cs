/*
 * Converts a PlaneLocation into a PlaneTuple by copying its channel, z, time and stage steps into
 * the matching index fields of a newly built tuple.
 */
namespace BelleRo.ExperimentManager
{
    #region Using Directives

    using System.Linq;

    using BelleRo.CacheManager;
    using BelleRo.FileEngine;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Core;

    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image.Arithmetic;
    using BelleRo.Utilities;

    #endregion Using Directives

    /// <summary>
    /// Extension methods to help the transition from plane location iterator
    /// to tuple iteration.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// A null planeLocation throws a NullReferenceException when its first step is read,
        /// because an extension method can be called on a null reference.
        /// </summary>
        public static PlaneTuple ToTuple(this PlaneLocation planeLocation)
        {
            // Values are copied unchanged, with no offset, so a ZStep of 3 becomes a ZIndex of 3.
            var planeLocationTuple = new PlaneTuple
            {
                ChannelIndex = planeLocation.ChannelStep,
                ZIndex = planeLocation.ZStep,
                TimeIndex = planeLocation.TimeStep,
                StageIndex = planeLocation.StageStep
            };

            return planeLocationTuple;
        }
    }
}

using System;
using System.Collections.Generic;

using GALRARIX.Nfc.Basic.StrTagConverting;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    /// <summary>
    /// Serializes filter measurement related information which is scanned from the cube attached to filter module. Container class for the two filter slides.
    /// </summary>
    [Serializable]
    public class FilterSlidesCubeMemory
    {
        /// <summary>
        /// The ex/em slide pair currently in the module.
        /// </summary>
        public CurrentFilterSlides CurrentSlides { get; set; }
        /// <summary>
        /// Filter tag records read from the cube, kept alongside the current slides.
        /// </summary>
        public List<FilterTagData> CubeMemory { get; set; }
    }
}

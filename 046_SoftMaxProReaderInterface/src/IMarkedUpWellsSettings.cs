using System.Collections.Generic;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>Reader settings that draw markups (e.g. injection marks) on plate wells.</summary>
    public interface IMarkedUpWellsSettings
    {
        IList<WellMarkUpDrawing> GetWellsMarkupDrawings();
    }
}

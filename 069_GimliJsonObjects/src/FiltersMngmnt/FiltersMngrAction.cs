using System;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    /// <summary>
    /// A filter slide management action.
    /// </summary>
    [Serializable]
    public class FiltersMngrAction
    {
    }
}

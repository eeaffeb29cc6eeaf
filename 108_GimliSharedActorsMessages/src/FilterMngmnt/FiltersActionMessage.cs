/*
 * Command message that wraps a single FiltersMngrAction value for passing between actors.
 */
using System;
using System.Security.Policy;
using Gimli.JsonObjects.FiltersMngmnt;

namespace Gimli.Shared.Actors.Messages.FilterMngmnt
{
    [Serializable]
    public class FiltersActionMessage
    {
        public FiltersMngrAction Action { get; set; }
    }
}

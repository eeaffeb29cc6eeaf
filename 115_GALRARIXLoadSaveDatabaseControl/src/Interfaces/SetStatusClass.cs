/*
 * Pairs a document Guid with the status to assign.
 */
using SoftMaxPro;
using System;

namespace GALRARIX.LoadSaveDatabaseControl.Interfaces
{
    public class SetStatusClass
    {
        public Guid Guid { get; set; }
        public DocumentStatus Status { get; set; }
    }
}

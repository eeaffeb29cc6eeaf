/*
 * Serializable request whose Id is marked Required text for data-annotation validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetDeviceStorages
    {
        [Required]
        [DataType(DataType.Text)]
        public string Id { get; set; }
    }
}

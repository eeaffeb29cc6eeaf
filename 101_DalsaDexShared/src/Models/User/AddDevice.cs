/*
 * Request to add a device: Address is required text, and Common is a flag.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.ComponentModel.DataAnnotations;

    [Serializable]
    public class AddDevice
    {
        [Required]
        [DataType(DataType.Text)]
        public string Address { get; set; }

        public bool Common { get; set; }
    }
}

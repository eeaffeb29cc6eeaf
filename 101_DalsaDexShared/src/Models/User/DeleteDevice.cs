/*
 * Request to delete a device identified by its required Address text.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    [Serializable]
    public class DeleteDevice
    {
        [Required]
        [DataType(DataType.Text)]
        public string Address { get; set; }
    }
}

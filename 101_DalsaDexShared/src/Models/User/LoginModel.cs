/*
 * Login credentials for validation: both fields are required, and Password is tagged with the
 * password data type.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    using System.ComponentModel.DataAnnotations;

    [Serializable]
    public class LoginModel
    {
        [Required]
        [DataType(DataType.Text)]
        public string Login { get; set; }

        [Required]
        [DataType(DataType.Password)]
        public string Password { get; set; }
    }
}

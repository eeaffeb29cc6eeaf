using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// A user with all details, as sent for validation.
    /// </summary>
    [Serializable]
    public class UserFull
    {
    }
}

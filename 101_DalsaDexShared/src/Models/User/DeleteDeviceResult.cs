/*
 * Carries no data; only its type is returned.
 */
namespace DalsaDex.Shared.Models.User
{
    using System;
    
    [Serializable]
    public class DeleteDeviceResult
    {
    }
}

using System.Globalization;

namespace DalsaDex.Resources.UI
{
    /// <summary>
    /// <see cref="UserMessages"/>
    /// </summary>
    public class UserMessagesEx : UserMessages
    {
        /// <summary>
        /// Gets friendly text associated with the pattern.
        /// </summary>
        public static string GetString(string name, CultureInfo resourceCulture)
        {
            // Unlike the typed properties, this ignores UserMessages.Culture; an unknown name
            // returns null, and a null culture uses CurrentUICulture.
            return UserMessages.ResourceManager.GetString(name, resourceCulture);
        }
    }
}

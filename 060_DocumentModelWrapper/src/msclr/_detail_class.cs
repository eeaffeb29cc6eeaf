/*
 * Holds two static strings and a nested struct that supplies one of them.
 */
namespace msclr
{
    internal struct _detail_class
    {
        /// <summary>
        /// Takes its value from the nested struct's read-only field, while _safe_false is null.
        /// </summary>
        public static string _safe_true = dummy_struct.dummy_string;
        public static string _safe_false = null;

        public struct dummy_struct
        {
            public static readonly string dummy_string = "";
        }
    }
}

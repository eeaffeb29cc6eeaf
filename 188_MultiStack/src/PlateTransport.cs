/*
 * Two plate transport values, X and Y, as enum members.
 */
namespace MultiStack
{
    public enum PlateTransport
    {
        X,
        Y
    }
}

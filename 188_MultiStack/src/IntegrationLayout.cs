/*
 * Names two integration layouts, SideBySide and InARow, as enum values.
 */
namespace MultiStack
{
    public enum IntegrationLayout
    {
        SideBySide,
        InARow
    }
}

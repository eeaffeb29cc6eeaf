/*
 * Two-value enumeration of a level position: Top or Bottom.
 */
namespace Apex.LabwareLib
{
    #region Enum

    public enum LevelPostition { Top, Bottom };

    #endregion
}

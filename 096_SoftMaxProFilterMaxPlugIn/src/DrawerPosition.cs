namespace SoftMaxPro.FilterMaxPlugIn
{
    /// <summary>
    /// Position of a reader command in the ribbon group, passed as the command position: the
    /// settings button goes right of the drawer commands.
    /// </summary>
    public enum DrawerPosition
    {
        Left = 0,
        Right = 1
    }
}

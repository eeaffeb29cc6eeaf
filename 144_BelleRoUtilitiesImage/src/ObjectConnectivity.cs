namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// Which neighbours join two pixel runs into one object: the four edge neighbours only, or the
    /// diagonal ones as well.
    /// </summary>
    public enum ObjectConnectivity
    {
        FourPoint,
        EightPoint
    }
}

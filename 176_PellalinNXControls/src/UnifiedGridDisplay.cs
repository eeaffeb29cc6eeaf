namespace Pellalin.NX.Controls
{
    /// <summary>
    /// The tiled grid of well images inside the well grid display; as a TilingUniformGrid it
    /// reports its effective size to the container and takes the mouse-wheel zoom.
    /// </summary>
    public class UnifiedGridDisplay : TilingUniformGrid
    {
    }
}

namespace BelleRo.NX.Logic
{
    /// <summary>Grid dimension descriptors.</summary>
    public enum GridDimension { Undefined, Time, Z, Channel, Stage }
}

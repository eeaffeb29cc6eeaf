namespace GALRARIX.AppConfigInterface
{
    /// <summary>
    /// Named pipe of the running application instance.
    /// </summary>
    public interface IApplicationNamedPipes
    {
        string ConstPipeName { get; }
    }
}

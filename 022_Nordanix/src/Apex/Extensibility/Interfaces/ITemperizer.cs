/*
 * Reports and sets a temperature controller's target, its current reading, whether it is installed
 * and whether the target is reached.
 */
namespace Apex.Extensibility.Interfaces
{
    public interface ITemperizer
    {
        float SetTemp { get; set; }
        float Current { get; }
        bool  Installed { get; }
        bool  IsReached { get; }
    }

}

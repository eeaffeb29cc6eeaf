using System.Threading;

namespace GALRARIX.GuiAccessorInterface
{
    /// <summary>
    /// Handle on one named screen model: automation and GxP code run its commands and read or
    /// write its properties by name, and the screen's view reports display and close requests.
    /// </summary>
    public interface IGuiAccessor
    {
        bool ViewDisplayRequested { get; set; }

        bool ViewCloseRequested { get; set; }

        bool Blocking { get; set; }

        AutoResetEvent ParentBlock { get; set; }

        void ExecuteCommand(string commandName);

        void SetPropertyValue<T>(string name, T value);

        T GetPropertyValue<T>(string name);

        void SuppressDisplay();

        void ReleaseDisplay();
    }
}

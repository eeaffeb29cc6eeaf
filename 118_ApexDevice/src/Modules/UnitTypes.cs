namespace Apex.Device.Modules
{
    /// <summary>
    /// Units of the instrument that take module firmware updates, numbered as in the update file
    /// and the UPDATE command; the cartridge (tip loader) unit is 2.
    /// </summary>
    public enum UnitTypes
    {
        MainFW = 0,
        ActuatorBoard = 1,
        TipLoader = 2,
        AdapterBoard = 3
    }
}

namespace GALRARIX.Printing
{
    /// <summary>
    /// Raised when a print element has been created.
    /// </summary>
    public delegate bool PrintElementCreatedEventHandler(object sender, PrintElementCreatedEventArgs printElementCreatedEventArgs);
}

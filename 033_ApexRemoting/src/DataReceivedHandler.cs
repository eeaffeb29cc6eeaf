namespace Apex.Remoting
{
    /// <summary>
    /// data message received
    /// </summary>
    /// <param name="data">data recieved</param>
    /// <param name="error">message is an error or not</param>
    public delegate void DataReceivedHandler(string data, bool error);

}

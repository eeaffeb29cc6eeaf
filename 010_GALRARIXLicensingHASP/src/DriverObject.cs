/*
 * Interfaces for the driver layer: an activator hands out one static object for feature info, C2V
 * info and updates, and per-feature objects that log in, log out and read or save the product key.
 */
using System;
using GALRARIX.LicensingInterface;

namespace GALRARIX.LicensingHASP
{
    internal interface IDriverObject : IDisposable
    {
        IResult ReadProductKey(ref string key);
        IResult SaveProductKey(string key);
        IResult Login();
        IResult Logout();
        IResult GetSessionInfo(ref string info);
    }

    internal interface IDriverObjectStatic
    {
        IResult GetFeatureInfo(int feature, ref string info);
        IResult GetC2VInfo(ref string info);
        IResult Update(string updateXml, ref string acknowledgeXml);
    }

    internal interface IDriverObjectActivator
    {
        IDriverObjectStatic GetDriverObjectStatic();
        IDriverObject GetDriverObject(int feature);
    }
}

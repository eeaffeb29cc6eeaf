// Stands in for the HASP/Sentinel dongle licence API (Aladdin.HASP, managed wrapper over the native
// runtime). This machine has no key and no licence manager answers: every log-in is refused with
// HaspNotFound, every information query finds nothing in its scope (ScopeResultsEmpty), every update
// (activation) finds no key to apply to (KeyIdNotFound), and calls that need a session answer
// InvalidHandle.
using System;

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        HaspNotFound = 7,
        InvalidHandle = 9,
        KeyIdNotFound = 18,
        TerminalServiceDetected = 27,
        FeatureNotFound = 31,
        LocalCommErr = 33,
        BrokenSession = 39,
        RemoteCommErr = 40,
        FeatureExpired = 41,
        ScopeResultsEmpty = 50
    }

    public enum HaspFileId
    {
        ReadWrite = 0xfff4
    }

    public struct HaspFeature
    {
        private readonly int _feature;

        private HaspFeature(int feature)
        {
            _feature = feature;
        }

        public static HaspFeature Default
        {
            get { return new HaspFeature(0); }
        }

        public static HaspFeature FromFeature(int feature)
        {
            return new HaspFeature(feature);
        }
    }

    public class Hasp : IDisposable
    {
        public const string SessionInfo = "<haspformat format=\"sessioninfo\"/>";

        public Hasp(HaspFeature feature)
        {
        }

        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            return HaspStatus.ScopeResultsEmpty;
        }

        public static HaspStatus Update(string updateXml, ref string acknowledgeXml)
        {
            return HaspStatus.KeyIdNotFound;
        }

        public HaspStatus Login(string vendorCode)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Login(string vendorCode, string scope)
        {
            return HaspStatus.HaspNotFound;
        }

        public bool IsLoggedIn()
        {
            return false;
        }

        public HaspStatus Logout()
        {
            return HaspStatus.InvalidHandle;
        }

        public HaspStatus GetSessionInfo(string format, ref string info)
        {
            return HaspStatus.InvalidHandle;
        }

        public HaspFile GetFile(HaspFileId fileId)
        {
            return new HaspFile();
        }

        public void Dispose()
        {
        }
    }

    public class HaspFile : IDisposable
    {
        public HaspStatus Read(ref string content)
        {
            return HaspStatus.InvalidHandle;
        }

        public HaspStatus Write(string content)
        {
            return HaspStatus.InvalidHandle;
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Reads bounded integer settings from the instrument settings and writes values back, and wraps a
 * camera object behind IGimliCamera. GetIntValueFromConfig returns the stored number only when it
 * parses and lies within the given limits.
 */
using System.Drawing;

using Gimli.JsonObjects.DummyData;
using Apex.Device.Camera;
using Nordanix.Utilities;

namespace Apex.Device
{
    internal class Config
    {
        /// <summary>
        /// A stored 1300 with limits 0..1200, or any non-numeric text, yields the default, which is
        /// returned as given.
        /// </summary>
        public static string GetValueFromConfig(string keyName, int defaultValue, int lowerLimit, int upperLimit)
        {
            string myStr = AppSetting.All.Instrument[keyName, defaultValue].ToString();
            int myVal;
            if (int.TryParse(myStr, out myVal) == false)
            {
                myVal = defaultValue;
            }

            if (myVal < lowerLimit || myVal > upperLimit)
            {
                myVal = defaultValue;
            }
            return myVal.ToString("0");
        }

        public static int GetIntValueFromConfig(string keyName, int defaultValue, int lowerLimit, int upperLimit)
        {
            return int.Parse(GetValueFromConfig(keyName, defaultValue, lowerLimit, upperLimit));
        }


        /// <summary>
        /// Each call saves all settings immediately.
        /// </summary>
        public static void SetValueToConfig(string keyName, int value)
        {
            AppSetting.All.Instrument[keyName] = value;
            AppSetting.Save();
        }
    }

    public class GimliCamera : IGimliCamera
    {
        private readonly Soldalia.Camera.Interfaces.ICamera mCamera;

        public Soldalia.Camera.Interfaces.ICamera GetICamera()
        {
            return mCamera;
        }

        /// <summary>
        /// The camera object is created first; with connect true ConnectCamera is attempted, and a
        /// false result for an offline camera is ignored.
        /// </summary>
        internal GimliCamera(bool connect = true)
        {
            GimliTrace.Start("Constructor");

            mCamera = new Soldalia.Camera.Camera(4000);
            GimliTrace.Stop("Constructor", reason:"Camera");
            
            if (!connect) { return; }
            ConnectCamera(); // no Guarantee that the method does always succeed
        }

        ~GimliCamera()
        {
            mCamera?.Disconnect();
        }

        /// <summary>
        /// Returns false without connecting when the camera is offline; otherwise connects at its
        /// default resolution and returns true.
        /// </summary>
        public bool ConnectCamera()
        {
            GimliTrace.Start("Single");
            if (!mCamera.IsCameraOnline)
            {
                GimliTrace.Stop("Single", reason:"No camera found");
                return false;
            }
            GimliTrace.ElapsedRestart("Single", reason:"Camera IsOnline");

            mCamera.ConnectWithDefaultResolution();
            GimliTrace.Stop("Single", reason:"Connect 5M Camera with 1600x1200");
            return true;
        }

        public Bitmap TakeImage
        {
            get { return mCamera.TakeImage; }
        }

        public bool IsConnected
        {
            get { return mCamera.IsConnected; }
        }

        public bool IsOnline
        {
            get { return mCamera.IsCameraOnline; }
        }

        public void Disconnect()
        {
            GimliTrace.Start("Disconnect");
            mCamera?.Disconnect();
            GimliTrace.Stop("Single", reason:"");
        }
    }
}

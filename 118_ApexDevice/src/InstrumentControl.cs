/*
 * Sends text commands through an ICmdConnector to move the X and Y axes, switch one of three LEDs
 * at a given power and take a camera image. Position, power and active LED are cached in fields so
 * that only changed values produce commands. The cache starts at 0, Off and 0, so a first request
 * for position 0 sends no move.
 */
using System.Drawing;

using Apex.Device.Camera;
using Soldalia.Camera;
using Gimli.JsonObjects.DummyData;
using Soldalia.Camera.Interfaces;

namespace Apex.Device
{
    internal class InstrumentControl
    {
        private readonly Communication.ICmdConnector mConnection;
        private Leds mLED;

        private int mPOS_Y;
        private int mPOS_X;
        private int mPower;

        internal static InstrumentControl Generate(Communication.ICmdConnector instrument)
        {
            return new InstrumentControl(instrument);
        }

        private InstrumentControl(Communication.ICmdConnector connection)
        {
            mConnection = connection;
        }

        public bool IsPluged => mConnection.IsPluged;

        private bool GoTo(int x, int y)
        {
            // Y moves before X, and each axis is sent only when it differs from the cache. The
            // second space-separated token of the reply becomes the cached position, so success
            // means the device reported exactly the requested values.
            if (y != mPOS_Y)
            {
                var response = mConnection.Send(new InstrCmd("TPOS Y " + y, 1, 10, null), true);
                mPOS_Y = int.Parse(response.Split(' ')[1]);
            }
            if (x != mPOS_X)
            {
                var response = mConnection.Send(new InstrCmd("TPOS X " + x, 1, 10, null), true);
                mPOS_X = int.Parse(response.Split(' ')[1]);
            }
            return mPOS_X == x && mPOS_Y == y;
        }

        private void TurnOnLED(Leds LED, int power = 75)
        {
            // Power is sent first when it changed; switching to another LED turns the previous one
            // off unless it is Off. Both values are cached, so repeating the same call sends
            // nothing.
            if (power != mPower)
            {
                mConnection.Send(new InstrCmd("PIC DS " + power, 1, 10, null), true);
                mPower = power;
            }
            if (LED != mLED)
            {
                if (mLED != Leds.Off)
                {
                    mConnection.Send(new InstrCmd("PORT 7 " + ((int)mLED).ToString() + " 0", 1, 3, null), true);
                }
                mConnection.Send(new InstrCmd("PORT 7 " + ((int)LED).ToString() + " 1", 1, 3, null), true);
                mLED = LED;
            }
        }

        private void TurnOffLED(Leds LED)
        {
            // Off needs no command; any other LED is switched off, and the cache returns to Off
            // with power 75.
            if (LED == Leds.Off)
            {
                return;
            }

            mConnection.Send(new InstrCmd("PORT 7 " + ((int)LED).ToString() + " 0", 1, 3, null), true);
            mLED = Leds.Off;
            // Power is reset to 75 on the device and the cached power follows it.
            mConnection.Send(new InstrCmd("PIC DS 75", 1, 10, null), true);
            mPower = 75;
        }

        public enum Leds
        {
            Off = 0,

            Front = 1,
            Right = 2,
            Upper = 3
        }

        public Bitmap GetImage(IGimliCamera camera, int x, int y, Leds led, int power, int ms)
        {
            // Returns null for a missing or disconnected camera, a failed move or any exception.
            // Otherwise it waits ms milliseconds after lighting the LED, then takes the image and
            // leaves the LED on.
            if (camera == null)
            {
                return null;
            }
            if (camera.IsConnected == false)
            {
                return null;
            }

            try
            {
                if (!GoTo(x, y))
                {
                    return null;
                }

                TurnOnLED(led, power);

                System.Threading.Thread.Sleep(ms);

                return camera.TakeImage;
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetImage Exception: " + e.Message);
                return null;
            }
        }

        public void MoveToTempPosition()
        {
            GimliTrace.Start("MoveToTempPosition");

            TurnOffLED(mLED);
            // The third space-separated token of the TG reply is sent back with TS; a reply with
            // fewer than three tokens ends the method without further commands.
            var response = mConnection.Send(new InstrCmd("TG", 1, 10, null), true);
            var resparr = response.Split(' ');
            if (resparr.Length < 3) return;

            mConnection.Send(new InstrCmd("TS " + resparr[2], 1, 10, null), true);
            GimliTrace.Stop("MoveToTempPosition", reason: "");
        }
    }
}

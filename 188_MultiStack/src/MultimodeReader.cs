using Apex.Extensibility.Interfaces;
using System;
using System.Diagnostics;

namespace MultiStack
{
    /// <summary>	A driver for Multimode readers. </summary>
    public class MultimodeReader
    {
        /// <summary>
        /// An Apex instrument driver.
        /// </summary>
        private readonly IInstrument mInstrument;

        /// <summary>
        /// Flag for specifying a busy reader.
        /// Busy readers are unable to receive commands.
        /// </summary>
        private bool mBusy;

        /// <summary>	Specify DTX model.	 </summary>
        private static bool mIsDTX;

        /// <summary>	Specify IX or I3X movement.	 </summary>
        private readonly bool mIsIX;

        /// <summary>	Initializes a new instance of the Multimode reader class. </summary>
        ///
        /// <exception cref="ArgumentException">	Thrown when no instrument is given.	 </exception>
        ///
        /// <param name="instrument">	An Apex instrument driver.	 </param>
        public MultimodeReader(IInstrument instrument)
        {
            if (instrument == null)
            {
                throw new ArgumentException();
            }
            mInstrument = instrument;

            // Alias names containing IX or I3X use an eightfold step scale and do not support the
            // in-a-row layout.
            mIsIX = instrument.AliasName.ToUpper().Contains("IX") || instrument.AliasName.ToUpper().Contains("I3X");

            // Nothing in this class sets the flag back to true, so the DTX-only branches stay
            // inactive here.
            mIsDTX = false;
        }

        /// <summary>	Disconnect from reader. </summary>
        public void Disconnect()
        {
        }

        /// <summary>	Query if we're IsDTX. </summary>
        /// <returns>	true if DTX, false if not. </returns>
        public bool IsDTX
        {
            get { return mIsDTX; }
        }

        /// <summary>	Query if we're busy. </summary>
        /// <returns>	true if busy, false if not. </returns>
		public bool IsBusy
        {
            get { return mBusy; }
        }

        public bool SupportsInARowLayout => !mIsIX;

        /// <summary>	Move Horizontal. </summary>
        ///
        /// <param name="steps">	The number of steps.	 </param>
        ///
        /// <returns>	An int position from the reader. </returns>
        public int MoveLeftRightPlate(int steps)
        {
            return MovePlate(PlateTransport.X, steps);
        }

        /// <summary>	Move Vertical. </summary>
        ///
        /// <param name="steps">	The number of steps.	</param>
        ///
        /// <returns> An int from the reader. </returns>
        public int MoveUpDownPlate(int steps)
        {
            return MovePlate(PlateTransport.Y, steps);
        }

        private int MovePlate(PlateTransport trn, int steps)
        {
            // Limits are in full steps before scaling: X accepts 0 to 3000, Y accepts 0 to 7000;
            // negative steps are rejected.
            if (steps < 0 || (trn == PlateTransport.X && steps > 3000) || (trn == PlateTransport.Y && steps > 7000))
            {
                throw new ArgumentException("Transport limits are reached");
            }

            Trace.WriteLine("Move Plate");
            // The finally block clears the busy flag even when the command or the reply parsing
            // throws.
            try
            {
                mBusy = true;
                string buffer = mInstrument.SendSimpleCmd(string.Format("TPOS {0} {1}", trn, ConvertToReaderSteps(steps)), 1, 20);
                // The reply may carry leading spaces or a plus sign, which are stripped before
                // parsing; a non-numeric reply throws FormatException.
                return ConvertFromReaderSteps(Int32.Parse(buffer.TrimStart(new char[] { ' ', '+' })));
            }
            finally
            {
                mBusy = false;
            }
        }

        /// <summary>	Sets a dispense position. </summary>
        ///
        /// <param name="xpos">	The xpos.	</param>
        /// <param name="ypos">	The ypos.	</param>
        public void SetEjectPosition(int xpos, int ypos)
        {
            try
            {
                mBusy = true;
                SetEjectPositionHelper(xpos, ypos);
            }
            finally
            {
                mBusy = false;
            }
        }

        private void SetEjectPositionHelper(int xpos, int ypos)
        {
            mInstrument.SendSimpleCmd(string.Format("PROGEJ {0} {1}", xpos, ypos), 1, 2);
        }

        /// <summary>	Eject plate. </summary>
        ///
        /// <param name="xpos">  	[out] The xpos.	</param>
        /// <param name="ypos">  	[out] The ypos.	</param>
        /// <param name="locked">	True if transport is locked.	 </param>
        public void EjectPlate(ref int xpos, ref int ypos, bool locked)
        {
            // On entry xpos and ypos are the target position; on return they hold the position
            // read back from the reader in full steps.
            try
            {
                mBusy = true;
                // Unlocked transports eject to the programmed eject position; locked ones dispense
                // to the dispense position instead.
                if (!locked)
                {
                    SetEjectPositionHelper(ConvertToReaderSteps(xpos), ConvertToReaderSteps(ypos));
                    mInstrument.SendSimpleCmd("E P", 1, 30);
                }
                else
                {
                    if (!mIsDTX)
                    {
                        SetDispensePosition(xpos, ypos);
                    }
                    mInstrument.SendSimpleCmd("DISP", 1, 30);
                }
                // The position is queried after the move because the reported position is returned
                // to the caller rather than the requested one.
                string buffer = mInstrument.SendSimpleCmd("TPOS ? X", 1, 5);
                xpos = ConvertFromReaderSteps(Int32.Parse(buffer.TrimStart(new char[] { ' ', '+' })));
                buffer = mInstrument.SendSimpleCmd("TPOS ? Y", 1, 5);
                ypos = ConvertFromReaderSteps(Int32.Parse(buffer.TrimStart(new char[] { ' ', '+' })));
            }
            finally
            {
                mBusy = false;
            }
        }

        /// <summary>
        /// Writes the dispense coordinates into fixed reader memory cells, unscaled, as sent by the
        /// caller.
        /// </summary>
        private void SetDispensePosition(int xpos, int ypos)
        {
            mInstrument.SendSimpleCmd(string.Format("EEWRW 288 {0}", xpos), 1, 30);
            mInstrument.SendSimpleCmd(string.Format("EEWRW 328 {0}", ypos), 1, 30);
        }

        /// <summary>	Load plate. </summary>
        public void LoadPlate()
        {
            try
            {
                mBusy = true;
                mInstrument.SendSimpleCmd("L P", 1, 30);
            }
            finally
            {
                mBusy = false;
            }
        }

        /// <summary>	Locks a cartridge transport. </summary>
        /// <returns>	true if succesful, false if not. </returns>
        public bool LockCartridgeTransport()
        {
            // Returns false without sending anything when the flag marks a DTX model.
            if (mIsDTX) return false;

            try
            {
                mBusy = true;
                // for unrecognized commands, the return string is empty since the waiting string is not received.
                if (string.IsNullOrEmpty(mInstrument.SendSimpleCmd("CLOCK", 1, 30)))
                {
                    return false;
                }
            }
            finally
            {
                mBusy = false;
            }
            // Reached only when the reader answered with a non-empty reply.
            return true;
        }

        /// <summary>	Unlocks a cartridge transport. </summary>
        /// <returns>	true if succesful, false if not. </returns>
        public bool UnlockCartridgeTransport()
        {
            if (mIsDTX) return false;

            try
            {
                mBusy = true;
                // for unrecognized commands, the return string is empty since the waiting string is not received.
                if (string.IsNullOrEmpty(mInstrument.SendSimpleCmd("CUNLOCK", 1, 30)))
                {
                    return false;
                }
            }
            finally
            {
                mBusy = false;
            }
            return true;
        }

        /// <summary>	Query if using the new transport. </summary>
        /// <returns>	true if new transport in use, false if not. </returns>
        public bool IsNewTransport
        {
            get
            {
                try
                {
                    mBusy = true;
                    // True only when the reply parses to exactly 1; an unparsable reply throws.
                    return Int32.Parse(mInstrument.SendSimpleCmd("EERE 54", 1, 5).TrimStart(new char[] { ' ', '+' })) == 1;
                }
                finally
                {
                    mBusy = false;
                }
            }
        }

        /// <summary>
        /// Calculates the steps sent to the reader.
        /// </summary>
        public int ConvertToReaderSteps(int fullSteps)
        {
            // Example for an IX reader: 100 full steps become 800 reader steps.
            return mIsIX ? fullSteps * 8 : fullSteps;
        }

        /// <summary>
        /// Calculates the steps which are received from the reader.
        /// </summary>
        public int ConvertFromReaderSteps(int readerSteps)
        {
            // Integer division truncates, so 803 reader steps come back as 100 full steps.
            return mIsIX ? readerSteps / 8 : readerSteps;
        }

    }
}

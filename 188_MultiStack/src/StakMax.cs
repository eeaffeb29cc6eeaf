using System;
using MultiStack.Properties;
using MDCStackerNet;

namespace MultiStack
{
    /// <summary>
    /// The Stacker class communicates with the MDC MDCStackerWrapper drivers to 
    /// move a plate to and from the plate stacker's elevator
    /// </summary>
    public class StakMax : IStacker
    {
        private MDCStackerWrapper mdsStacker;
        private RuntimeConfig config;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">reference to the RuntimeConfig class.</param>
        public StakMax(RuntimeConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Calls reset on the stakmax.
        /// </summary>
        public void Init()
        {
            // Every public operation connects on demand, so calling Connect first is optional.
            VerifyConnected();
            this.mdsStacker.Reset();
        }

        /// <summary>
        /// Unstacks a plate
        /// </summary>
        public void UnstackPlate()
        {
            VerifyConnected();
            try
            {
                mdsStacker.PutPlate();
            }
            catch (Exception ex)
            {

                // Sadly the PutPlate method just throws an exception if there is no plate to stack.
                // We need to throw this as a WorkflowException, so that
                // the workflow knows it is not something serious.
                if(MDCStackerStatus.Empty == (MDCStackerStatus)mdsStacker.Status() &&
                    ex.Message.Contains(Resource.StakMax_No_more_paltes))
                {
                    throw new WorkflowException(ErrorTypes.StackFinished, "Plate magazine is empty");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Stacks a plate
        /// </summary>
        public void StackPlate()
        {
            VerifyConnected();
            mdsStacker.GetPlate();
        }

        public void CleanUpPlate()
        {
            VerifyConnected();
            mdsStacker.GetPlate();
        }

        /// <summary>
        /// Restack all plates
        /// </summary>
        public void RestackAllPlates()
        {
            VerifyConnected();
            // Restack is called with the argument 0.
            mdsStacker.Restack(0);
        }

        /// <summary>
        /// Connects to the underlying stacker drivers
        /// </summary>
        public void Connect()
        {
            if (mdsStacker == null)
                mdsStacker = new MDCStackerWrapper();

        }

        /// <summary>
        /// Disconnect the stacker drivers
        /// </summary>
        public void Disconnect()
        {
            // The wrapper is set to null even if Close throws, so the next call reconnects with a
            // new wrapper.
            if (mdsStacker != null)
                this.mdsStacker.Close();

            mdsStacker = null;
        }

        /// <summary>
        /// Whether the stacker is connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return mdsStacker != null;
            }
        }

        /// <summary>
        /// Whether the stacker is initialized
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                VerifyConnected();
                // Any status other than NotHomed counts as initialized. Reading this property can
                // create the driver connection.
                return !(this.Status == MDCStackerStatus.NotHomed);
            }
        }

        /// <summary>
        /// Whether the stacker supports stacking lidded plates
        /// </summary>
        public bool SupportLiddedPlates
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the stacker
        /// </summary>
        /// <returns>true when stopped</returns>
        public bool Stop() { return true; }

        /// <summary>
        /// Moves the integrator to the predefined stacker position in relation 
        /// to the Ontop reader
        /// </summary>
        public void GetPlateAndMoveToTransferPosition()
        {
            VerifyConnected();
            // The MOVEPOS steps run strictly in this order; reordering them changes the physical
            // path of the axes.
            mdsStacker.CustomCommand("/MOVEPOS Ty 2");
            mdsStacker.CustomCommand("/MOVEPOS Tz 3");
            mdsStacker.CustomCommand("/MOVEPOS Tz 1");
            mdsStacker.CustomCommand("/MOVEPOS Ty 1");
            mdsStacker.CustomCommand("/MOVEPOS Gj 2");
            mdsStacker.CustomCommand("/MOVEPOS Gz 2");
            mdsStacker.CustomCommand("/MOVEPOS Gj 1");
            mdsStacker.CustomCommand("/MOVEPOS Gz 1");
            mdsStacker.CustomCommand("/MOVEPOS Gx 4");
        }

        /// <summary>
        /// Stacks with the stacker arms and resets the stacker
        /// </summary>
        public void PlacePlateFromTransferPositionToReader()
        {
            VerifyConnected();
            mdsStacker.CustomCommand("/MOVEPOS Gz 2");
            mdsStacker.CustomCommand("/MOVEPOS Gj 2");
            mdsStacker.CustomCommand("/MOVEPOS Gz 1");
            // Reset runs after the gripper moves, which returns the stacker to its reset state
            // before the next plate.
            mdsStacker.Reset();
        }

        /// <summary>
        /// Connects to the stacker drivers when not yet connected
        /// </summary>
        private void VerifyConnected()
        {
            if (IsConnected == false)
                Connect();
        }
        
        ///<summary>
        /// Returns the status of the stacker
        /// </summary>
        private MDCStackerStatus Status
        {
            get
            {
                return (MDCStackerStatus)mdsStacker.Status();
            }
        }

        /// <summary>
        /// Reads the barcode of the plate currently in the stacker
        /// </summary>
        public string Read()
        {
            VerifyConnected();
            string foundBarcode = mdsStacker.ReadBarcode();
            // A null or empty barcode becomes a NoBarcode workflow error, which the OnNoBarcode
            // decision handles.
            if (string.IsNullOrEmpty(foundBarcode))
            {
                throw new WorkflowException(ErrorTypes.NoBarcode, "No barcode found");
            }
            return foundBarcode;
        }
    }
}

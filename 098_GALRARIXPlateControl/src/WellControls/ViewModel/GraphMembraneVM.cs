using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl.WellControls.ViewModel;

namespace GALRARIX.PlateControl.WellControls.ViewModel

{
    /// <summary>
    /// A GraphMembrane object derived from WellControlViewModel.
    /// </summary>
    public class GraphMembraneVM : WellControlViewModel
    {
        /// <summary>
        /// Membrane data control that receives all data calls; it may be null, and then every call
        /// does nothing.
        /// </summary>
        private readonly IExternalDataControl mChild;

        public GraphMembraneVM(int index, IWellPlate wellPlate, IExternalDataControl child)
            : base(index, wellPlate)
        {
            mChild = child;
        }

        /// <summary>
        /// Clearing sends null data to the child and does not call the base Clear.
        /// </summary>
        public override void Clear()
        {
            if (mChild != null)
                mChild.UpdateData(null);
        }
     
        /// <summary>
        /// This Method is used to call method UpdateData and passes IExternalDataControlParam as a parameter
        /// </summary>
        /// <param name="data"></param>
        public void UpdateData(IExternalDataControlParam data)
        {
            if (mChild != null)
                mChild.UpdateData(data);
        }

        /// <summary>
        /// This Method is used to call method DisplayData and passes IExternalDataControlParam as a parameter
        /// </summary>
        /// <param name="data"></param>
        public void DisplayData(IExternalDataControlParam data)
        {
            if (mChild != null)
                mChild.DisplayData(data);
        }

        /// <summary>
        /// This property retuns mChild which is of type IExternalDataControl
        /// </summary>
        public IExternalDataControl MembraneDataControl
        {
            get
            {
                return mChild;
            }
        }

        /// <summary>
        /// Only marks the view model disposed; the child control is neither disposed nor released
        /// here, and the base dispose is not called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;
        }
    }
}

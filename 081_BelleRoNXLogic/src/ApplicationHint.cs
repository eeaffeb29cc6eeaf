/*
 * Each hint gets a unique, increasing ID from a shared static counter. The counter is bumped
 * atomically, so concurrent constructors never share an ID. The request type is fixed at creation,
 * while Revision stays settable.
 */
namespace BelleRo.NX.Logic
{
    public class ApplicationHint
    {
        #region Fields
        private static int s_idCounter;
        private readonly int _id;
        #endregion

        #region Constructors
        internal ApplicationHint(CacheRequestType requestType)
        {
            _id = System.Threading.Interlocked.Increment(ref s_idCounter);
            RequestType = requestType;
        }
        #endregion

        #region Properties
        public int ID
        {
            get { return _id; }
        }

        public CacheRequestType RequestType { get; private set; }

        public int Revision { get; set; }
        #endregion
    }
}

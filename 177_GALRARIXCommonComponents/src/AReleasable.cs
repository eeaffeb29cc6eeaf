using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.ErrorHandling;

namespace GALRARIX.CommonComponents
{
    public interface IReleasable
    {
        void AddRef(object caller);
        void RemoveRef(object caller);
        void RemoveRefAndRelease(object caller);
        bool TryRelease();
    }

    /// <summary>
    /// The timestamp records when the reference was added, which helps find callers that never
    /// released it.
    /// </summary>
    public class LockObject
    {
        public LockObject(object reference)
        {
            Reference = reference;
            TimeStamp = System.DateTime.Now;
        }
        public object Reference { get; private set; }
        public System.DateTime TimeStamp { get; private set; }
    }

    /// <summary>
    /// Release every type of object that needs to be cleared based on referencecounting, only release if reerencecount becomes 0
    /// </summary>
    public abstract class AReleasable : ErrorHandlingImp, IReleasable
    {
        readonly List<LockObject> _callerList = new List<LockObject>();
        readonly object _lockObject = new object(); // lock object

        private bool _autoReleaseOn;

        /// <summary>
        /// Constructor
        /// </summary>
        protected AReleasable()
        {
            _autoReleaseOn = false;
        }

        protected AReleasable(bool autoReleaseOn)
        {
            _autoReleaseOn = autoReleaseOn;
        }


        /// <summary>
        /// Set the flag does the unload occur immediately or when TryUnload is called
        /// </summary>
        /// <param name="setOn"></param>
        protected void SetAutoRelease(bool setOn)
        {
            _autoReleaseOn = setOn;
        }

        /// <summary>
        /// add caller to reference count
        /// </summary>
        /// <param name="caller">calling object to add, used to root out any objects that may not be releasing their references correctly</param>
        /// 
        public virtual void AddRef(object caller)
        {

            lock (_lockObject)
            {
                _callerList.Add(new LockObject(caller));
            }
        }

        /// <summary>
        /// Remove the caller from reference count and attempt to release if this value becomes zero
        /// </summary>
        /// <param name="caller">calling object to remove</param>
        public virtual void RemoveRef(object caller)
        {
            lock (_lockObject)
            {
                // Removes only the first entry matching by reference equality. An unknown caller
                // removes nothing, since Remove(null) finds no null entry after the cleanup below.
                _callerList.Remove(_callerList.FirstOrDefault(it => it.Reference == caller));
                _callerList.RemoveAll(it => it.Reference == null); // added if reference is destroyed
                _callerList.RemoveAll(it => it == null);
            }
            // When auto-release is off, a count of zero does not release; TryRelease must be
            // called explicitly.
            if (  _autoReleaseOn )
                TryRelease();
        }

        /// <summary>
        /// Remove the caller from reference count and always try to release
        /// </summary>
        /// <param name="caller">calling object to remove</param>
        public virtual void RemoveRefAndRelease(object caller)
        {
            lock (_lockObject)
            {
                _callerList.Remove(_callerList.FirstOrDefault(it => it.Reference == caller));
                _callerList.RemoveAll(it => it.Reference == null); // added if reference is destroyed
                _callerList.RemoveAll(it => it == null);
            }
            // Release still succeeds only if no callers remain, because TryRelease checks
            // CanRelease.
            TryRelease();
        }

        /// <summary>
        /// Try to unload if possible 
        /// </summary>
        /// <returns>true if release</returns>
        public virtual bool TryRelease()
        {
            lock (_lockObject)
            {
                if (!CanRelease())
                    return false;

                // If DoRelease fails, the caller list is kept, so a later TryRelease can try
                // again.
                if (!DoRelease())
                    return false;

                _callerList.Clear();
                return true;
            }
        }

        protected abstract bool DoRelease();

        /// <summary>
        /// Check up the count, when it's zero, there's no caller anymore
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanRelease()
        {
            lock (_lockObject)
            {
                if (_callerList.Count() == 0)
                    return true;
                _callerList.RemoveAll(it => it.Reference == null); // added if reference is destroyed
                _callerList.RemoveAll(it => it == null);
                return (_callerList.Count == 0);
            }
        }
    }
}

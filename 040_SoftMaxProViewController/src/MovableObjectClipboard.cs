/*
 * Process-wide clipboard holding movable formula view models and their names. It is exposed
 * through a lazily created single instance of a private implementation, so callers see only the
 * interface.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    public static class MovableObjectClipboard
    {
        private static ObjectClipboard _instance;

        public static IMovableObjectClipboard Instance
        {
            get
            {
                // Double-checked locking. The first check skips the lock once the instance exists,
                // and the second stops two threads that both passed the first check from each
                // creating an instance.
                if(_instance == null)
                {
                    lock (Key)
                    {
                        if (_instance == null)
                            _instance = new ObjectClipboard();
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Static readonly, so it is initialized before any static member runs and the lock object
        /// is never null.
        /// </summary>
        private static readonly object Key = new object();

        private class ObjectClipboard : IMovableObjectClipboard
        {
            private List<MovableFormulaViewModel> mMovableFormulaViewModelCollection =
                new List<MovableFormulaViewModel>();

            private Collection<string> mMovableFormulaNameCollection = new Collection<string>();

            public Collection<string> MovableFormulaNameCollection
            {
                get { return mMovableFormulaNameCollection; }
                set { mMovableFormulaNameCollection = value; }
            }
            public List<MovableFormulaViewModel> MovableFormulaViewModelCollection
            {
                get
                {
                    // A null assigned through the setter is replaced by a new empty list on the
                    // next read. The name collection has no such guard.
                    if (mMovableFormulaViewModelCollection == null)
                    {
                        mMovableFormulaViewModelCollection = new List<MovableFormulaViewModel>();
                    }
                    return mMovableFormulaViewModelCollection;
                }
                set
                {
                    mMovableFormulaViewModelCollection = value;
                }
            }

            /// <summary>
            /// Empties both collections in place, so any caller holding a reference to either list
            /// sees it cleared.
            /// </summary>
            public void ClearClipboard()
            {
                mMovableFormulaViewModelCollection.Clear();
                mMovableFormulaNameCollection.Clear();
            }
        }
    }
}

/*
 * Adds change notification, equality by ID and UI facets, a lazily created string-keyed store for
 * extra data, and weakly referenced dependency source and target lists to ParameterBase.
 * RaisePropertyChanged(string) fires PropertyChanged on the calling thread and is reached from the
 * other part through RaisePropertyChanged(Facets). Because the dependency lists hold WeakReference
 * entries, collected sources or targets drop out of them without explicit removal.
 */
using BelleRo.Utilities.BaseTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    ///     This is the abstract base class for Parameters.
    /// </summary>
    public abstract partial class ParameterBase : IParameterBase, INotifyPropertyChanged, IBroadcastNotifications,
        IXmlSerializable, IDependencySource<ParameterBase>, IDependencyTarget<ParameterBase>
    {
        #region Properties

        #region ISystemItemBase Members
        #endregion

        #endregion

        #region Methods

        #region ISystemItemBase Members

        #region ISystemItemBase Interface Implementation
        #endregion

        #region Notifications

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region PropertyChangedEventHandler

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected void RaisePropertyChanged(string info)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(info));
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;

            if (propertyChanged != null)
                propertyChanged(this, eventArgs);
        }

        #endregion

        #region IBroadcastNotifications Members

        /// <summary>
        /// Persistent and overridable have no UI property name, so only three events are actually
        /// raised.
        /// </summary>
        public virtual void BroadcastAllChangeNotifications()
        {
            RaisePropertyChanged(_modifiable.Facet);
            RaisePropertyChanged(_visible.Facet);
            RaisePropertyChanged(_available.Facet);
            RaisePropertyChanged(_persistent.Facet);
            RaisePropertyChanged(_overridable.Facet);
        }
        #endregion

        #endregion

        #region IXmlSerializable Members

        #endregion

        #region Object

        #region ICloneable Members

        #endregion

        #region IEquatable<ISystemItemBase> Members

        /// <summary>
        /// Persistent and overridable are not compared; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool IsEqualTo(ParameterBase comparedParameter)
        {
            var equals = comparedParameter.ID == ID
                && comparedParameter.GetIsModifiable() == GetIsModifiable()
                && comparedParameter.GetIsVisible() == GetIsVisible()
                && comparedParameter.GetIsAvailable() == GetIsAvailable();
            return equals;
        }

        internal bool IsEqualToIgnoringProperties(ParameterBase comparedParameter)
        {
            var equals = comparedParameter.ID == ID;
            return equals;
        }

        #endregion

        #region ToString

        public override String ToString()
        {
            return ID;
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region Additional members
        #endregion
        #region ExtendedData

        /// <summary>
        /// Stays null until the first SetExtendedData.
        /// </summary>
        private Dictionary<string, object> _extendedData;

        /// <summary>
        /// An existing entry with the same id is overwritten; a null id throws
        /// ArgumentNullException from the dictionary.
        /// </summary>
        public void SetExtendedData(string dataId, object data)
        {
            if(this._extendedData == null)
                this._extendedData = new Dictionary<string, object>();

            this._extendedData[dataId] = data;
        }

        /// <summary>
        /// Returns null both for a missing id and for an entry stored as null, so the two cases
        /// cannot be told apart.
        /// </summary>
        public Object GetExtendedData(string dataId)
        {
            if(_extendedData == null)
                return null;

            object result;
            if(!_extendedData.TryGetValue(dataId, out result))
                return null;

            return result;
        }

        #endregion
        #region Dependencies

        /// <summary>
        /// Weak references let targets and sources be collected; dead entries are pruned on each
        /// add and remove.
        /// </summary>
        private List<WeakReference> _dependencyTargets;
        private List<WeakReference> _dependencySources;

        /// <summary>
        /// Null rather than empty until the first AddDependent; collected targets are skipped.
        /// </summary>
        public IEnumerable<IDependencyTarget<ParameterBase>> DependencyTargets
        {
            get
            {
                if(_dependencyTargets != null)
                    return
                        _dependencyTargets.Select(r => r.Target).Where(t => t != null).Cast
                            <IDependencyTarget<ParameterBase>>();

                return null;
            }
        }

        /// <summary>
        /// Duplicates are detected by reference, so adding the same target twice keeps one entry.
        /// </summary>
        public void AddDependent(IDependencyTarget<ParameterBase> dependencyTarget)
        {
            if(!this._allowDependencies)
            {
                throw new InvalidOperationException(
                    "Attempt made to add dependency on a parameter that has them disallowed");
            }

            if(this._dependencyTargets == null)
            {
                this._dependencyTargets = new List<WeakReference>();
            }

            this._dependencyTargets.RemoveAll(r => r.Target == null);

            if(this._dependencyTargets.Any(r => r.Target == dependencyTarget))
                return;

            this._dependencyTargets.Add(new WeakReference(dependencyTarget));
        }

        /// <summary>
        /// Also prunes collected entries while removing the target.
        /// </summary>
        public void RemoveDependent(IDependencyTarget<ParameterBase> dependencyTarget)
        {
            if(this._dependencyTargets != null)
                this._dependencyTargets.RemoveAll(r => r.Target == null || r.Target == dependencyTarget);
        }

        public IEnumerable<IDependencySource<ParameterBase>> DependencySources
        {
            get
            {
                if(this._dependencySources != null)
                    return
                        this._dependencySources.Select(r => r.Target).Where(t => t != null).Cast
                            <IDependencySource<ParameterBase>>();

                return null;
            }
        }

        /// <summary>
        /// The same pruning and duplicate rule as AddDependent, applied to sources.
        /// </summary>
        public void AddDependencyOn(IDependencySource<ParameterBase> dependencySource)
        {
            if(!this._allowDependencies)
            {
                throw new InvalidOperationException(
                    "Attempt made to add dependency on a parameter that has them disallowed");
            }

            if(this._dependencySources == null)
            {
                this._dependencySources = new List<WeakReference>();
            }

            this._dependencySources.RemoveAll(r => r.Target == null);

            if(this._dependencySources.Any(r => r.Target == dependencySource))
                return;

            this._dependencySources.Add(new WeakReference(dependencySource));
        }

        public void RemoveDependencyOn(IDependencySource<ParameterBase> dependencySource)
        {
            if(this._dependencySources != null)
                this._dependencySources.RemoveAll(r => r.Target == null || r.Target == dependencySource);
        }
        #endregion
    }
}

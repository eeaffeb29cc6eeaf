/*
 * Runs its child activities one after another, in list order. Execute schedules the first child
 * with a shared completion callback; each time a child completes, InternalExecute works out which
 * child that was, schedules the next one and records its index in the per-instance hint variable.
 * Both child and variable collections are created on first read and reject null items, and
 * CacheMetadata registers them with the workflow runtime before execution.
 */
using System;
using System.Activities;
using System.Activities.DynamicUpdate;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Markup;
using GALRARIX.Workflow.SoftMaxPro;
using GALRARIX.Workflow.Annotations;

namespace GALRARIX.Workflow.Presentation.Activities.RootActivity
{
    public class RootActivity : NativeActivity, IActivityHost
    {
        private Collection<Activity> _activities;

        private Collection<Variable> _variables;

        /// <summary>
        /// Held as an implementation variable so each running instance keeps its own index, read
        /// and written through the execution context rather than on the shared activity object.
        /// </summary>
        private readonly Variable<int> _lastIndexHint;

        /// <summary>
        /// Created once in the constructor so every child is scheduled with the same callback.
        /// </summary>
        private readonly CompletionCallback _onChildComplete;

        public RootActivity()
        {
            DisplayName = "Home";
            _lastIndexHint = new Variable<int>();
            _onChildComplete = InternalExecute;
        }

        /// <summary>
        /// Lazily created; adding a null item throws ArgumentNullException.
        /// </summary>
        public Collection<Variable> Variables
        {
            get
            {
                if (_variables != null)
                {
                    return _variables;
                }
                _variables = new ValidatingCollection<Variable>
                    {
                        OnAddValidationCallback = item =>
                            {
                                if (item == null)
                                {
                                    throw new ArgumentNullException("item");
                                }
                            }
                    };
                return _variables;
            }
        }

        /// <summary>
        /// Marks Variables as a property to handle before Activities in XAML.
        /// </summary>
        [DependsOn("Variables")]
        public Collection<Activity> Activities
        {
            get
            {
                if (_activities == null)
                {
                    _activities = new ValidatingCollection<Activity>
                        {
                            OnAddValidationCallback = item =>
                                {
                                    if (item == null)
                                    {
                                        throw new ArgumentNullException("item");
                                    }
                                }
                        };
                }
                return _activities;
            }
        }

        protected override void OnCreateDynamicUpdateMap(NativeActivityUpdateMapMetadata metadata, Activity originalActivity)
        {
            // Compares every pair of children by reference; if the same activity instance appears
            // twice, dynamic update inside this activity is disallowed. The break only leaves the
            // inner loop.
            for (int i = 0; i < Activities.Count - 1; i++)
            {
                for (int j = i + 1; j < Activities.Count; j++)
                {
                    if (Activities[i] == Activities[j])
                    {
                        metadata.DisallowUpdateInsideThisActivity("SequenceDuplicateReferences");
                        break;
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "This code is being shipped in the .NET 3.5 profile")]
        protected override void CacheMetadata(NativeActivityMetadata metadata)
        {
            metadata.SetChildrenCollection(Activities);
            metadata.SetVariablesCollection(Variables);
            metadata.AddImplementationVariable(_lastIndexHint);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "This code is being shipped in the .NET 3.5 profile")]
        protected override void Execute(NativeActivityContext context)
        {
            // With no children nothing is scheduled, so the activity completes right away.
            if (_activities != null && Activities.Count > 0)
            {
                Activity child = Activities[0];
                context.ScheduleActivity(child, _onChildComplete);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "This code is being shipped in the .NET 3.5 profile.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "This code is being shipped in the .NET 3.5 profile.")]
        private void InternalExecute(NativeActivityContext context, ActivityInstance completedInstance)
        {
            //// if we have a scheduled child, execute it
            //// There can be cases where the _lastIndexHint happen not to correspond to the 
            //// currently completed activity. This happens when the last completed activity scheduled a sibling that 
            //// also completed before this activity started executing the next activity. Then when this activity schedules 
            //// another child only the lastIndexHint pointing to the prevous child can tell what was the last completed activity. 
            //// In this case we need to find the activity that completed and start off from there rather than from the index hint.
            int lastCompletedActivityIndex = _lastIndexHint.Get(context);
            // The hint is trusted only if it is in range and points at the child that just
            // completed; otherwise the index is looked up. Example: children A, B, C, hint 1, B
            // completes: Activities[1] is B, so the next index is 2 and C is scheduled. The hint
            // starts at the int default 0, which matches the first child scheduled by Execute.
            if (lastCompletedActivityIndex >= Activities.Count || Activities[lastCompletedActivityIndex] != completedInstance.Activity)
            {
                lastCompletedActivityIndex = Activities.IndexOf(completedInstance.Activity);
            }
            int nextActivityIndex = lastCompletedActivityIndex + 1;
            // After the last child completes the next index equals Count, so nothing more is
            // scheduled and the activity finishes.
            if (nextActivityIndex == Activities.Count)
            {
                // No activities remain, and none was just scheduled. Completed.
                return;
            }
            Activity nextActivityToExecute = Activities[nextActivityIndex];
            context.ScheduleActivity(nextActivityToExecute, _onChildComplete);
            // Stored after scheduling so the next completion can find its position without a
            // search.
            _lastIndexHint.Set(context, nextActivityIndex);
        }
    }
}

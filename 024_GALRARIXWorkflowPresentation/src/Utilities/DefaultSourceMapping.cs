/*
 * Builds a debugger source map that gives each activity in a workflow tree a synthetic line
 * number, with a null file name. A recursive walk uses WorkflowInspectionServices to visit
 * children, and a running counter is threaded through Aggregate. Expression activities consume
 * numbers but get no entry, and an activity already in the map is not added twice.
 */
using System;
using System.Activities;
using System.Activities.Debugger;
using System.Activities.XamlIntegration;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.Workflow.Annotations;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    public class DefaultSourceMapping : IDebugSourceMapping
    {
        [NotNull]
        public Dictionary<object, SourceLocation> GetSourceLocationMapping([NotNull] object rootActivity)
        {
            if (rootActivity == null)
            {
                throw new ArgumentNullException(nameof(rootActivity));
            }

            var newMapping = new Dictionary<object, SourceLocation>();
            // A root that is not an Activity yields an empty dictionary rather than an error.
            var activity = rootActivity as Activity;
            if (activity != null)
            {
                GetSourceLocationMappingInternal(activity, 1, newMapping);
            }
            return newMapping;
        }

        /// <summary>
        /// Returns the last counter value used in this subtree, so the next sibling continues from
        /// it.
        /// </summary>
        private static int GetSourceLocationMappingInternal(Activity activity, int index, IDictionary<object, SourceLocation> input)
        {
            int currentIndex = index;
            // Expression activities get no entry, but their children are still walked below.
            if (activity as IValueSerializableExpression == null)
            {
                if (!input.ContainsKey(activity))
                {
                    currentIndex++;
                    var item = new SourceLocation(null, currentIndex);
                    input.Add(activity, item);
                }
            }
            return WorkflowInspectionServices.GetActivities(activity).Aggregate(currentIndex, (currentIndex1, activityToInvestigate) => GetSourceLocationMappingInternal(activityToInvestigate, ++currentIndex1, input));
        }
    }
}

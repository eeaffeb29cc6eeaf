/*
 * Supplies the workflow runtime with a host environment whose root is the given activity and which
 * exposes no named location references.
 */
using System.Activities;
using System.Collections.Generic;

namespace GALRARIX.Workflow
{
    internal class HostedWorkflowEnvironment : LocationReferenceEnvironment
    {
        private readonly Activity _root;

        public HostedWorkflowEnvironment(Activity root)
        {
            // Root is the activity passed in.
            _root = root;
        }

        /// <summary>
        /// Every reference is reported visible, while the lookups below find none, so no
        /// host-provided variable can be resolved by name.
        /// </summary>
        public override bool IsVisible(LocationReference locationReference)
        {
            return true;
        }

        public override bool TryGetLocationReference(string name, out LocationReference result)
        {
            result = null;
            return false;
        }

        public override IEnumerable<LocationReference> GetLocationReferences()
        {
            return new LocationReference[0];
        }

        public override Activity Root
        {
            get { return _root; }
        }
    }
}

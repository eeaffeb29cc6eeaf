using System;
using System.Activities.DurableInstancing;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.DurableInstancing;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace GALRARIX.Workflow
{
    /// <summary>
    /// Instance store that keeps the instance data as XML text in an <see cref="IWorkflowPersistence"/>,
    /// together with the id of the activity that was current when the instance was last saved.
    /// </summary>
    internal class XmlWorkflowInstanceStore : InstanceStore
    {
        private const string RootName = "InstanceData";
        private const string ValueName = "InstanceValue";
        private const string KeyName = "name";
        private const string LastActivityIdName = "lastActivityId";

        private readonly IWorkflowPersistence _persistence;

        private string _currentActivityId;

        private string _lastActivityId;

        /// <summary>
        /// Serves the instance already saved in the persistence.
        /// </summary>
        public XmlWorkflowInstanceStore(IWorkflowPersistence persistence)
            : this(persistence, persistence.InstanceId)
        {
        }

        /// <summary>
        /// Serves the instance with the given id; a saved instance gives the last activity id.
        /// </summary>
        public XmlWorkflowInstanceStore(IWorkflowPersistence persistence, Guid ownerInstanceId)
        {
            _persistence = persistence;
            OwnerInstanceId = ownerInstanceId;
            if (_persistence.HasInstance)
            {
                _lastActivityId = (string)XElement.Parse(_persistence.GetInstanceData()).Attribute(LastActivityIdName);
            }
            _currentActivityId = _lastActivityId;
        }

        /// <summary>
        /// Id of the workflow instance whose data this store keeps.
        /// </summary>
        public Guid OwnerInstanceId { get; private set; }

        /// <summary>
        /// Called once after each save of the instance.
        /// </summary>
        public Action InstanceSavedCallback { get; set; }

        /// <summary>
        /// Records the activity now running; it is written with the next save.
        /// </summary>
        public void SetCurrentActivityId(string activityId)
        {
            _currentActivityId = activityId;
        }

        /// <summary>
        /// The activity that was current when the instance was last saved, or null.
        /// </summary>
        public string GetLastActivityId()
        {
            return _lastActivityId;
        }

        protected override IAsyncResult BeginTryCommand(InstancePersistenceContext context, InstancePersistenceCommand command, TimeSpan timeout, AsyncCallback callback, object state)
        {
            if (command is CreateWorkflowOwnerCommand)
            {
                var ownerId = Guid.NewGuid();
                context.BindInstanceOwner(ownerId, ownerId);
            }
            else if (command is LoadWorkflowCommand)
            {
                context.LoadedInstance(InstanceState.Initialized, Deserialize(_persistence.GetInstanceData()), null, null, null);
            }
            else if (command is SaveWorkflowCommand)
            {
                Save((SaveWorkflowCommand)command);
            }

            // Every other command (such as deleting the owner) needs no work here.
            return new CompletedAsyncResult<bool>(true, callback, state);
        }

        protected override bool EndTryCommand(IAsyncResult result)
        {
            return CompletedAsyncResult<bool>.End(result);
        }

        private void Save(SaveWorkflowCommand command)
        {
            if (command.CompleteInstance)
            {
                // A completed instance cannot be resumed, so its data is cleared.
                _persistence.SetInstanceData(null, Guid.Empty);
            }
            else if (command.InstanceData.Count > 0)
            {
                _lastActivityId = _currentActivityId;
                _persistence.SetInstanceData(Serialize(command.InstanceData), OwnerInstanceId);
            }

            // Read once, since the callback may clear itself.
            var instanceSaved = InstanceSavedCallback;
            instanceSaved?.Invoke();
        }

        private string Serialize(IDictionary<XName, InstanceValue> instanceData)
        {
            var root = new XElement(RootName);
            if (_lastActivityId != null)
            {
                root.SetAttributeValue(LastActivityIdName, _lastActivityId);
            }

            foreach (var pair in instanceData)
            {
                // Write-only values are never loaded back, and deleted values hold nothing.
                if (pair.Value.IsDeletedValue || (pair.Value.Options & InstanceValueOptions.WriteOnly) == InstanceValueOptions.WriteOnly)
                {
                    continue;
                }

                root.Add(new XElement(ValueName, new XAttribute(KeyName, pair.Key.ToString()), SerializeObject(pair.Value.Value)));
            }

            return root.ToString();
        }

        private static IDictionary<XName, InstanceValue> Deserialize(string instanceData)
        {
            return XElement.Parse(instanceData).Elements(ValueName).ToDictionary(
                element => XName.Get((string)element.Attribute(KeyName)),
                element => new InstanceValue(DeserializeObject(element.Elements().First())));
        }

        private static XElement SerializeObject(object value)
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                new NetDataContractSerializer().WriteObject(writer, value);
            }
            return document.Root;
        }

        private static object DeserializeObject(XElement element)
        {
            using (var reader = element.CreateReader())
            {
                return new NetDataContractSerializer().ReadObject(reader);
            }
        }
    }
}

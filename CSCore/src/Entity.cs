/*
 * Abstract base that gives each instance a fresh random InstanceId, along with a string Id and a
 * server action name. It also provides a reflection helper that copies property values by name.
 */
using System;
using System.Reflection;

namespace CSCore
{

    public abstract class Entity
    {
        /// <summary>
        /// Set once per construction by InitialIze. Both constructors call it, and nothing else
        /// writes this field.
        /// </summary>
        Guid _instanceId;

        public Entity()
        {
            InitialIze();
        }

        public Entity(string theServerAction)
        {
            ServerAction = theServerAction;
            InitialIze();
        }

        public string Id { get; set; }

        public string ServerAction { get; set; }

        public Guid InstanceId
        {
            get
            {
                return _instanceId;
            }
        }

        protected void CopyProperties(object source, object destination)
        {
            var destinationProperties = destination.GetType().GetRuntimeProperties();
            foreach (PropertyInfo destinationPropertyInfo in destinationProperties)
            {
                PropertyInfo sourcePropertyInfo = source.GetType().GetRuntimeProperty(destinationPropertyInfo.Name);
                // InstanceId is skipped because it has no setter, so SetValue on it would throw.
                // Skipping it also lets the destination keep its own identity.
                if (sourcePropertyInfo.Name.Equals("InstanceId", StringComparison.CurrentCultureIgnoreCase)) { continue; }
                destinationPropertyInfo.SetValue(destination, sourcePropertyInfo.GetValue(source, null), null);
            }
        }

        void InitialIze()
        {
            _instanceId = System.Guid.NewGuid();
        }
    }
}

/*
 * Base for models: each new instance gets a fresh random InstanceId, and Action starts at -1 until
 * a caller sets it.
 */
using System;
using Newtonsoft.Json;
using NodaTime;

namespace CSCore
{
    public class ModelBase
    {
        public ModelBase()
        {
            Action = -1;
            InstanceId = System.Guid.NewGuid();
        }

        public string Id { get; set; }

        public int Action { get; set; }

        public Guid InstanceId { get; set; }

    }

}

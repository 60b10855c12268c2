/*
 * Maps one server environment to its URL inside a configuration entry.
 */
using TeltaLor.Client.Enumerations;
using System;

namespace TeltaLor.Client.Configuration.Models
{
    internal class TeltaLorApiServerItem
    {
        public TeltaLorApiServerEnvironment Environment { get; set; }
        public string Url { get; set; }
    }
}

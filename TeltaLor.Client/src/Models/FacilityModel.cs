/*
 * Plain data holder pairing a facility's Guid with its organization name.
 */
using TeltaLor.Client.Enumerations;
using System;

namespace TeltaLor.Client.Models
{
    public class FacilityModel
    {
        public Guid Guid { get; set; }
        public string OrganizationName { get; set; }
    }
}

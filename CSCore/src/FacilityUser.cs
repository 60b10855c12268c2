/*
 * Facility staff member model with name, role and organization fields.
 */
using System;

namespace CSCore
{
    public class FacilityUser : ModelBase
    {
        public FacilityUser()
        {
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Role { get; set; }


        /// <summary>
        /// Joins the two names with one space, so first "A" and last "B" give "A B". A null part
        /// concatenates as empty and leaves a stray space.
        /// </summary>
        public string FullName { get { return FirstName + " " + LastName; } }

        public Guid OrganizationId { get; set; }


        public string OrganizationName { get; set; }
    }
}

/*
 * Lists four organization kinds: facility, pharmacy, corporate and admin.
 */
namespace TeltaLor.Client.Models {
    public enum OrganizationType {
        Facility,
        Pharmacy,
        Corporate,
        Admin
    }
}

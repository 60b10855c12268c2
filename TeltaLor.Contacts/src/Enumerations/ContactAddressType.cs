/*
 * Address kinds listed in contact lookups; Home is 0, Shipping 3.
 */
namespace TeltaLor.Contacts.Enumerations
{
    public enum ContactAddressType
    {
        Home,
        Work,
        Billing,
        Shipping
    }
}

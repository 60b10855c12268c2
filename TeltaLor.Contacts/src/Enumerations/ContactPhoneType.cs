/*
 * Phone kinds listed in contact lookups; Home is 0, Fax 3.
 */
namespace TeltaLor.Contacts.Enumerations
{
    public enum ContactPhoneType
    {
        Home,
        Work,
        Mobile,
        Fax,
    }
}

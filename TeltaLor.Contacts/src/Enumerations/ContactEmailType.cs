/*
 * Email kinds listed in contact lookups; Personal is 0, Work 1.
 */
namespace TeltaLor.Contacts.Enumerations
{
    public enum ContactEmailType
    {
        Personal,
        Work
    }
}

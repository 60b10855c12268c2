/*
 * Two gender values; because Female is zero, an unset Gender field defaults to Female.
 */
namespace TeltaLor.Incidents.Enumerations
{
    public enum Gender
    {
        Female,
        Male
    }
}

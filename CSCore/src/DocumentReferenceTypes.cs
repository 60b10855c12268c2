/*
 * Holds a document reference type name as a compile-time string.
 */
namespace CSCore
{
    public static class DocumentReferenceTypes	
    {
	public const string Incident = "Incident";
    }
}

/*
 * Kinds of data to record. The default value is Text (0), not None (3).
 */
namespace CSCore
{
    public enum DataToRecordType
    {
        Text,
        Number,
        List,
        None,
    }
}

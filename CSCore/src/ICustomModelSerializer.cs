/*
 * Turns a ModelBase instance into a string through its single Serialize method.
 */
namespace CSCore
{
    public interface ICustomModelSerializer
    {
        string Serialize(ModelBase sourceEntity);
    }
}

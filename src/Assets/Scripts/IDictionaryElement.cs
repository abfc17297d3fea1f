/*
 * Key and value pair that implementers expose for reading and writing.
 */
namespace Assets.Scripts
{
    public interface IDictionaryElement<TKey, TValue>
    {
        TKey Key { get; set; }
        TValue Value { get; set; }
    }
}

/*
 * Read-only contract for types exposing an element count and integer indexing.
 */
namespace NewDataMerger
{
    public interface ICountAndIndexable<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }
}

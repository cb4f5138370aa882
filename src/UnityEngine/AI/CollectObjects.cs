/*
 * Which objects to collect: all, those in a volume, or children.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }
}

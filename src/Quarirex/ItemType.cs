/*
 * Serializable item categories, with an everything value alongside the concrete kinds.
 */
using Quarirex;

namespace Quarirex
{
    [System.Serializable]
    public enum ItemType { consumable, material, equipment, construction, painting, everything, glowstone, drink, book, miscellaneous }
}

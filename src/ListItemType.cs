/*
 * Defines the three kinds of entry a list item can be.
 */
namespace NXViewDetails
{
    internal enum ListItemType
    {
        Normal,
        Heading,
        Total,
    }
}

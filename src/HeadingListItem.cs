namespace NXViewDetails
{
    /// <summary>
    /// A heading row, whose name and value show as given.
    /// </summary>
    internal class HeadingListItem : ListItem
    {
        public HeadingListItem(string name, string value)
            : base(name, value, ListItemType.Heading)
        {
        }
    }
}

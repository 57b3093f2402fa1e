namespace NXViewDetails
{
    /// <summary>
    /// A whole-number document property, such as the page count.
    /// </summary>
    internal class IntegerListItem : ListItem
    {
        public IntegerListItem(string name, int value)
            : base(FormatName(name, 1), value.ToString("N0"), ListItemType.Normal)
        {
        }
    }
}

namespace NXViewDetails
{
    /// <summary>
    /// A scaled size with the number of items that make it up.
    /// </summary>
    internal class SizeCountListItem : ListItem
    {
        public SizeCountListItem(string name, long size, int count, int level)
            : base(FormatName(name, level),
                string.Format(Properties.Resources.CountFormat, FormatSize(size), count),
                ListItemType.Normal)
        {
        }
    }
}

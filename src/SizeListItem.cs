namespace NXViewDetails
{
    /// <summary>
    /// A size, scaled and in exact bytes; the total row is one of these.
    /// </summary>
    internal class SizeListItem : ListItem
    {
        public SizeListItem(string name, long size, bool isTotal, int level)
            : base(FormatName(name, level),
                string.Format(Properties.Resources.SizeFormat, FormatSize(size), size.ToString("N0")),
                isTotal ? ListItemType.Total : ListItemType.Normal)
        {
        }
    }
}

namespace NXViewDetails
{
    /// <summary>
    /// One row of the details list: the name and value that the window shows, and how it shows
    /// them.
    /// </summary>
    internal abstract class ListItem
    {
        private static readonly string[] SizeUnits = { "bytes", "KB", "MB", "GB", "TB" };

        protected ListItem(string nameFormatted, string value, ListItemType itemType)
        {
            NameFormatted = nameFormatted;
            Value = value;
            ItemType = itemType;
        }

        public string NameFormatted { get; }

        public string Value { get; }

        public ListItemType ItemType { get; }

        /// <summary>
        /// The analyzer's key shows as its DataKey_ resource where one exists, else as given. Rows
        /// of level 2 stand under a category and are indented by four spaces.
        /// </summary>
        protected static string FormatName(string key, int level)
        {
            string name = Properties.Resources.ResourceManager.GetString("DataKey_" + key, Properties.Resources.Culture) ?? key;
            return new string(' ', 4 * (level - 1)) + name;
        }

        /// <summary>
        /// The size in the largest unit that keeps it at 1 or more: 1536 gives "1.5 KB".
        /// </summary>
        protected static string FormatSize(long size)
        {
            double scaled = size;
            int unit = 0;
            while (scaled >= 1024 && unit < SizeUnits.Length - 1)
            {
                scaled /= 1024;
                unit++;
            }
            return $"{scaled:0.##} {SizeUnits[unit]}";
        }
    }
}

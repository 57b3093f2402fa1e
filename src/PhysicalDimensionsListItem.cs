using System.Globalization;

namespace NXViewDetails
{
    /// <summary>
    /// A width and height given in points (1/72 inch), shown in whole millimetres where the
    /// user's region is metric and in inches elsewhere.
    /// </summary>
    internal class PhysicalDimensionsListItem : ListItem
    {
        public PhysicalDimensionsListItem(string name, double width, double height)
            : base(FormatName(name, 1), FormatDimensions(width / 72, height / 72), ListItemType.Normal)
        {
        }

        private static string FormatDimensions(double widthInches, double heightInches)
        {
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                return string.Format(Properties.Resources.DimensionsMillimetres,
                    (widthInches * 25.4).ToString("0"), (heightInches * 25.4).ToString("0"));
            }
            return string.Format(Properties.Resources.DimensionsInches,
                widthInches.ToString("0.##"), heightInches.ToString("0.##"));
        }
    }
}

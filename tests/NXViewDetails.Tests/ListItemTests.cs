/*
 * Builds one row of each kind and checks the name text, value text and row type that each shows,
 * which come from the resource strings and number formatting.
 */
using System.Globalization;
using System.Threading;
using Xunit;

namespace NXViewDetails.Tests
{
    public class ListItemTests
    {
        [Fact]
        public void RowsShowTheirNamesAndValuesByTheDisplayRules()
        {
            // Fixes the culture so N0 gives comma group separators and fractions use a dot.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            var heading = new HeadingListItem("images", "Size");
            Assert.Equal(("images", "Size", ListItemType.Heading), (heading.NameFormatted, heading.Value, heading.ItemType));

            var total = new SizeListItem("total", 1536, true, 1);
            Assert.Equal(("Total", "1.5 KB (1,536 Bytes)", ListItemType.Total), (total.NameFormatted, total.Value, total.ItemType));

            var small = new SizeListItem("images", 100, false, 1);
            Assert.Equal(("Images", "100 bytes (100 Bytes)", ListItemType.Normal), (small.NameFormatted, small.Value, small.ItemType));

            // Level 2 indents the name by four spaces, and "png" shows as given. 2048 bytes divide
            // once by 1024 to give 2 KB.
            var item = new SizeCountListItem("png", 2048, 3, 2);
            Assert.Equal(("    png", "2 KB (3 Items)"), (item.NameFormatted, item.Value));

            var pages = new IntegerListItem("pageCount", 1234);
            Assert.Equal(("Pages", "1,234"), (pages.NameFormatted, pages.Value));

            var pageSize = new PhysicalDimensionsListItem("pageSize", 612, 792);
            // 612 by 792 points is 8.5 by 11 inches, or 215.9 by 279.4 mm rounded to 216 by 279;
            // the expected text follows the same region test as the code.
            Assert.Equal(RegionInfo.CurrentRegion.IsMetric ? "216 x 279 MM" : "8.5 x 11 Inches", pageSize.Value);
        }
    }
}

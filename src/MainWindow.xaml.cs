/*
 * Shows one file's size breakdown and optional properties, read from a JSON string, as rows of a
 * two-column list, and copies those rows to the clipboard. The constructor binds the copy command
 * and hands the JSON to LoadData, which flattens it into a list of ListItem rows and publishes
 * them with the file name, folder and help link as the window's DataContext. GetHtml and GetText
 * later read that same object back to build the HTML and tab-separated text that OnCopyExecuted
 * puts on the clipboard. The list view handlers stretch the value column to the free width and
 * stop rows from reacting to the mouse.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NXViewDetails.Properties;

namespace NXViewDetails
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : BaseWindow
    {
        // https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/commanding-overview
        public static readonly RoutedUICommand CopyCommand = new RoutedUICommand
        (
            "Copy",
            "Copy",
            typeof(MainWindow),
            new InputGestureCollection
            {
                new KeyGesture(Key.C, ModifierKeys.Control)
            }
        );

        /// <summary>
        /// Takes the file's full path, the JSON describing its contents and the address used for
        /// the help link.
        /// </summary>
        public MainWindow(string filePath, string json, string helpUri)
        {
            InitializeComponent();

            // Attaches the Ctrl+C gesture declared on CopyCommand to OnCopyExecuted for this
            // window.
            CommandBindings.Add(new CommandBinding(CopyCommand, OnCopyExecuted));

            LoadData(filePath, json, helpUri);
        }

        /// <summary>
        /// Expects a root object with a "sizes" array and an optional "properties" array. Rows are
        /// added in display order: a heading, the size rows, a total row, then a second heading and
        /// the property rows if any.
        /// </summary>
        private void LoadData(string filePath, string jsonString, string helpUri)
        {
            string fileName = Path.GetFileName(filePath);
            string folderPath = Path.GetDirectoryName(filePath);

            List<ListItem> items = new List<ListItem>();

            items.Add(new HeadingListItem(Properties.Resources.HeadingContentType, Properties.Resources.HeadingSize));

            JToken root = JsonConvert.DeserializeObject<JToken>(jsonString);
            long totalSize = 0;
            // Each size entry is either a "categories" group with nested items or a single
            // "summary" value. Any other type aborts loading with an exception.
            foreach (JToken item in root["sizes"])
            {
                string type = item["type"].Value<string>();
                switch (type)
                {
                    case "categories":
                        {
                            // The index is saved before the children are added so the group's own
                            // row can be inserted ahead of them. For example, with only the
                            // heading present (index 1) and children of sizes 100, 0 and 50, rows
                            // for 100 and 50 land at 1 and 2. The group row with 150 is then
                            // inserted at 1.
                            int position = items.Count;
                            long total = 0;
                            int totalCount = 0;
                            foreach (JToken categoryItem in item["items"])
                            {
                                long size = categoryItem["size"].Value<long>();
                                int count = categoryItem["count"].Value<int>();
                                total += size;
                                // Counts are summed even for children whose size is zero. So a
                                // group's count can include entries that get no row of their own.
                                totalCount += count;

                                if (size > 0)
                                {
                                    // Child rows are created with level 2 and the group row with
                                    // level 1.
                                    items.Add(new SizeCountListItem
                                    (
                                        categoryItem["name"].Value<string>(),
                                        size,
                                        count,
                                        2
                                    ));
                                }
                            }
                            // A group whose sizes add up to zero gets no row of its own. Its total
                            // is still added to totalSize below, where it changes nothing.
                            if (total > 0)
                            {
                                items.Insert(position,
                                    new SizeCountListItem
                                    (
                                        item["name"].Value<string>(),
                                        total,
                                        totalCount,
                                        1
                                    )
                                );
                            }
                            totalSize += total;
                        }
                        break;
                    case "summary":
                        {
                            // A summary with size zero is skipped entirely, neither shown nor
                            // added to the total.
                            long size = item["size"].Value<long>();
                            if (size > 0)
                            {
                                // The "count" key is optional here. SelectToken returns null when
                                // it is absent, and then a size-only row is used instead.
                                if (item.SelectToken("count") != null)
                                {
                                    items.Add(
                                        new SizeCountListItem
                                        (
                                            item["name"].Value<string>(),
                                            size,
                                            item["count"].Value<int>(),
                                            1
                                        )
                                    );
                                }
                                else
                                {
                                    items.Add(
                                        new SizeListItem
                                        (
                                            item["name"].Value<string>(),
                                            size,
                                            false,
                                            1
                                        )
                                    );
                                }

                                totalSize += size;
                            }
                        }
                        break;
                    default:
                        {
                            throw new InvalidDataException("Unexpected JSON");
                        }
                }
            }
            // The total covers only the groups and the nonzero summaries counted above. The label
            // is the literal "total", and this is the only size row created with true as its third
            // argument.
            items.Add(new SizeListItem("total", totalSize, true, 1));

            if (root.SelectToken("properties") != null)
            {
                items.Add(new HeadingListItem(Properties.Resources.HeadingProperties, ""));
                foreach (JToken item in root["properties"])
                {
                    // Unlike the size types, an unknown property type is skipped silently rather
                    // than treated as an error.
                    string type = item["type"].Value<string>();
                    switch (type)
                    {
                        case "integer":
                            items.Add(
                                new IntegerListItem(
                                    item["name"].Value<string>(),
                                    item["value"].Value<int>()
                                )
                            );
                            break;
                        case "sizeBytes":
                            items.Add(
                                new SizeListItem(
                                item["name"].Value<string>(),
                                item["value"].Value<long>(),
                                false,
                                1
                            )
                            );
                            break;
                        // A point-based dimensions property carries separate "width" and "height"
                        // values instead of a single "value".
                        case "physicalDimensionsPoints":
                            items.Add(new PhysicalDimensionsListItem
                            (
                                item["name"].Value<string>(),
                                item["width"].Value<double>(),
                                item["height"].Value<double>()
                            ));
                            break;
                        default:
                            break;

                    }
                }
            }

            // An anonymous type is used here, and GetHtml and GetText read its members back
            // through dynamic. Renaming FileName, FolderPath or Items therefore fails only at run
            // time, when copying.
            DataContext = new
            {
                HelpUri = helpUri,
                FileName = fileName,
                FolderPath = folderPath,
                Items = items
            };
        }

        /// <summary>
        /// Both an HTML and a plain-text form are offered, so the target application can pick
        /// either one. The second argument to SetDataObject keeps the data on the clipboard after
        /// this application exits.
        /// </summary>
        private async void OnCopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DataObject dataObject = new DataObject();
            dataObject.SetData(DataFormats.Html, ClipboardHtml.ConvertHtmlToClipboardData(GetHtml()));
            dataObject.SetData(DataFormats.UnicodeText, GetText());

            Clipboard.SetDataObject(dataObject, true);

            // Checking IsOpen stops a second copy within the two-second window from reopening or
            // cutting short the popup. The clipboard is still updated on every copy.
            if (!copiedPopup.IsOpen)
            {
                copiedPopup.IsOpen = true;
                await Task.Delay(2000);
                copiedPopup.IsOpen = false;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds one table row per list item, with heading items written as th cells and all
        /// others as td cells. Names and values are HTML-encoded, and the path line is written
        /// above the table.
        /// </summary>
        private string GetHtml()
        {
            StringBuilder sb = new StringBuilder();

            // listView inherits the window's DataContext unless it is set elsewhere, so this is
            // the anonymous object from LoadData.
            dynamic dataContext = listView.DataContext;

            string fileName = dataContext.FileName;
            string folderPath = dataContext.FolderPath;

            // Path.Combine rebuilds the full path from the parts that LoadData split apart.
            sb.AppendLine($"{Path.Combine(folderPath, fileName)}<br>");
            sb.AppendLine("<table>");

            foreach (ListItem listItem in (IList<ListItem>)dataContext.Items)
            {
                sb.Append("<tr>");

                bool isHeading = ListItemType.Heading == listItem.ItemType;

                sb.Append(isHeading ? "<th>" : "<td>");
                sb.Append(WebUtility.HtmlEncode(listItem.NameFormatted));
                sb.Append(isHeading ? "</th>" : "</td>");

                sb.Append(isHeading ? "<th>" : "<td>");
                sb.Append(WebUtility.HtmlEncode(listItem.Value));
                sb.Append(isHeading ? "</th>" : "</td>");

                sb.Append("</tr>");
            }

            sb.AppendLine("</table>");

            return sb.ToString();
        }

        /// <summary>
        /// Produces the path line followed by one "name&lt;tab&gt;value" line per row, including
        /// the heading rows, which lets the text paste into spreadsheet columns.
        /// </summary>
        private string GetText()
        {
            StringBuilder sb = new StringBuilder();

            dynamic dataContext = listView.DataContext;

            string fileName = dataContext.FileName;
            string folderPath = dataContext.FolderPath;

            sb.AppendLine(Path.Combine(folderPath, fileName));

            foreach (ListItem listItem in (IList<ListItem>)dataContext.Items)
            {
                sb.AppendLine($"{listItem.NameFormatted}\t{listItem.Value}");
            }

            return sb.ToString();
        }

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustColumns(sender as ListView);
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            // If the vertical scroll bar is visible we need the grid to allow more space
            DisableSelection(sender as ListView);
            AdjustColumns(sender as ListView);
        }

        /// <summary>
        /// Gives the second column all the width the first column and the scroll bar leave free.
        /// For example, a 400-wide list with a visible 17-wide scroll bar and a 150-wide first
        /// column gets 400 - 17 - 150 - 10 = 223. The 10 is kept as spare room.
        /// </summary>
        private void AdjustColumns(ListView listView)
        {
            GridView gridView = listView.View as GridView;
            var scrollViewer = FindVisualChild<ScrollViewer>(listView);
            bool scrollBarVisible = scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
            double actualWidth = listView.ActualWidth - (scrollBarVisible ? SystemParameters.VerticalScrollBarWidth : 0);
            gridView.Columns[1].Width = actualWidth - gridView.Columns[0].ActualWidth - 10;
        }

        /// <summary>
        /// Rows that ignore hit testing cannot be clicked, so they cannot be selected with the
        /// mouse. Only rows that already have a container are changed. ContainerFromItem gives null
        /// for the others, and the pattern match skips those.
        /// </summary>
        private void DisableSelection(ListView listView)
        {
            foreach (var item in listView.Items)
            {
                if (listView.ItemContainerGenerator.ContainerFromItem(item) is ListViewItem container)
                {
                    container.IsHitTestVisible = false;
                }
            }
        }

        /// <summary>
        /// Searches depth first, testing each child before descending into it. It returns the first
        /// match in that order, or null when none is found.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    return (T)child;
                }

                var childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // UseShellExecute hands the address to the shell, so it opens in the default handler
            // for its scheme instead of being run as a program path.
            ProcessStartInfo info = new ProcessStartInfo(((Hyperlink)sender).NavigateUri.ToString())
            {
                UseShellExecute = true
            };
            Process.Start(info);
        }
    }
}

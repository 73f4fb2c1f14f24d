// Stand-in for the renderers: what is on screen, as text. Walks the visual tree of the page on
// screen in order and keeps only what a user would see (IsVisible on itself and its ancestors,
// Opacity above 0: faded-out overlays count as hidden). ListView rows are made from the
// ItemTemplate for each item, as the renderer does. The same walk finds the targets of commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace GarmeNo.Host
{
    // One visible thing: its element, its own text (for finding it), how it prints, and the
    // ListView row it is in (Row 0 = not in a row).
    sealed class Item
    {
        public Element Element;
        public string Text;
        public string Display;
        public ListView List;
        public int Row;
    }

    static class Outline
    {
        public static List<Item> Walk(Page page)
        {
            var items = new List<Item>();
            foreach (var toolbarItem in page.ToolbarItems)
            {
                var name = string.IsNullOrEmpty(toolbarItem.Text) ? SourceName(toolbarItem.IconImageSource) : toolbarItem.Text;
                items.Add(new Item { Element = toolbarItem, Text = name, Display = $"[toolbar {name}]" });
            }
            Walk(page, items, null, 0);
            return items;
        }

        static void Walk(Element element, List<Item> items, ListView list, int row)
        {
            // Size, position and scrolling play no part here, so every visible view is listed,
            // even one a phone would draw off screen or under another view.
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0))
            {
                if (visual.IsVisible && hidden.Add(visual) && hooked.Add(visual))
                    visual.PropertyChanged += OnFaded;
                return;
            }
            void Add(string text, string display) => items.Add(new Item { Element = element, Text = text, Display = display, List = list, Row = row });
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text.Length > 0)
                        Add(text, HasGesture(label) || HasGesture(label.Parent as View) || (label as GarmeNo.UserControls.AttributedLabel)?.ShowPage != null ? $"[tap {text}]" : text);
                    return;
                case Button button:
                    var name = string.IsNullOrEmpty(button.Text) ? SourceName(button.ImageSource) : button.Text;
                    // A bare transparent button laid over an icon (the search buttons) is seen as the icon.
                    if (string.IsNullOrWhiteSpace(name) && button.Parent is Layout<View> layout && layout.Children.IndexOf(button) is int at && at > 0)
                        name = SourceName((layout.Children[at - 1] as Image)?.Source ?? (layout.Children[at - 1] as FFImageLoading.Forms.CachedImage)?.Source);
                    Add(name, $"[button {name}{(button.IsEnabled ? "" : " (disabled)")}]");
                    return;
                case Entry entry:
                    Add("", $"[entry placeholder=\"{entry.Placeholder}\" text=\"{entry.Text}\"{(entry.IsEnabled ? "" : " disabled")}]");
                    return;
                case Switch toggle:
                    Add("", $"[switch {(toggle.IsToggled ? "on" : "off")}]");
                    return;
                case Picker picker:
                    // Only the first eight choices are printed, while the phone's picker dialog
                    // lists all of them.
                    var choices = picker.Items.Take(8).ToList();
                    var more = picker.Items.Count > choices.Count ? $", … ({picker.Items.Count} items)" : "";
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    Add(picker.Title ?? "", $"[picker \"{picker.Title}\" items: {string.Join(", ", choices)}{more} selected: \"{selected}\"]");
                    return;
                case Image image:
                    if (HasGesture(image))
                        Add(SourceName(image.Source), $"[tap image {SourceName(image.Source)}]");
                    return;
                case FFImageLoading.Forms.CachedImage cached:
                    if (HasGesture(cached))
                        Add(SourceName(cached.Source), $"[tap image {SourceName(cached.Source)}]");
                    return;
                case ZXingScannerView scanner:
                    Add("", $"[scanner {(scanner.IsScanning ? "scanning" : "off")}{(scanner.IsTorchOn ? " torch" : "")}]");
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning)
                        Add("", "[spinner]");
                    return;
                case ListView listView:
                    if (listView.HeaderElement != null)
                        Walk(listView.HeaderElement, items, list, row);
                    var rows = Rows(listView);
                    if (rows.Count == 0)
                        items.Add(new Item { Element = listView, Display = "(list: no rows)", List = listView });
                    for (int i = 0; i < rows.Count; i++)
                        WalkCell(rows[i], items, listView, i + 1);
                    if (listView.FooterElement != null)
                        Walk(listView.FooterElement, items, list, row);
                    return;
            }
            foreach (var child in element.LogicalChildren.ToList())
                Walk(child, items, list, row);
        }

        static readonly HashSet<VisualElement> hidden = new HashSet<VisualElement>(), hooked = new HashSet<VisualElement>();

        // A faded-out view (a banner such as "Product not found") that the app shows for a moment
        // and hides again: printed as it appears, since the screen printed afterwards lacks it.
        static void OnFaded(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var visual = (VisualElement)sender;
            if (e.PropertyName != nameof(VisualElement.Opacity))
                return;
            if (visual.Opacity <= 0)
            {
                hidden.Add(visual);
                return;
            }
            if (!hidden.Remove(visual))
                return;
            var items = new List<Item>();
            Walk(visual, items, null, 0);
            var text = string.Join(" | ", items.Select(i => i.Display).Where(d => d.Length > 0));
            if (text.Length > 0)
                Console.WriteLine("SHOWN: " + text);
        }

        static void WalkCell(Cell cell, List<Item> items, ListView list, int row)
        {
            var start = items.Count;
            if (cell is ViewCell viewCell && viewCell.View != null)
                Walk(viewCell.View, items, list, row);
            else if (cell is TextCell textCell)
                items.Add(new Item { Element = cell, Text = textCell.Text, Display = $"{textCell.Text} {textCell.Detail}".Trim(), List = list, Row = row });
            // A row with nothing visible still has its line, so that row numbers are item numbers.
            if (items.Count == start)
                items.Add(new Item { Element = cell, Text = "", Display = "", List = list, Row = row });
        }

        // The rows' cells, made from the ItemTemplate for each item (and kept), as the renderer does.
        public static List<Cell> Rows(ListView listView)
        {
            // The Android ListView renderer makes cells only for rows scrolled into view and
            // reuses them. This makes a cell for every item, so all rows are listed however long
            // the list is.
            var templated = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            return Enumerable.Range(0, templated.Count).Select(i => templated[i]).ToList();
        }

        static string LabelText(Label label) => string.Join(" / ", ((label.FormattedText?.ToString() ?? label.Text) ?? "")
            .Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0));

        public static string SourceName(ImageSource source)
        {
            var name = source switch
            {
                null => "",
                FileImageSource file => file.File ?? "",
                UriImageSource uri => uri.Uri?.OriginalString ?? "",
                _ => source.GetType().Name,
            };
            name = name.Substring(name.LastIndexOf('/') + 1);
            var resources = name.IndexOf("Resources.", StringComparison.OrdinalIgnoreCase);
            return resources >= 0 ? name.Substring(resources + "Resources.".Length) : name;
        }

        static bool HasGesture(View view) =>
            view != null && view.GestureRecognizers.Any(g => g is TapGestureRecognizer || g is ClickGestureRecognizer);

        public static string Print()
        {
            var text = new StringBuilder();
            var page = Platform.Shown;
            var modals = Platform.Modals.ModalStack.Count;
            text.Append(string.IsNullOrEmpty(page.Title) ? $"== {page.GetType().Name} ==" : $"== {page.Title} == {page.GetType().Name}");
            if (modals > 0)
                text.Append($" (modal{(modals > 1 ? " " + modals : "")})");
            if (page.IsBusy)
                text.Append(" (busy)");
            text.AppendLine();
            if (modals == 0 && Platform.App.MainPage is TabbedPage tabs)
                text.AppendLine("tabs: " + string.Join(" ", tabs.Children.Select(t => t == tabs.CurrentPage ? $"[{t.Title}]" : t.Title)));
            ListView list = null;
            int row = 0;
            var line = new List<string>();
            void Flush()
            {
                if (row > 0)
                    text.AppendLine($"  row {row}: {string.Join(" | ", line.Where(s => s.Length > 0))}".TrimEnd());
                line.Clear();
            }
            foreach (var item in Walk(page))
            {
                if (item.Row != row || item.List != list)
                {
                    Flush();
                    list = item.List;
                    row = item.Row;
                }
                if (row > 0)
                    line.Add(item.Display);
                else
                    text.AppendLine("  " + item.Display);
            }
            Flush();
            return text.ToString();
        }
    }
}

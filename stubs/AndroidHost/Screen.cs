// Stands in for the phone's screen and touch: prints the top dialog or page as numbered text lines and
// turns the typed commands into touches on what was printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Graphics;
using Android.Support.V7.Widget;
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace AndroidHost
{
    /// <summary>
    /// The screen as text: one line per visible element, numbered where a touch can act on it.
    /// </summary>
    public sealed class Screen
    {
        /// <summary>One printed line; Tap and Set (type/pick) are what touches do to it.</summary>
        sealed class Item
        {
            public int Number;
            public string Line;
            public Action Tap;
            public Action<string> Set;
        }

        readonly List<Item> _lines = new List<Item>();
        readonly List<Item> _numbered = new List<Item>();
        readonly Browser _browser = new Browser();
        FlyoutPage _flyout;
        ListView _pullable;

        /// <summary>
        /// Prints what the phone shows now: the browser tab, the fingerprint prompt, a dialog, the flyout menu
        /// or the page. False when loading the browser's page went back into the app (print again once idle).
        /// </summary>
        public bool Print()
        {
            _lines.Clear();
            _numbered.Clear();
            _flyout = null;
            _pullable = null;
            if (Phone.BrowserUrl != null)
            {
                return _browser.Print(Phone.BrowserUrl);
            }
            if (Program.Finger is var finger && finger != null)
            {
                Console.WriteLine($"=== Fingerprint ===\n[Fingerprint] {finger.Value.Text}  (finger yes|no)");
                return true;
            }
            if (Program.Dialogs.Count > 0)
            {
                var (title, message, buttons) = Dialog(Program.Dialogs[0]);
                Console.WriteLine($"=== Dialog: {title} ===\n{(string.IsNullOrEmpty(message) ? "" : $"  {message}\n")}[buttons] {string.Join(" | ", buttons.Where(b => b != null))}");
                return true;
            }
            var chain = PageChain();
            if (chain.Count == 0)
            {
                Console.WriteLine("=== (no page) ===");
                return true;
            }
            var page = chain[chain.Count - 1];
            _flyout = chain.OfType<FlyoutPage>().LastOrDefault();
            if (_flyout?.IsPresented == true)
            {
                page = _flyout.Flyout;
                Console.WriteLine($"=== Menu: {Title(page)} ===");
            }
            else
            {
                Console.WriteLine($"=== {Title(page)} ===");
                // The app bar's items: the current page's, then those of the pages holding it (the toolbar's menu order).
                var tools = Enumerable.Reverse(chain).SelectMany(p => p.ToolbarItems).ToList();
                if (tools.Count > 0 && NavigationPage.GetHasNavigationBar(page))
                {
                    Console.WriteLine("[toolbar] " + string.Join(" | ", tools.Select(ToolbarText)));
                }
            }
            Walk(page, null);
            foreach (var item in _lines)
            {
                Console.WriteLine(item.Number > 0 ? $"{item.Number,3}. {item.Line}" : "     " + item.Line);
            }
            return true;
        }

        /// <summary>Runs one typed command (see Program).</summary>
        public void Run(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.FirstOrDefault()?.ToLowerInvariant() ?? "";
            var rest = line.Substring(verb.Length).Trim();
            if (Phone.BrowserUrl != null && !new[] { "back", "link", "push", "notification" }.Contains(verb))
            {
                // The sign-in page's one input: the user name typed as a line (or "type 1 NAME").
                _browser.SignIn(verb == "type" ? words.ElementAtOrDefault(2) ?? "" : line);
                return;
            }
            switch (verb)
            {
                case "tap":
                    var tap = Element(words).Tap ?? throw new InvalidOperationException(words[1] + " is not tappable");
                    Phone.Post(tap);
                    break;
                case "type":
                case "pick":
                    var set = Element(words).Set ?? throw new InvalidOperationException($"{words[1]} takes no {verb}");
                    var text = words.ElementAtOrDefault(2) ?? throw new InvalidOperationException(verb + " N TEXT");
                    Phone.Post(() => set(text));
                    break;
                case "answer": Answer(rest); break;
                case "back":
                    if (Program.Finger != null)
                    {
                        // Back closes the fingerprint prompt without a match.
                        Run("finger no");
                        break;
                    }
                    if (Program.Dialogs.Count > 0)
                    {
                        // Back closes a dialog as its cancel button does.
                        Answer(Dialog(Program.Dialogs[0]).Buttons.Last());
                        break;
                    }
                    _browser.Close();
                    Phone.Post(Phone.PressBack);
                    break;
                case "menu":
                    var flyout = _flyout ?? throw new InvalidOperationException("this page has no menu");
                    Phone.Post(() => flyout.IsPresented = !flyout.IsPresented);
                    break;
                case "finger":
                    var prompt = Program.Finger ?? throw new InvalidOperationException("no fingerprint prompt is open");
                    Program.Finger = null;
                    Phone.Post(() => prompt.Answer.SetResult(rest.StartsWith("y", StringComparison.OrdinalIgnoreCase)));
                    break;
                case "pull":
                    // The finger drags the list down: its pull-to-refresh.
                    var pulled = _pullable ?? throw new InvalidOperationException("no list here refreshes by pulling");
                    Phone.Post(((IListViewController)pulled).SendRefreshing);
                    break;
                case "link": Phone.Post(() => Phone.OpenLink(rest)); break;
                case "push":
                    var push = rest.Split('|');
                    Phone.Post(() => Phone.DeliverPush(push[0], push.ElementAtOrDefault(1), push.ElementAtOrDefault(2)));
                    break;
                case "notification":
                    Phone.Post(() =>
                    {
                        if (!Phone.TapNotification())
                        {
                            Console.WriteLine("(no notification to tap)");
                        }
                    });
                    break;
                case "": break;
                default:
                    Console.WriteLine("commands: tap N | type N TEXT | pick N ITEM | pull | back | answer BUTTON | menu | finger yes|no | link URL | push TITLE|BODY|PAGEURL | notification | quit");
                    break;
            }
        }

        Item Element(string[] words) =>
            words.Length > 1 && int.TryParse(words[1], out var n) && n >= 1 && n <= _numbered.Count
                ? _numbered[n - 1]
                : throw new InvalidOperationException("no element " + words.ElementAtOrDefault(1));

        /// <summary>The pages shown, from the app's main page (or the top modal page) to the current one.</summary>
        static List<Page> PageChain()
        {
            var chain = new List<Page>();
            var page = Xamarin.Forms.Application.Current?.MainPage;
            var modals = page?.Navigation.ModalStack;
            if (modals?.Count > 0)
            {
                page = modals[modals.Count - 1];
            }
            // The chain follows a FlyoutPage's Detail, a NavigationPage's CurrentPage and a
            // TabbedPage's CurrentPage, and stops at any other kind of page. A main page of
            // Flyout, then Navigation, then a content page gives three pages, and the last one is
            // printed.
            for (; page != null; page = page is FlyoutPage f ? f.Detail : page is NavigationPage n ? n.CurrentPage : (page as TabbedPage)?.CurrentPage)
            {
                chain.Add(page);
            }
            return chain;
        }

        static string Title(Page page)
        {
            var type = page.GetType().Name;
            return string.IsNullOrEmpty(page.Title) || page.Title == type ? type : $"{page.Title} ({type})";
        }

        /// <summary>A toolbar item (numbered) with the badge drawn on its menu icon, read from the activity's toolbar.</summary>
        string ToolbarText(ToolbarItem tool, int index)
        {
            // The toolbar item is added and then taken out of _lines, so it still gets the next
            // number for "tap N" but is printed on the [toolbar] line rather than as a line of its
            // own.
            var item = Add("", () => ((IMenuItemController)tool).Activate());
            _lines.Remove(item);
            var text = !string.IsNullOrEmpty(tool.Text) ? tool.Text : Source(tool.IconImageSource);
            var canvas = new Canvas();
            // 2131230971: the head's Resource.Id.toolbar.
            if (Phone.TopActivity?.FindViewById(2131230971) is Toolbar toolbar && index < toolbar.Menu.Size())
            {
                toolbar.Menu.GetItem(index).Icon?.Draw(canvas);
            }
            var badge = canvas.DrawnText.Length > 0 ? $" (badge {canvas.DrawnText})" : "";
            return $"{item.Number}. {text}{badge}{(tool.IsEnabled ? "" : " (disabled)")}";
        }

        Item Add(string line, Action tap = null, bool numbered = true, Action<string> set = null)
        {
            var item = new Item { Line = line, Tap = tap, Set = set, Number = numbered ? _numbered.Count + 1 : 0 };
            _lines.Add(item);
            if (numbered)
            {
                _numbered.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Prints an element and its visible children depth-first. Inside a tappable view or a list row
        /// (<paramref name="fold"/> set) plain labels become part of that line instead of lines of their own.
        /// </summary>
        void Walk(Element e, List<string> fold, bool asBlock = false)
        {
            // A hidden element prints nothing, and neither do its children, because the walk
            // returns before it reaches LogicalChildren.
            if (e == null || e is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            // Only the first TapGestureRecognizer of a view is used. With asBlock set, the view
            // that Block is folding is not turned into another block, which would recurse without
            // end.
            if (!asBlock && e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                Block("tap", view, () => tap.SendTapped(view));
                return;
            }
            var enabled = e is VisualElement v && !v.IsEnabled ? " (disabled)" : "";
            switch (e)
            {
                case Label label:
                    var text = Text(label.FormattedText?.ToString() ?? label.Text);
                    // Red text is how the app marks what is wrong or owed.
                    text += text.Length > 0 && label.TextColor == Xamarin.Forms.Color.Red ? " (in red)" : "";
                    if (fold != null)
                    {
                        fold.Add(text);
                    }
                    else if (text.Length > 0)
                    {
                        Add("[label] " + text, numbered: false);
                    }
                    return;
                case Button button:
                    // A finger on a button: pressed, released, then clicked, as Android's button sends them.
                    Add($"[button] {Text(button.Text)}{enabled}", button.IsEnabled ? () => { button.SendPressed(); button.SendReleased(); button.SendClicked(); } : null);
                    return;
                case ImageButton image:
                    Add($"[image button] {Source(image.Source)}{enabled}", image.IsEnabled ? image.SendClicked : null);
                    return;
                case Entry entry:
                    // Typing into an entry sets the text and then sends Completed at once. The one
                    // command stands for both typing and pressing the keyboard's done key.
                    Add($"[entry] {Field(entry.Placeholder, entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}{enabled}", set: t =>
                    {
                        entry.Text = t;
                        entry.SendCompleted();
                    });
                    return;
                case Editor editor:
                    Add($"[editor] {Field(editor.Placeholder, editor.Text)}{enabled}", set: t => editor.Text = t);
                    return;
                case SearchBar search:
                    Add($"[search] {Field(search.Placeholder, search.Text)}", set: t =>
                    {
                        search.Text = t;
                        search.OnSearchButtonPressed();
                    });
                    return;
                case Switch toggle:
                    Add($"[switch] {(toggle.IsToggled ? "on" : "off")}{enabled}", () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case CheckBox check:
                    Add($"[checkbox] {(check.IsChecked ? "checked" : "unchecked")}{enabled}", () => check.IsChecked = !check.IsChecked);
                    return;
                case Picker picker:
                    Add($"[picker] {picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "-")}  {{{string.Join(" | ", picker.Items)}}}{enabled}", set: t =>
                    {
                        // The typed item is matched to the picker's items ignoring case. An
                        // unknown item only prints a message and leaves SelectedIndex as it was,
                        // so no dropdown opens and nothing else is chosen.
                        var index = picker.Items.ToList().FindIndex(i => string.Equals(i, t, StringComparison.OrdinalIgnoreCase));
                        if (index < 0)
                        {
                            Console.WriteLine("! no item " + t);
                            return;
                        }
                        picker.SelectedIndex = index;
                    });
                    return;
                case DatePicker date:
                    // Text that DateTime.TryParse cannot read leaves the date as it was. A text
                    // such as "2 Feb" parses in the current culture.
                    Add($"[date] {date.Date.ToString(date.Format)}", set: t => date.Date = DateTime.TryParse(t, out var day) ? day : date.Date);
                    return;
                case ListView list:
                    ListRows(list);
                    return;
                case ItemsView items:
                    ItemsRows(items);
                    return;
                case Image image when image.Source is StreamImageSource:
                    // A picture made from data (an ID card); art from files shows as the tap it sits in.
                    Add("[image] " + Source(image.Source), numbered: false);
                    return;
                case WebView web:
                    var html = (web.Source as HtmlWebViewSource)?.Html;
                    // What the renderer's native WebView loaded (a custom renderer may load more than Source says).
                    var loaded = (Xamarin.Forms.Platform.Android.Platform.GetRenderer(web) as Xamarin.Forms.Platform.Android.WebViewRenderer)?.Control;
                    if (loaded?.Error != null)
                    {
                        Add($"[web] Webpage not available: {loaded.Url} ({loaded.Error})", numbered: false);
                        return;
                    }
                    Add("[web] " + (loaded?.Url != null && loaded.Html == null ? loaded.Url : (web.Source as UrlWebViewSource)?.Url ?? (html != null ? "(html) " + Text(Regex.Replace(html, "<[^>]*>", " ")) : "(empty)")), numbered: false);
                    return;
            }
            if (e is Map map)
            {
                var region = map.VisibleRegion;
                var pins = map.Pins.Select(p => $"{p.Label} ({p.Address}) {p.Position.Latitude:0.####},{p.Position.Longitude:0.####}");
                Add($"[map] {(region == null ? "" : $"region {region.Center.Latitude:0.####},{region.Center.Longitude:0.####} r {region.Radius.Kilometers:0.#} km; ")}pins: {string.Join("; ", pins)}", numbered: false);
                return;
            }
            if (e is ChartView chart)
            {
                Add("[chart] " + string.Join(" | ", chart.Chart?.Entries.Select(x => $"{x.Label}: {x.Value}") ?? Enumerable.Empty<string>()), numbered: false);
                return;
            }
            foreach (var child in ((IElementController)e).LogicalChildren)
            {
                Walk(child, fold);
            }
        }

        /// <summary>A tappable view or a list row: one numbered line with the labels inside it; other elements inside follow.</summary>
        void Block(string kind, Element root, Action tap)
        {
            var item = Add("", tap);
            var fold = new List<string>();
            Walk(root, fold, asBlock: true);
            var text = string.Join(" · ", fold.Where(t => t.Length > 0));
            item.Line = $"[{kind}] {(text.Length > 0 ? text : Source(root.GetType().GetProperty("Source")?.GetValue(root)) ?? root.GetType().Name)}";
        }

        /// <summary>ListView rows: the cells ListView makes from its item template (group headers unnumbered).</summary>
        void ListRows(ListView list)
        {
            Walk(list.Header as View, null);
            // Only the first list that can refresh by pulling is kept, so "pull" acts on that list
            // when a page holds more than one.
            _pullable = _pullable ?? (list.IsPullToRefreshEnabled && list.RefreshAllowed ? list : null);
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int g = 0; g < (list.IsGroupingEnabled ? rows.Count : 1); g++)
            {
                var group = list.IsGroupingEnabled ? rows.GetGroup(g) : rows;
                if (list.IsGroupingEnabled)
                {
                    Header(group.HeaderContent is ViewCell header ? header.View : new Label { Text = (group.HeaderContent as TextCell)?.Text ?? group.Name });
                }
                for (int i = 0; i < group.Count; i++)
                {
                    var (gi, ii, cell) = (g, i, group[i]);
                    Action tap = () => list.NotifyRowTapped(gi, ii, cell);
                    switch (cell)
                    {
                        case ViewCell viewCell: Block("row", viewCell.View, tap); break;
                        case TextCell textCell: Add($"[row] {Text(textCell.Text)} {Text(textCell.Detail)}".TrimEnd(), tap); break;
                        default: Add("[row] " + cell.BindingContext, tap); break;
                    }
                }
            }
            if (rows.Count == 0)
            {
                Add("[list] (empty)", numbered: false);
            }
            Walk(list.Footer as View, null);
        }

        /// <summary>A group header (unnumbered): the labels of its view, when visible.</summary>
        void Header(View header)
        {
            var texts = new List<string>();
            Walk(header, texts, asBlock: true);
            if (texts.Count > 0)
            {
                Add($"-- {string.Join(" ", texts)} --", numbered: false);
            }
        }

        /// <summary>CollectionView rows: the item template's content made for each item, with the item as BindingContext.</summary>
        void ItemsRows(ItemsView view)
        {
            var grouped = view is GroupableItemsView g && g.IsGrouped;
            var count = 0;
            foreach (var entry in view.ItemsSource ?? Array.Empty<object>())
            {
                if (grouped)
                {
                    // With grouping on, each entry of ItemsSource is a group and is enumerated for
                    // its items. Without a header template, the header shows the group's ToString.
                    Header(Make(((GroupableItemsView)view).GroupHeaderTemplate, entry, view) ?? new Label { Text = entry?.ToString() });
                }
                foreach (var item in grouped ? (IEnumerable)entry : new[] { entry })
                {
                    count++;
                    // Template content is made anew for each item at every print and given the
                    // item as BindingContext. It is never the view the platform shows, so taps act
                    // on these copies.
                    var content = Make(view.ItemTemplate, item, view);
                    var tap = content?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    Action select = view is SelectableItemsView s && s.SelectionMode != SelectionMode.None ? () => s.SelectedItem = item : null;
                    if (content == null)
                    {
                        Add("[row] " + item, select);
                    }
                    else
                    {
                        Block("row", content, tap != null ? () => tap.SendTapped(content) : select);
                    }
                }
            }
            if (count == 0)
            {
                Add("[list] " + (view.EmptyView as string ?? "(empty)"), numbered: false);
                Walk(view.EmptyView as View, null);
            }
        }

        /// <summary>The template's content for an item (null when there is no template).</summary>
        static View Make(DataTemplate template, object item, Element container)
        {
            template = template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template;
            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view != null)
            {
                view.BindingContext = item;
                view.Parent = container;
            }
            return view;
        }

        /// <summary>A dialog's title, message and buttons; the cancel button is last.</summary>
        static (string Title, string Message, string[] Buttons) Dialog(object dialog) => dialog switch
        {
            AlertArguments a => (a.Title, a.Message, new[] { a.Accept, a.Cancel }),
            ActionSheetArguments s => (s.Title, "", new[] { s.Destruction }.Concat(s.Buttons ?? new string[0]).Append(s.Cancel).ToArray()),
            PromptArguments p => (p.Title, $"{p.Message}\n  [entry] {Field(p.Placeholder, p.InitialValue)}   (answer TEXT enters TEXT and accepts)", new[] { p.Accept, p.Cancel }),
            _ => (dialog.GetType().Name, "", new string[0]),
        };

        /// <summary>answer BUTTON: the open dialog's button with that text (a prompt takes any other text as its entry).</summary>
        void Answer(string button)
        {
            var dialog = Program.Dialogs.FirstOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            bool Is(string b) => b != null && string.Equals(b, button, StringComparison.OrdinalIgnoreCase);
            Action answer = dialog switch
            {
                AlertArguments a when Is(a.Accept) || Is(a.Cancel) => () => a.SetResult(Is(a.Accept)),
                ActionSheetArguments s when Dialog(s).Buttons.FirstOrDefault(Is) is string b => () => s.SetResult(b),
                PromptArguments p => () => p.SetResult(Is(p.Cancel) ? null : Is(p.Accept) ? p.InitialValue : button),
                _ => throw new InvalidOperationException("the dialog has no button " + button),
            };
            // The dialog is removed before its answer runs on the UI loop, so the next print
            // already shows the next dialog or the page.
            Program.Dialogs.RemoveAt(0);
            Phone.Post(answer);
        }

        static string Field(string placeholder, string text) => $"{(string.IsNullOrEmpty(placeholder) ? "" : placeholder + ": ")}\"{text}\"";

        /// <summary>One line of text; icon-font glyphs (private use area) show as &lt;fXXX&gt;.</summary>
        public static string Text(string text) =>
            Regex.Replace(Regex.Replace(text ?? "", @"\s+", " ").Trim(), "[\uE000-\uF8FF]", m => $"<{(int)m.Value[0]:x}>");

        static string Source(object source) => source switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            FontImageSource font => Text(font.Glyph),
            StreamImageSource stream => Picture(stream),
            _ => source?.ToString(),
        };

        /// <summary>A picture from a stream, as the eye sees it: a PNG's size and the colour of its top-left pixel.</summary>
        static string Picture(StreamImageSource source)
        {
            var bytes = new System.IO.MemoryStream();
            using (var stream = source.Stream(System.Threading.CancellationToken.None).Result)
            {
                stream.CopyTo(bytes);
            }
            var b = bytes.ToArray();
            int Int(int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
            // By the PNG layout, bytes 16 and 20 hold the width and height from IHDR, byte 25 is
            // the colour type, and the first IDAT chunk's type sits at 37. Any other layout gives
            // only the byte count.
            if (b.Length < 45 || b[1] != 'P' || b[25] != 2 || Encoding.ASCII.GetString(b, 37, 4) != "IDAT")
            {
                return $"(picture, {b.Length} bytes)";
            }
            // The first IDAT chunk after IHDR: its zlib data starts with row 0's filter byte, then the RGB of pixel 0.
            var pixel = new byte[4];
            // IDAT data starts at 41: an 8-byte signature, a 25-byte IHDR chunk, then the 4-byte
            // length read by Int(33) and the 4-byte type. Reading four bytes gives row 0's filter
            // byte and pixel 0's RGB, and only the top-left pixel is reported.
            using (var z = new System.IO.Compression.ZLibStream(new System.IO.MemoryStream(b, 41, Int(33)), System.IO.Compression.CompressionMode.Decompress))
            {
                z.ReadExactly(pixel);
            }
            return $"PNG {Int(16)}x{Int(20)}, colour #{pixel[1]:x2}{pixel[2]:x2}{pixel[3]:x2}";
        }
    }
}

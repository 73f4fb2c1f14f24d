// The Android host's part on this machine (stands in for MainActivity and Xamarin.Forms' Android
// platform): prepares what Forms.Init and the phone would (platform services, the app's folders,
// the proxy to the local server), starts `new GarmeNo.App()` and prints what is on screen. Then it
// runs commands, one a line, from stdin (the list is Help, just below); without them it ends there.
// Each command prints "> command", what the app did (ALERT, ACTIONSHEET, HUD, BEEP, SHARE,
// CRASH lines) and the screen again; "error: ..." means the command could not be carried out.
// Exit code 0, or 1 when the app crashes (an exception the app throws on the main loop).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace GarmeNo.Host
{
    static class Program
    {
        const string Help = @"commands (TEXT is matched case-insensitively; lines starting with # are skipped):
  show                   print the screen
  tab NAME|N             switch to a tab, by title or number
  tap TEXT               tap the first visible button, label, toolbar item or image (by file name)
                         with this text (else the first containing it): a button clicks, anything
                         else fires the tap/click gesture of itself or its nearest ancestor
  row N|TEXT             tap row N (or the first row containing TEXT) of the list on screen
  rowtap N TEXT          tap TEXT inside row N (a button or a gesture), e.g. rowtap 2 +
  type TARGET = TEXT     type into an entry and leave it (Focused, Text, Unfocused, Completed);
                         TARGET: its placeholder, the label just before it, #N (N-th entry on
                         screen) or row N (the entry in row N)
  focus TARGET           focus an entry (Focused only)
  pick TARGET = ITEM     choose ITEM in a picker (TARGET: its title, the label before it, #N)
  toggle [N]             flip the N-th switch on screen (default 1)
  scan CODE              hand CODE to the barcode scanner of the page on screen
  delete N               the Delete context action of row N
  refresh                pull the list on screen to refresh
  answer TEXT            the button the next alert or action sheet gets (default: the accept
                         button of an alert, the first button of an action sheet)
  back                   the hardware back button
  sleep MS               let MS milliseconds pass, then wait until the app is idle
  open PAGE              start the app on a page that no tab opens (MainPage, MasterNavPage,
                         RegisterVendPage, ProductsPage), as a launcher would
  menu                   show or hide the menu of a master-detail page
  help                   this list";

        static bool screenPrinted;
        static VisualElement focused;
        static readonly BindablePropertyKey isFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);

        static int Main()
        {
            var loop = MainLoop.Instance;
            loop.Attach();
            loop.Crashed += Crash;
            AppDomain.CurrentDomain.UnhandledException += (s, e) => Crash(e.ExceptionObject as Exception);

            // The phone's folders: the personal folder (.NET reports "" for it while it does not
            // exist) and the local application data folder.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify));

            // Every request of the app goes to the local server, whatever address the app names.
            var server = Environment.GetEnvironmentVariable("GARMENO_SERVER");
            HttpClient.DefaultProxy = new WebProxy(string.IsNullOrWhiteSpace(server) ? "http://127.0.0.1:5080" : server) { BypassProxyOnLocal = false };

            var input = Console.IsInputRedirected ? Console.In : null;
            try
            {
                Platform.Init();
                Platform.Load(new GarmeNo.App());
            }
            catch (Exception ex)
            {
                Crash(ex);
            }
            loop.RunUntilIdle();
            PrintScreen();

            string line;
            while (input != null && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                screenPrinted = false;
                try
                {
                    if (Run(line))
                    {
                        loop.RunUntilIdle();
                        PrintScreen();
                    }
                }
                catch (CommandError error)
                {
                    Console.WriteLine("error: " + error.Message);
                }
                catch (Exception ex)
                {
                    Crash(ex); // thrown by the app's own handlers, as a tap on a phone would crash it
                }
            }
            if (!screenPrinted)
                PrintScreen();
            return 0;
        }

        static void Crash(Exception ex)
        {
            Console.WriteLine("CRASH: " + ex);
            Console.Out.Flush();
            Environment.Exit(1);
        }

        static void PrintScreen()
        {
            Platform.Enable(Platform.Top);
            Console.Write(Outline.Print());
            screenPrinted = true;
        }

        // Runs one command; false when there is nothing new to show.
        static bool Run(string line)
        {
            var parts = line.Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            if (arg.Length == 0 && !new[] { "show", "help", "back", "toggle", "refresh", "menu" }.Contains(parts[0].ToLowerInvariant()))
                throw new CommandError($"\"{parts[0]}\" needs an argument (try help)");
            switch (parts[0].ToLowerInvariant())
            {
                case "show": return true;
                case "help": Console.WriteLine(Help); return false;
                case "answer": Platform.NextAnswer = arg; return false;
                case "back": Platform.Back(); return true;
                case "sleep": MainLoop.Instance.Run(TimeSpan.FromMilliseconds(Number(arg))); return true;
                case "tab": Tab(arg); return true;
                case "tap": Tap(Find(Items(), arg)); return true;
                case "row": Row(arg); return true;
                case "rowtap":
                    var rowAndText = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    if (rowAndText.Length < 2)
                        throw new CommandError("usage: rowtap N TEXT");
                    Tap(Find(Items().Where(i => i.Row == Number(rowAndText[0]) && i.List == FirstList()).ToList(), rowAndText[1]));
                    return true;
                case "type":
                    var (target, text) = Assignment(arg);
                    var entry = FindInput<Entry>(target);
                    if (!entry.IsEnabled)
                        throw new CommandError("the entry is disabled");
                    // The whole text is set in one step, so TextChanged fires once with the final
                    // text; on a phone the Entry renderer updates Text at each keystroke.
                    // Completed is then always sent, while on a phone it fires only when the
                    // keyboard's return key is pressed.
                    Focus(entry);
                    ((IElementController)entry).SetValueFromRenderer(Entry.TextProperty, text);
                    Focus(null);
                    entry.SendCompleted();
                    return true;
                case "focus": Focus(FindInput<Entry>(arg)); return true;
                case "pick": Pick(arg); return true;
                case "toggle":
                    var switches = Items().Select(i => i.Element).OfType<Switch>().ToList();
                    var n = arg.Length == 0 ? 1 : Number(arg);
                    // The switch is flipped even when it is disabled, unlike on a phone, where a
                    // disabled switch ignores taps.
                    if (n < 1 || n > switches.Count)
                        throw new CommandError($"no switch {n} on screen ({switches.Count} visible)");
                    ((IElementController)switches[n - 1]).SetValueFromRenderer(Switch.IsToggledProperty, !switches[n - 1].IsToggled);
                    return true;
                case "scan":
                    var scanner = Descendants(Platform.Shown).OfType<ZXingScannerView>().FirstOrDefault() ?? throw new CommandError("no scanner on this page");
                    if (!scanner.Scan(arg))
                        Console.WriteLine("scanner not scanning");
                    return true;
                case "delete":
                    var delete = RowCell(FirstList(), Number(arg)).ContextActions.FirstOrDefault(m => Same(m.Text, "Delete")) ?? throw new CommandError($"row {arg} has no Delete action");
                    ((IMenuItemController)delete).Activate();
                    return true;
                case "refresh":
                    var list = FirstList() ?? throw new CommandError("no list on screen");
                    if (!list.IsPullToRefreshEnabled || !list.RefreshAllowed)
                        throw new CommandError("this list cannot be pulled to refresh");
                    list.SendRefreshing();
                    return true;
                case "open":
                    var type = typeof(GarmeNo.App).Assembly.GetType("GarmeNo.Pages." + arg, false, true) ?? throw new CommandError($"no page \"{arg}\"");
                    var page = (Page)Activator.CreateInstance(type);
                    Platform.App.MainPage = page is ContentPage ? new NavigationPage(page) : page;
                    return true;
                case "menu":
                    var masterDetail = Platform.Top as MasterDetailPage ?? throw new CommandError("no menu on this page");
                    masterDetail.IsPresented = !masterDetail.IsPresented;
                    return true;
                default:
                    throw new CommandError($"unknown command \"{parts[0]}\" (try help)");
            }
        }

        static List<Item> Items() => Outline.Walk(Platform.Shown);

        static IEnumerable<Element> Descendants(Element element) => new[] { element }.Concat(element.LogicalChildren.SelectMany(Descendants));

        static ListView FirstList() => Items().Select(i => i.List ?? i.Element as ListView).FirstOrDefault(l => l != null);

        static int Number(string text) =>
            int.TryParse(text.Trim().TrimStart('#'), out var n) ? n : throw new CommandError($"\"{text}\" is not a number");

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static (string target, string text) Assignment(string arg)
        {
            var eq = arg.IndexOf('=');
            return eq < 0 ? throw new CommandError("usage: TARGET = TEXT") : (arg.Substring(0, eq).Trim(), arg.Substring(eq + 1).Trim());
        }

        // The first item whose own text is TEXT (an image also by its file name without extension);
        // failing that, the first whose text contains it.
        static Item Find(List<Item> items, string text)
        {
            // Where a Button and another item answer to the same text or name, the Button takes
            // the tap, as the finger hits a Button laid over an image on the phone.
            items = items.OrderBy(i => i.Element is Button ? 0 : 1).ToList();
            return items.FirstOrDefault(i => Same(i.Text, text))
                ?? items.FirstOrDefault(i => i.Display.StartsWith("[tap image") && Same(Path.GetFileNameWithoutExtension(i.Text), text))
                ?? items.FirstOrDefault(i => !string.IsNullOrEmpty(i.Text) && i.Text.Contains(text, StringComparison.OrdinalIgnoreCase))
                ?? throw new CommandError($"nothing visible with the text \"{text}\"");
        }

        static void Tap(Item item)
        {
            if (item.Element is Button button)
            {
                // A phone ignores a tap on a disabled button without notice; here the command ends
                // with an error line instead.
                if (!button.IsEnabled)
                    throw new CommandError($"button \"{button.Text}\" is disabled");
                ((IButtonController)button).SendClicked();
                return;
            }
            // The link label's renderer opens its page on a click.
            if (item.Element is GarmeNo.UserControls.AttributedLabel link && link.ShowPage != null)
            {
                link.ShowPage();
                return;
            }
            if (item.Element is MenuItem menuItem)
            {
                ((IMenuItemController)menuItem).Activate();
                return;
            }
            for (var e = item.Element; e != null && !(e is Page) && !(e is Cell); e = e.Parent)
            {
                // Only the first tap or click recognizer of the nearest view that has one is
                // fired, and at once, whatever its NumberOfTapsRequired. On a phone, a recognizer
                // that needs two taps would not fire on a single tap.
                var gesture = (e as View)?.GestureRecognizers.FirstOrDefault(g => g is TapGestureRecognizer || g is ClickGestureRecognizer);
                if (gesture is TapGestureRecognizer tap)
                    tap.SendTapped((View)e);
                else if (gesture is ClickGestureRecognizer click)
                    click.SendClicked((View)e, ButtonsMask.Primary);
                if (gesture != null)
                    return;
            }
            throw new CommandError($"\"{item.Text}\" does nothing when tapped (no button or gesture)");
        }

        static void Tab(string arg)
        {
            if (!(Platform.App.MainPage is TabbedPage tabs))
                throw new CommandError("the app shows no tabs");
            if (Platform.Modals.ModalStack.Count > 0)
                throw new CommandError("a modal page covers the tabs");
            var tab = int.TryParse(arg, out var n) && n >= 1 && n <= tabs.Children.Count ? tabs.Children[n - 1]
                : tabs.Children.FirstOrDefault(t => Same(t.Title, arg)) ?? throw new CommandError($"no tab \"{arg}\"");
            Platform.SelectTab(tabs, tab);
        }

        static Cell RowCell(ListView list, int row)
        {
            var rows = Outline.Rows(list ?? throw new CommandError("no list on screen"));
            return row >= 1 && row <= rows.Count ? rows[row - 1] : throw new CommandError($"no row {row} ({rows.Count} rows)");
        }

        // A tap on a row, as the ListView renderer reports it: selection, then ItemTapped.
        static void Row(string arg)
        {
            var list = FirstList();
            if (!int.TryParse(arg, out var row))
            {
                var found = Items().Where(i => i.Row > 0).GroupBy(i => (i.List, i.Row))
                    .FirstOrDefault(g => string.Join(" ", g.Select(i => i.Display)).Contains(arg, StringComparison.OrdinalIgnoreCase))
                    ?? throw new CommandError($"no row containing \"{arg}\"");
                (list, row) = found.Key;
            }
            var cell = RowCell(list, row);
            if (!cell.IsEnabled)
                throw new CommandError($"row {row} is disabled");
            list.NotifyRowTapped(row - 1, cell);
        }

        // An entry or picker found by its placeholder or title, the label just before it, #N, or row N.
        static T FindInput<T>(string target) where T : View
        {
            var items = Items();
            var inputs = items.Where(i => i.Element is T).ToList();
            var what = typeof(T).Name.ToLowerInvariant();
            if (target.StartsWith("#"))
            {
                var n = Number(target);
                return n >= 1 && n <= inputs.Count ? (T)inputs[n - 1].Element : throw new CommandError($"no {what} {target} ({inputs.Count} visible)");
            }
            if (target.StartsWith("row ", StringComparison.OrdinalIgnoreCase))
            {
                var row = Number(target.Substring(4));
                return (T)(inputs.FirstOrDefault(i => i.Row == row && i.List == FirstList())?.Element ?? throw new CommandError($"no {what} in row {row}"));
            }
            var named = inputs.FirstOrDefault(i => Same((i.Element as Entry)?.Placeholder, target) || Same((i.Element as Picker)?.Title, target));
            if (named != null)
                return (T)named.Element;
            for (int i = 0; i < items.Count; i++)
                if (items[i].Element is Label && Same(items[i].Text, target) && items.Skip(i + 1).FirstOrDefault(x => x.Element is T || x.Element is Label)?.Element is T found)
                    return found;
            throw new CommandError($"no {what} \"{target}\" on screen");
        }

        // Moves the focus, as a tap into a field does: the field left gets Unfocused first.
        static void Focus(VisualElement element)
        {
            if (focused == element)
                return;
            if (focused != null && focused.IsFocused)
                ((IElementController)focused).SetValueFromRenderer(isFocusedKey, false);
            focused = element;
            if (element != null)
                ((IElementController)element).SetValueFromRenderer(isFocusedKey, true);
        }

        static void Pick(string arg)
        {
            var (target, text) = Assignment(arg);
            var picker = FindInput<Picker>(target);
            var items = picker.Items.ToList();
            var index = items.FindIndex(s => Same(s, text));
            if (index < 0)
                index = items.FindIndex(s => s != null && s.Contains(text, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new CommandError($"the picker has no item \"{text}\"");
            // Unlike type, pick does not check IsEnabled, so a disabled picker still changes here;
            // on a phone its renderer would not allow that.
            Focus(picker);
            ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
            Focus(null);
        }
    }

    sealed class CommandError : Exception
    {
        public CommandError(string message) : base(message) { }
    }
}

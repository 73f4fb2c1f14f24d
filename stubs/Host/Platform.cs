// Stand-in for Xamarin.Forms' Android platform (Forms.Init, FormsAppCompatActivity.LoadApplication
// and the Platform that renders pages): alerts and action sheets answered from the console, the
// modal stack, and Appearing/Disappearing as pages are shown and hidden. No Android API is involved.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarmeNo.Host
{
    static class Platform
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        static readonly PropertyInfo isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", Members);
        static readonly HashSet<NavigationPage> hooked = new HashSet<NavigationPage>();
        static readonly object subscriber = new object();

        public static Application App { get; private set; }
        public static readonly ModalNavigation Modals = new ModalNavigation();
        // The answer the next alert or action sheet gets ("answer" command); null = the default.
        public static string NextAnswer;

        // What Forms.Init does on a phone.
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => OnAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => OnActionSheet(args));
        }

        // What LoadApplication and the Platform's SetPage do: the app's navigation reaches the
        // platform's (here the modal stack below), and the main page is shown and appears.
        public static void Load(Application app)
        {
            App = app;
            ((NavigationProxy)typeof(Application).GetProperty("NavigationProxy", Members).GetValue(app)).Inner = Modals;
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Modals.Clear();
                    Enable(app.MainPage);
                    Appear(app.MainPage);
                }
            };
            app.SendStart();
            Enable(app.MainPage);
            Appear(app.MainPage);
        }

        // A master-detail page's renderer shows both of its pages with it.
        static void Appear(Page page)
        {
            page.SendAppearing();
            if (page is MasterDetailPage masterDetail)
            {
                masterDetail.Master.SendAppearing();
                masterDetail.Detail.SendAppearing();
            }
        }

        // The page on top: the last modal, else the main page.
        public static Page Top => Modals.ModalStack.Count > 0 ? Modals.ModalStack[Modals.ModalStack.Count - 1] : App.MainPage;

        // The page on screen: down from Top through the current page of each tab or navigation page.
        public static Page Shown
        {
            get
            {
                var page = Top;
                while (true)
                {
                    if (page is MasterDetailPage masterDetail)
                        page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
                    else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                        page = container.CurrentPage;
                    else
                        return page;
                }
                return page;
            }
        }

        static bool IsOnScreen(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e == Top)
                    return true;
                else if (e.Parent is IPageContainer<Page> container && container.CurrentPage != e)
                    return false;
            return false;
        }

        // A renderer marks its page platform-enabled; pages send alerts only then. Every page in
        // the tree is marked (tabs, navigation stacks), and each NavigationPage is watched so that
        // pushes and pops send Appearing/Disappearing as its renderer would.
        public static void Enable(Page page)
        {
            if (!page.IsPlatformEnabled)
                isPlatformEnabled.SetValue(page, true);
            if (page is NavigationPage nav && hooked.Add(nav))
            {
                nav.Pushed += OnPushed;
                // The pop requests (internal events, for the renderer) come while the page is still
                // in the stack: it disappears then; the page uncovered appears once it is gone.
                foreach (var name in new[] { "PopRequested", "PopToRootRequested" })
                    typeof(NavigationPage).GetEvent(name, Members).AddMethod.Invoke(nav, new object[] { new EventHandler<NavigationRequestedEventArgs>(OnPopRequested) });
                nav.Popped += OnPopped;
                nav.PoppedToRoot += OnPopped;
            }
            foreach (var child in page.LogicalChildren.OfType<Page>().ToList())
                Enable(child);
        }

        static void OnPushed(object sender, NavigationEventArgs e)
        {
            var stack = ((NavigationPage)sender).Navigation.NavigationStack;
            Enable(e.Page);
            if (!IsOnScreen((NavigationPage)sender))
                return;
            if (stack.Count > 1)
                stack[stack.Count - 2].SendDisappearing();
            e.Page.SendAppearing();
        }

        static void OnPopRequested(object sender, NavigationRequestedEventArgs e) => ((NavigationPage)sender).CurrentPage?.SendDisappearing();

        static void OnPopped(object sender, NavigationEventArgs e)
        {
            if (IsOnScreen((NavigationPage)sender))
                ((NavigationPage)sender).CurrentPage?.SendAppearing();
        }

        // A tab tapped in the tab bar: the old tab disappears, the new one appears.
        public static void SelectTab(TabbedPage tabs, Page tab)
        {
            if (tabs.CurrentPage == tab)
                return;
            tabs.CurrentPage?.SendDisappearing();
            tabs.CurrentPage = tab;
            Enable(tab);
            if (IsOnScreen(tabs))
                tab.SendAppearing();
        }

        // The hardware back button, as the Android platform handles it: the top page (through it
        // the current NavigationPage) may pop; else the top modal closes; else the app would go to
        // the background.
        public static void Back()
        {
            if (Top.SendBackButtonPressed())
                return;
            if (Modals.ModalStack.Count > 0)
                _ = App.MainPage.Navigation.PopModalAsync();
            else
                Console.WriteLine("back: nothing to go back to (the app would go to the background)");
        }

        // An alert's answer: accept (true) by default; "answer" may name a button, or accept/ok/yes,
        // cancel/no. The result comes back through the loop, as a dialog's click would.
        static void OnAlert(AlertArguments args)
        {
            Console.WriteLine($"ALERT: {args.Title} | {args.Message} | {Buttons(args.Accept, args.Cancel)}");
            var answer = TakeAnswer();
            var result = args.Accept != null;
            if (answer != null && (Same(answer, args.Cancel) || Same(answer, "cancel") || Same(answer, "no")))
                result = false;
            else if (answer != null && !(Same(answer, args.Accept) || Same(answer, "accept") || Same(answer, "ok") || Same(answer, "yes")))
                Console.WriteLine($"error: the alert has no button \"{answer}\"");
            Console.WriteLine("  -> " + (result ? args.Accept : args.Cancel));
            MainLoop.Instance.Post(() => args.SetResult(result));
        }

        // An action sheet's answer: its first button by default, or the one "answer" names.
        static void OnActionSheet(ActionSheetArguments args)
        {
            var buttons = new[] { args.Destruction }.Concat(args.Buttons ?? new string[0]).Concat(new[] { args.Cancel }).Where(b => b != null).ToList();
            Console.WriteLine($"ACTIONSHEET: {args.Title} | {Buttons(buttons.ToArray())}");
            var answer = TakeAnswer();
            var result = answer == null ? null : buttons.FirstOrDefault(b => Same(b, answer));
            if (answer != null && result == null)
                Console.WriteLine($"error: the action sheet has no button \"{answer}\"");
            result ??= args.Buttons?.FirstOrDefault() ?? buttons.FirstOrDefault();
            Console.WriteLine("  -> " + result);
            MainLoop.Instance.Post(() => args.SetResult(result));
        }

        static string Buttons(params string[] buttons) => string.Join(" ", buttons.Where(b => b != null).Select(b => $"[{b}]"));

        static string TakeAnswer()
        {
            var answer = NextAnswer;
            NextAnswer = null;
            return answer;
        }

        static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    // The platform's navigation behind every page's NavigationProxy (it is the Inner of
    // Application.NavigationProxy, as Android's Platform is): the one modal stack, with Appearing
    // and Disappearing. Pushing outside a NavigationPage throws, as on Android.
    sealed class ModalNavigation : INavigation
    {
        readonly List<Page> modals = new List<Page>();

        public IReadOnlyList<Page> ModalStack => modals;
        public IReadOnlyList<Page> NavigationStack => Array.Empty<Page>();
        public void Clear() => modals.Clear();

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            Platform.Top.SendDisappearing();
            modals.Add(page);
            Platform.Enable(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            var page = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            page.SendDisappearing();
            Platform.Top.SendAppearing();
            return Task.FromResult(page);
        }

        static Exception Unsupported(string what) => new InvalidOperationException(what + " is not supported globally on Android, please use a NavigationPage.");
        public Task PushAsync(Page page) => throw Unsupported("PushAsync");
        public Task PushAsync(Page page, bool animated) => throw Unsupported("PushAsync");
        public Task<Page> PopAsync() => throw Unsupported("PopAsync");
        public Task<Page> PopAsync(bool animated) => throw Unsupported("PopAsync");
        public Task PopToRootAsync() => throw Unsupported("PopToRootAsync");
        public Task PopToRootAsync(bool animated) => throw Unsupported("PopToRootAsync");
        public void InsertPageBefore(Page page, Page before) => throw Unsupported("InsertPageBefore");
        public void RemovePage(Page page) => throw Unsupported("RemovePage");
    }
}

// Stand-in for Xamarin.Forms' Android platform services (what Forms.Init installs): work goes to
// the main loop, timers and the animation ticker run on it, sizes and the rest are plain.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(GarmeNo.Host.SystemResources))]

namespace GarmeNo.Host
{
    sealed class PlatformServices : IPlatformServices
    {
        // Running timers are kept here, or the garbage collector would stop them.
        static readonly ConcurrentDictionary<Timer, bool> timers = new ConcurrentDictionary<Timer, bool>();

        public bool IsInvokeRequired => !MainLoop.Instance.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Instance.Post(action);
        public Ticker CreateTicker() => new LoopTicker();

        // The app's, the host's and Xamarin.Forms' assemblies: DependencyService looks in these
        // for [assembly: Dependency] registrations.
        public Assembly[] GetAssemblies() => new[] { typeof(GarmeNo.App).Assembly, typeof(Platform).Assembly, typeof(Device).Assembly };

        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
            NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
        // Only a renderer (none here) loads images.
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
        public void OpenUriAction(Uri uri) => Console.WriteLine("OPEN: " + uri);
        public void QuitApplication() => Console.WriteLine("QUIT");
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        // Each tick runs the callback on the main loop; false stops the timer.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Instance.Post(() =>
            {
                if (timers.ContainsKey(timer) && !callback() && timers.TryRemove(timer, out var _))
                    timer.Dispose();
            }), null, Timeout.Infinite, Timeout.Infinite);
            timers[timer] = true;
            timer.Change(interval, interval);
        }
    }

    // The animations' clock: ticks every 16 ms on the main loop, each tick moving time on by a
    // whole second, so that FadeTo and the like end within a tick or two.
    sealed class LoopTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer ??= new Timer(_ => MainLoop.Instance.Post(() => SendSignals(1000)), null, 16, 16);
        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    // The app's isolated storage (UriImageSource's cache): a folder in the app's local data folder.
    sealed class AppStorage : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "IsolatedStorage", path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    // What Application asks the platform for (Device.Styles' resources, which the app does not use).
    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

// Stand-in for Xamarin.Essentials' platform build (on a phone the Android build replaces the
// package's netstandard one, which throws for FileSystem and Share). Only what the app calls:
// FileSystem.CacheDirectory and Share.RequestAsync(ShareFileRequest { Title, File = new ShareFile(path) }).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        // The app's cache folder: "cache" under the app's local data folder, created on first use.
        public static string CacheDirectory
        {
            get
            {
                var data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                return Directory.CreateDirectory(Path.Combine(data, "cache")).FullName;
            }
        }
    }

    public static class Share
    {
        // The share sheet: prints what would be shared (title, file path, the file's text), then
        // returns at once, as the Android build does after starting the chooser.
        public static Task RequestAsync(ShareFileRequest request)
        {
            var path = request?.File?.FullPath;
            Console.WriteLine($"SHARE: {request?.Title} {path}");
            if (path != null && File.Exists(path))
                Console.Write(File.ReadAllText(path).TrimEnd('\n') + "\n");
            return Task.CompletedTask;
        }
    }

    // Title stands on the base class, as the app's compiled calls name it there.
    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareFileRequest : ShareRequestBase
    {
        public ShareFile File { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }
}

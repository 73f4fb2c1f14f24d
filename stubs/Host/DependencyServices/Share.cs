// Stand-in for GarmeNoDroid/src/DependencyServices/Share.cs (an Android share chooser for the
// CSV that HandleFile wrote): prints the file it would share, then raises DismissShared, as the
// activity result does when the chooser closes.
using System;
using System.IO;
using GarmeNo.Host.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Share))]
namespace GarmeNo.Host.DependencyServices
{
    public class Share : IShare
    {
        public event DismissSharedDelegate DismissShared;

        public void ShowShareSheet(string fileName)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileName + ".csv");
            Console.WriteLine("SHARE SHEET: " + path);
            if (File.Exists(path))
                Console.Write(File.ReadAllText(path).TrimEnd('\n') + "\n");
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => DismissShared?.Invoke());
        }
    }
}

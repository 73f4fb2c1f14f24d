/*
 * Opens the Android share chooser for a CSV file written by HandleFile.WriteCSV, passing the file
 * as a content URI with read permission granted. Before the chooser starts, the instance sets
 * itself as the main activity's Share. DismissShareAction raises DismissShared.
 */
using System.IO;
using Android;
using Android.Content;
using Android.Net;
using Android.OS;
using Java.IO;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;
using GarmeNo.Pages;
using File = System.IO.File;
using Uri = Android.Net.Uri;

[assembly: Xamarin.Forms.Dependency(typeof(Share))]
namespace GarmeNo.Droid.DependencyServices
{
    public class Share : IShare
    {
        public event DismissSharedDelegate DismissShared;
        public Share()
        {
        }


        public void ShowShareSheet(string fileName)
        {
            MainActivity.GetMainActivity.Share = this;
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // This must match the folder and naming used by WriteCSV, or the FileProvider URI
            // points at a file that does not exist.
            var filePath = Path.Combine(path, string.Format("{0}.csv", fileName));
            var intent = new Intent();
            intent.SetAction(Intent.ActionSend);
            // The receiving app reads the private file through the FileProvider in the manifest.
            intent.PutExtra(Intent.ExtraStream, AndroidX.Core.Content.FileProvider.GetUriForFile(MainActivity.GetMainActivity,
                MainActivity.GetMainActivity.PackageName + ".fileprovider", new Java.IO.File(filePath)));
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.SetType("text/csv");
            // Request code 1 identifies this chooser's result among the activity's results.
            MainActivity.GetMainActivity.StartActivityForResult(Intent.CreateChooser(intent, "share file with"), 1);
        }

        public void DismissShareAction(string sString, bool success)
        {
                DismissShared();
                System.Console.Write("dismissed");
        }
    }
}

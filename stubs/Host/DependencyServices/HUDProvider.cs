// Stand-in for GarmeNoDroid/src/DependencyServices/HUDProvider.cs (AndHUD progress and
// Snackbar toasts): prints each toast and progress as a "HUD:" line.
using System;
using GarmeNo.Host.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(HUDProvider))]
namespace GarmeNo.Host.DependencyServices
{
    public class HUDProvider : IHUDProvider
    {
        bool shown;

        public void DisplayProgress(string message) { shown = true; Console.WriteLine("HUD: progress " + message); }

        // Returns null, as the Android one does (its currentToast is never assigned).
        public IDisposable DisplayToast(string Message, HUDStatusType? type = HUDStatusType.Blank, TimeSpan? Duration = null)
        {
            Console.WriteLine($"HUD: toast{(type.HasValue && type != HUDStatusType.Blank ? " (" + type + ")" : "")} {Message}");
            return null;
        }

        public void DisplaySuccess(string message) { shown = true; Console.WriteLine("HUD: success " + message); }

        public void DisplayError(string message) { shown = true; Console.WriteLine("HUD: error " + message); }

        public void Dismiss()
        {
            if (shown)
                Console.WriteLine("HUD: dismissed");
            shown = false;
        }
    }
}

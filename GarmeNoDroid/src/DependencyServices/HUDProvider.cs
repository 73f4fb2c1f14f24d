/*
 * Shows app-wide feedback on the main activity. DisplayProgress, DisplaySuccess, DisplayError and
 * Dismiss drive the shared AndHUD overlay, while DisplayToast builds a Snackbar on the activity's
 * content view. The Snackbar is created on the main thread, and its duration and background color
 * are picked from the arguments.
 */
using System;
using AndroidHUD;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(HUDProvider))]
namespace GarmeNo.Droid.DependencyServices
{
    public class HUDProvider : IHUDProvider
    {
        IDisposable currentToast;
        public HUDProvider()
        {

        }

        public void DisplayProgress(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                AndHUD.Shared.Show(MainActivity.GetMainActivity, maskType: MaskType.Clear);
            }
            else
            {
                AndHUD.Shared.Show(MainActivity.GetMainActivity, maskType: MaskType.Clear);
            }
        }

        public IDisposable DisplayToast(string Message, HUDStatusType? type=HUDStatusType.Blank, TimeSpan? Duration = null)
        {
            currentToast?.Dispose();
            // Snackbar work touches views, so it is posted to the UI thread; the method returns
            // before the toast is shown.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // The content frame is the root the Snackbar attaches to, so it appears over
                // whatever page is current.
                var rootView = MainActivity.GetMainActivity.FindViewById(Android.Resource.Id.Content);
                var snackbar = Android.Support.Design.Widget.Snackbar.Make(
                            rootView,
                            Message,
                            Android.Support.Design.Widget.Snackbar.LengthShort);
                if (Duration.HasValue)
                {
                    // Example: a TimeSpan of 1.5 seconds gives 1500 ms. Without one the toast
                    // lasts 3000 ms, which overrides the LengthShort passed to Make.
                    snackbar.SetDuration((int)Duration.Value.TotalMilliseconds);
                }
                else
                {
                    snackbar.SetDuration((int)new TimeSpan(0,0,3).TotalMilliseconds);
                }
                if (type.HasValue)
                {
                    // Error is red and Success green, while Blank and Info are both gray. An
                    // explicit null type keeps the Snackbar's default background, but an omitted
                    // type defaults to Blank and so gives gray.
                    switch (type)
                    {
                        case HUDStatusType.Error:
                            snackbar.View.SetBackgroundColor(Android.Graphics.Color.Rgb(205, 90, 99));
                            break;
                        case HUDStatusType.Blank:
                            snackbar.View.SetBackgroundColor(Android.Graphics.Color.Gray);
                            break;
                        case HUDStatusType.Success:
                            snackbar.View.SetBackgroundColor(Android.Graphics.Color.Rgb(0, 166, 81)); 
                            break;
                        case HUDStatusType.Info:
                            snackbar.View.SetBackgroundColor(Android.Graphics.Color.Gray); 
                            break;
                        default:
                            break;
                    }
                }
                snackbar.Show();
            });
            return currentToast;
        }

        public void DisplaySuccess(string message)
        {
            AndHUD.Shared.ShowSuccess(MainActivity.GetMainActivity, message, MaskType.Black);
        }

        public void DisplayError(string message)
        {
            AndHUD.Shared.ShowError(MainActivity.GetMainActivity, message, MaskType.Black);
        }
        public void Dismiss()
        {
            AndHUD.Shared.Dismiss(MainActivity.GetMainActivity);
        }
    }
}

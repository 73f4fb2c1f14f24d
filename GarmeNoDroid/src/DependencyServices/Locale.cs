/*
 * Applies and converts app cultures. SetApplicationCulture maps plain "ar" to "ar-SY" and stores
 * the name in Settings. On the main thread it then sets the current thread's culture and UI
 * culture, and shows an error toast if the name is not a known culture. ConvertIntoCultureDate
 * turns dates into Hijri values only for "ar-SY".
 */
using System;
using System.Globalization;
using System.Threading;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Helpers;
using GarmeNo.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Locale))]
namespace GarmeNo.Droid.DependencyServices
{
    public class Locale : ILocale
    {
        public void SetApplicationCulture(string cultureName)
        {
            try
            {
                if (cultureName == "ar")
                {
                    cultureName = "ar-SY";
                }
                // The name is stored before it is checked. The main-thread block stores it again
                // only after the culture has been built.
                Settings.StoreCulture = cultureName;
                // CurrentCulture is per thread, so the culture is set on the UI thread that runs
                // this block.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        var cultureInfo = new CultureInfo(cultureName);
                        // Presuming you want to override the negative format
                        cultureInfo.NumberFormat.CurrencyNegativePattern = 1;
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                        Thread.CurrentThread.CurrentUICulture = cultureInfo;
                        Settings.StoreCulture = cultureName;
                    }
                    catch (CultureNotFoundException cEx)
                    {
                        App.Instance.Hud.DisplayToast($"{cultureName} Culture is not supported.",
                            HUDStatusType.Error);
                    }
                    catch (Exception ex)
                    {
                        ex.Track();
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Track();
            }
        }

        public DateTime ConvertIntoCultureDate(DateTime date, string cultureName)
        {
            try
            {
                // Any other culture name returns the date unchanged. If the conversion throws, for
                // example with an out-of-range value, the exception is tracked and the input date
                // is returned.
                if (cultureName == "ar-SY")
                {
                    HijriCalendar myCal = new HijriCalendar();
                     // Takes the Hijri year, month and day of the same day.
                     date = new DateTime(myCal.GetYear(date), myCal.GetMonth(date), myCal.GetDayOfMonth(date));
                }
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return date;
        }
    }
}

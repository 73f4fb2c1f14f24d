/*
 * Saves and reads boolean flags in the app's default shared preferences, keyed by string.
 */
using Android.Content;
using Android.Preferences;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(StoreToLocal))]
namespace GarmeNo.Droid.DependencyServices
{
    public class StoreToLocal : IStoreToLocal
    {
        ISharedPreferences mSharedPrefs;
        ISharedPreferencesEditor mPrefsEditor;

        public void SaveStored(bool value, string key)
        {
            mSharedPrefs = PreferenceManager.GetDefaultSharedPreferences(MainActivity.GetMainActivity);
            mPrefsEditor = mSharedPrefs.Edit();
            mPrefsEditor.PutBoolean(key, value);
            // Commit writes synchronously, so an IsStored call made right after sees the new
            // value.
            mPrefsEditor.Commit();
        }

        public bool IsStored(string key)
        {
            mSharedPrefs = PreferenceManager.GetDefaultSharedPreferences(MainActivity.GetMainActivity);
            // An absent key reads as false, the same as a stored false.
            return mSharedPrefs.GetBoolean(key,false);
        }
    }
}

using Android.App;
using Android.Content;

namespace PhotoNap.Droid
{
    /// <summary>
    /// The app's saved values (links, ids, first-launch flag) in Android's shared preferences.
    /// </summary>
    public static class SharedPrefrence
    {
        const string PrefsName = "PhotoNap";

        public static void SaveLink(string key, string value)
        {
            ISharedPreferences prefs = Application.Context.GetSharedPreferences(PrefsName, FileCreationMode.Private);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(key, value);
            editor.Apply();
        }

        /// <summary>
        /// Returns "" for a key never saved.
        /// </summary>
        public static string GetLink(string key)
        {
            ISharedPreferences prefs = Application.Context.GetSharedPreferences(PrefsName, FileCreationMode.Private);
            return prefs.GetString(key, "");
        }
    }
}

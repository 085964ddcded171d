namespace PartSource.Interface.Preference
{
    /// <summary>
    /// The base of a part source's user preferences.
    /// </summary>
    public abstract class PartSourcePreference
    {
    }

    public interface IPartSourcePreferenceManager
    {
        PartSourcePreference GetPreferences();

        void SavePreference(PartSourcePreference preference);
    }

    /// <summary>
    /// Where a preference manager keeps its settings text.
    /// </summary>
    public interface IPreferenceRepository
    {
        string LoadSettings();

        void SaveSettings(string settings);
    }
}

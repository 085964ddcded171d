/*
 * Stores Alnevio preferences as JSON through an IPreferenceRepository, reads them back as
 * AlnevioPreference, and falls back to defaults when nothing is stored.
 */
using Melnotro.Alnevio.System;
using Newtonsoft.Json;
using PartSource.Interface.Preference;

namespace PartSource.Alnevio
{
    public class AlnevioPreferenceManager : IPartSourcePreferenceManager
    {
        private readonly IPreferenceRepository preferenceRepository;

        public AlnevioPreferenceManager(IPreferenceRepository preferenceRepository)
        {
            this.preferenceRepository = preferenceRepository;
        }

        public PartSourcePreference GetPreferences()
        {
            var settings = this.preferenceRepository.LoadSettings();
            if (!string.IsNullOrEmpty(settings))
            {
                // The stored JSON is read back as the concrete AlnevioPreference, so the caller can
                // cast the result to that type.
                return JsonConvert.DeserializeObject<AlnevioPreference>(settings);
            }
            // Null or empty stored settings give the default preference.
            return AlnevioPreference.GetDefaultPreference();
        }

        public void SavePreference(PartSourcePreference preference)
        {
            // SerializeObject uses the object's runtime type, so an AlnevioPreference passed as
            // the base type keeps its own fields in the stored JSON.
            var data = JsonConvert.SerializeObject(preference);
            this.preferenceRepository.SaveSettings(data);
        }
    }
}

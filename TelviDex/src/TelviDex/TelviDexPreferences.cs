/*
 * Stores the supplier's settings as one JSON string under a single property and turns it into an
 * AlnevioPreference through an AlnevioPreferenceManager. The manager talks to a small repository
 * that returns the JSON it was built with and writes saved JSON back through SetProperty. Load,
 * LoadFromString and Save replace or persist the whole Preference object under one lock.
 */
using DXP;
using PartSource.Alnevio;
using PartSource.Interface.Preference;

namespace TelviDex
{
    public class TelviDexPreferences : SupplierPreferences.SupplierPreferences
    {
        internal const string SettingsName = "Settings";

        /// <summary>
        /// The lock is static, so loads and saves are serialized across every TelviDexPreferences
        /// instance, not just this one.
        /// </summary>
        private static readonly object LockObj = new object();
        private readonly IClient client;

        public TelviDexPreferences(IClient client)
            : base(client, null, null)
        {
            this.client = client;
        }

        public override string GetSupplierName()
        {
            return "Alnevio";
        }

        public AlnevioPreference Preference { get; set; }

        public override void Load(string path = null)
        {
            lock (LockObj)
            {
                // The path may be null for the current settings location or, from the options
                // import, an earlier version's key. An empty default gives the manager an empty
                // string when nothing is stored.
                var settingsJson = GetProperty(path, GetSupplierName(), SettingsName, string.Empty);
                Preference = LoadPreferenceFromJson(settingsJson);
            }
        }

        public override void LoadFromString(string data)
        {
            lock (LockObj)
            {
                // Reads the same settings entry from INI-formatted text, such as enterprise
                // options, with no supplier section.
                Preference = LoadPreferenceFromJson(GetPropertyFromIni(data, null, SettingsName, string.Empty));
            }
        }

        public override void Save()
        {
            lock (LockObj)
            {
                // No settings are needed for saving; SavePreference serializes Preference and the
                // repository's SaveSettings stores it.
                var manager = CreateInternalAlnevioPreferenceManager(string.Empty);
                manager.SavePreference(Preference);
            }
        }

        private AlnevioPreference LoadPreferenceFromJson(string localSettings)
        {
            var manager = CreateInternalAlnevioPreferenceManager(localSettings);
            return (AlnevioPreference) manager.GetPreferences();
        }

        private AlnevioPreferenceManager CreateInternalAlnevioPreferenceManager(string localSettings)
        {
            var repository = new InternalPreferenceRepository(this, localSettings);
            return new AlnevioPreferenceManager(repository);
        }
    }

    class InternalPreferenceRepository : IPreferenceRepository
    {
        private readonly SupplierPreferences.SupplierPreferences supplierPreferences;
        private readonly string localSettings;

        public InternalPreferenceRepository(SupplierPreferences.SupplierPreferences supplierPreferences, string localSettings)
        {
            this.supplierPreferences = supplierPreferences;
            this.localSettings = localSettings;
        }

        /// <summary>
        /// Returns the JSON captured at construction rather than reading storage, so each manager
        /// sees one fixed snapshot.
        /// </summary>
        public string LoadSettings()
        {
            return localSettings;
        }

        public void SaveSettings(string settings)
        {
            supplierPreferences.SetProperty(TelviDexPreferences.SettingsName, settings);
        }
    }
}

/*
 * Lets the options form import this supplier's preferences from an earlier installed version. It
 * asks the client API for that version's settings root and hands a path under it to
 * TelviDexPreferences.Load. Missing API or settings leave the current preferences untouched.
 */
using DXP;

namespace TelviDex
{
    class OptionsFormDataManagerTelviDex : OptionsFormDataManager
    {
        private readonly TelviDexPreferences supplierPreferences;
        private readonly IClient client;

        public OptionsFormDataManagerTelviDex(TelviDexPreferences supplierPreferences, IClient client)
        {
            this.supplierPreferences = supplierPreferences;
            this.client = client;
        }

        /// <summary>
        /// Both early returns skip the import quietly, so the options form keeps whatever
        /// preferences are already loaded instead of failing.
        /// </summary>
        protected override void LoadSettingsFromPreviousVersionImpl(int previousVersionIndex)
        {
            var clientAPI = client.GetClientAPI();
            if (clientAPI == null)
            {
                return;
            }
            var previousSettings = clientAPI.GetPrevSettings_SpecialKey_SoftwareMelnotroAppDXP(previousVersionIndex);
            if (string.IsNullOrEmpty(previousSettings))
            {
                return;
            }
            // Appends the earlier version's preferences subkey; Load adds the supplier's own key to
            // the path before loading from it.
            previousSettings += "\\Preferences\\IntegratedLibrary";
            supplierPreferences.Load(previousSettings);
        }
    }
}

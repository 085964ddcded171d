/*
 * Reads and writes typed settings for one supplier, whose name a subclass provides through
 * GetSupplierName. A read first asks a native library for enterprise options as INI text. If that
 * text is non-empty, the value comes from the INI section named after the supplier; otherwise it
 * comes from the client's options reader under a backslash-joined section path. Writes skip the
 * INI entirely and always go to the options writer. Only Boolean, String, Int32 and Double are
 * handled; any other type ends in the default value on read and in no write.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using DXP;
using System.Windows.Forms;

using IniParser;
using IniParser.Model;
using IniParser.Parser;

namespace SupplierPreferences
{
    public abstract class SupplierPreferences
    {
        /// <summary>
        /// Matches the native export's signature: stdcall, the supplier name passed in as a BSTR,
        /// the INI text returned through an out BSTR, and an int result that GetEnterpriseOptions
        /// ignores.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        delegate int GetGlobalOptionsMethod([MarshalAs(UnmanagedType.BStr)] string supplierName, [MarshalAs(UnmanagedType.BStr)] out string data);

        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(string dllToLoad);
        [DllImport("kernel32.dll")]
        static extern IntPtr GetProcAddress(IntPtr module, string procedureName);
        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr module);

        /// <summary>
        /// Serializes the load, call and free of the native library so concurrent reads do not
        /// interleave them.
        /// </summary>
        readonly Object lockObj = new Object();

        /// <summary>
        /// Root of the default section path, giving sections such as
        /// "IntegratedLibrary\&lt;supplier name&gt;".
        /// </summary>
        public const string IntegratedLibrary = "IntegratedLibrary";

        readonly IClient client;
        readonly IOptionsReader optionsReader;
        readonly IOptionsWriter optionsWriter;

        /// <summary>
        /// The reader and writer fetched here are kept for the object's lifetime and used by every
        /// GetProperty and SetProperty call, whereas the public GetOptionsReader and
        /// GetOptionsWriter fetch new ones on each call.
        /// </summary>
        protected SupplierPreferences(IClient client, string serverName = null, string oldSettingsPath = null)
        {
            this.client = client;

            optionsReader = client.GetOptionsManager().GetOptionsReader(serverName, oldSettingsPath);
            optionsWriter = client.GetOptionsManager().GetOptionsWriter(serverName);
        }

        public IOptionsReader GetOptionsReader(string serverName, string oldSettingsPath)
        {
            if (client == null)
            {
                return null;
            }

            return client.GetOptionsManager().GetOptionsReader(serverName, oldSettingsPath);
        }

        public IOptionsWriter GetOptionsWriter(string serverName)
        {
            if (client == null)
            {
                return null;
            }

            return client.GetOptionsManager().GetOptionsWriter(serverName);
        }

        public abstract string GetSupplierName();

        /// <summary>
        /// Empty section and supplier names make the lower layers fall back to the supplier name
        /// from GetSupplierName and to the default section.
        /// </summary>
        public T GetProperty<T>(string propertyName, T defaultValue)
        {
            return GetProperty(string.Empty, propertyName, defaultValue);
        }

        public T GetProperty<T>(string sectionName, string propertyName, T defaultValue)
        {
            return GetProperty(sectionName, string.Empty, propertyName, defaultValue);
        }

        /// <summary>
        /// Non-empty enterprise INI text takes precedence outright. If that INI lacks the property,
        /// defaultValue is returned and the options reader is never consulted.
        /// </summary>
        public T GetProperty<T>(string sectionName, string supplierName, string propertyName, T defaultValue)
        {
            // Enterprise options
            var enterpriseIni = GetEnterpriseOptions();
            if (!String.IsNullOrEmpty(enterpriseIni))
            {
                return GetPropertyFromIni(enterpriseIni, supplierName, propertyName, defaultValue);
            }

            // Standard Settings
            return GetPropertyFromOptionsReader(sectionName, supplierName, propertyName, defaultValue);
        }

        /// <summary>
        /// Resolves the section the same way GetPropertyFromOptionsReader does: ("Parts", "S1")
        /// gives "Parts\S1", ("Parts", "") stays "Parts", and ("", "S1") gives
        /// "IntegratedLibrary\S1".
        /// </summary>
        public void SetProperty<T>(string sectionName, string supplierName, string propertyName, T value)
        {
            if (string.IsNullOrEmpty(sectionName))
            {
                sectionName = GetSectionName(supplierName);
            }
            else
            {
                if (!string.IsNullOrEmpty(supplierName))
                {
                    sectionName = String.Format("{0}\\{1}", sectionName, supplierName);
                }
            }

            try
            {
                // The type code picks the typed writer method. An unsupported T throws, and the
                // catch below swallows it, so that write simply does not happen.
                switch (Type.GetTypeCode(typeof(T)))
                {
                    case TypeCode.Boolean:
                        optionsWriter.WriteBoolean(sectionName, propertyName, Convert.ToBoolean(value));
                        break;
                    case TypeCode.String:
                        optionsWriter.WriteString(sectionName, propertyName, Convert.ToString(value));
                        break;
                    case TypeCode.Int32:
                        optionsWriter.WriteInteger(sectionName, propertyName, Convert.ToInt32(value));
                        break;
                    case TypeCode.Double:
                        optionsWriter.WriteDouble(sectionName, propertyName, Convert.ToDouble(value));
                        break;
                    default:
                        throw new Exception(String.Format("Type '{0}' not supported", typeof(T).Name));
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetProperty<T>(string propertyName, T value)
        {
            SetProperty(string.Empty, propertyName, value);
        }

        public void SetProperty<T>(string sectionName, string propertyName, T value)
        {
            SetProperty(sectionName, string.Empty, propertyName, value);
        }

        /// <summary>
        /// Load, LoadFromString and Save are left to subclasses, and nothing in this class calls
        /// them.
        /// </summary>
        public abstract void Load(string path = null);

        public abstract void LoadFromString(string data);
            
        /// <summary>
        /// On each call, loads PartCatalogInterface.dll from the "system" folder under the
        /// application's startup path, looks up GetGlobalOptionsForSupplier, calls it with the
        /// supplier name, and frees the library again. An empty result, such as when there is no
        /// client, no client API or no library, sends reads to the standard settings.
        /// </summary>
        public virtual string GetEnterpriseOptions()
        {
            lock (lockObj)
            {
                if (client != null && client.GetClientAPI() != null)
                {
                    IntPtr hmod = LoadLibrary(Application.StartupPath + "\\system\\PartCatalogInterface.dll");
                    if (hmod != IntPtr.Zero)
                    {
                        var method = Marshal.GetDelegateForFunctionPointer(GetProcAddress(hmod, "GetGlobalOptionsForSupplier"),
                            typeof(GetGlobalOptionsMethod)) as GetGlobalOptionsMethod;

                        if (method != null)
                        {
                            string data;
                            method(GetSupplierName(), out data);
                            // The out BSTR has already been marshaled into a managed string, so
                            // the library can be freed before data is returned.
                            FreeLibrary(hmod);
                            return data;
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A null or empty supplierName is replaced by GetSupplierName(), so the section is always
        /// under IntegratedLibrary.
        /// </summary>
        string GetSectionName(string supplierName = null)
        {
            if (string.IsNullOrEmpty(supplierName))
            {
                supplierName = GetSupplierName();
            }

            return String.Format("{0}\\{1}", IntegratedLibrary, supplierName);
        }

        public abstract void Save();

        /// <summary>
        /// Here the INI section is the bare supplier name, not the IntegratedLibrary path. For
        /// example, with INI text "[S1]\nTimeout=30", supplier "S1" and T int, the result is 30. A
        /// missing section or key, a parse error or a failed conversion leaves defaultValue.
        /// </summary>
        public T GetPropertyFromIni<T>(string iniData, string supplierName, string propertyName, T defaultValue)
        {
            var result = defaultValue;

            try
            {
                if (String.IsNullOrEmpty(supplierName))
                {
                    supplierName = GetSupplierName();
                }

                var parser = new IniDataParser();
                IniData data = parser.Parse(iniData);
                if (data.Sections.ContainsSection(supplierName) && data[supplierName].ContainsKey(propertyName))
                {
                    var val = data[supplierName][propertyName];

                    // Converts the raw INI string to the target primitive first, then uses
                    // ChangeType to box it back as T. For example, "true" becomes the bool true.
                    switch (Type.GetTypeCode(typeof(T)))
                    {
                        case TypeCode.Boolean:
                            result = (T)Convert.ChangeType(Convert.ToBoolean(val), typeof(T));
                            break;
                        case TypeCode.String:
                            result = (T)Convert.ChangeType(val, typeof(T));
                            break;
                        case TypeCode.Int32:
                            result = (T)Convert.ChangeType(Convert.ToInt32(val), typeof(T));
                            break;
                        case TypeCode.Double:
                            result = (T)Convert.ChangeType(Convert.ToDouble(val), typeof(T));
                            break;
                        default:
                            throw new Exception(String.Format("Type '{0}' not supported", typeof(T).Name));
                    }
                }
            }
            catch (Exception) 
            {
            }

            // Falls back to defaultValue when the outcome is null.
            if (result != null)
            {
                return result;
            }

            return defaultValue;
        }

        /// <summary>
        /// The reader is given the converted defaultValue, which it returns itself when the key is
        /// absent. Its typed result is then converted back to T.
        /// </summary>
        T GetPropertyFromOptionsReader<T>(string sectionName, string supplierName, string propertyName, T defaultValue)
        {
            if (string.IsNullOrEmpty(sectionName))
            {
                sectionName = GetSectionName(supplierName);
            }
            else
            {
                if (!string.IsNullOrEmpty(supplierName))
                {
                    sectionName = String.Format("{0}\\{1}", sectionName, supplierName);
                }
            }

            try
            {
                switch (Type.GetTypeCode(typeof(T)))
                {
                    case TypeCode.Boolean:
                        return (T)Convert.ChangeType(optionsReader.ReadBoolean(sectionName, propertyName, Convert.ToBoolean(defaultValue)), typeof(T));
                    case TypeCode.String:
                        return (T)Convert.ChangeType(optionsReader.ReadString(sectionName, propertyName, Convert.ToString(defaultValue)), typeof(T));
                    case TypeCode.Int32:
                        return (T)Convert.ChangeType(optionsReader.ReadInteger(sectionName, propertyName, Convert.ToInt32(defaultValue)), typeof(T));
                    case TypeCode.Double:
                        return (T)Convert.ChangeType(optionsReader.ReadDouble(sectionName, propertyName, Convert.ToDouble(defaultValue)), typeof(T));
                    default:
                        throw new Exception(String.Format("Type '{0}' not supported", typeof(T).Name));
                }
            }
            catch (Exception)
            {
                // This covers an unsupported T as well as any reader or conversion exception.
                return defaultValue;
            }
        }
    }
}

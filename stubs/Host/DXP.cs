// Stand-in for the CAD host program's DXP interfaces: the client, its options store kept in a
// plain file, string lists and the options page types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DXP
{
    public interface IClient
    {
        IOptionsManager GetOptionsManager();
        IClientAPI GetClientAPI();
    }

    public interface IClientAPI
    {
        string GetPrevSettings_SpecialKey_SoftwareMelnotroAppDXP(int previousVersionIndex);
    }

    public interface IOptionsManager
    {
        IOptionsReader GetOptionsReader(string serverName, string oldSettingsPath);
        IOptionsWriter GetOptionsWriter(string serverName);
    }

    public interface IOptionsReader
    {
        bool ReadBoolean(string section, string name, bool defaultValue);
        string ReadString(string section, string name, string defaultValue);
        int ReadInteger(string section, string name, int defaultValue);
        double ReadDouble(string section, string name, double defaultValue);
    }

    public interface IOptionsWriter
    {
        void WriteBoolean(string section, string name, bool value);
        void WriteString(string section, string name, string value);
        void WriteInteger(string section, string name, int value);
        void WriteDouble(string section, string name, double value);
    }

    /// <summary>
    /// The host client: options are kept in a plain file, "[section]" lines followed by
    /// "name=value" lines, so saved options last between runs.
    /// </summary>
    public class Client : IClient
    {
        private readonly OptionsFile options;

        public Client(string optionsPath)
        {
            options = new OptionsFile(optionsPath);
        }

        public IOptionsManager GetOptionsManager()
        {
            return options;
        }

        public IClientAPI GetClientAPI()
        {
            return new ClientAPI(options);
        }
    }

    /// <summary>
    /// The host's client API: an earlier version's settings are kept in the options store under
    /// the section root "PreviousVersions\index".
    /// </summary>
    public class ClientAPI : IClientAPI
    {
        private readonly OptionsFile options;

        public ClientAPI(OptionsFile options)
        {
            this.options = options;
        }

        public string GetPrevSettings_SpecialKey_SoftwareMelnotroAppDXP(int previousVersionIndex)
        {
            var root = "PreviousVersions\\" + previousVersionIndex;
            return options.HasSectionsUnder(root) ? root : string.Empty;
        }
    }

    public class OptionsFile : IOptionsManager, IOptionsReader, IOptionsWriter
    {
        private readonly string path;

        public OptionsFile(string path)
        {
            this.path = path;
        }

        public IOptionsReader GetOptionsReader(string serverName, string oldSettingsPath)
        {
            return this;
        }

        public IOptionsWriter GetOptionsWriter(string serverName)
        {
            return this;
        }

        public bool ReadBoolean(string section, string name, bool defaultValue)
        {
            var value = ReadString(section, name, null);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public string ReadString(string section, string name, string defaultValue)
        {
            Dictionary<string, string> values;
            string value;
            return Load().TryGetValue(section, out values) && values.TryGetValue(name, out value) ? value : defaultValue;
        }

        public int ReadInteger(string section, string name, int defaultValue)
        {
            var value = ReadString(section, name, null);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public double ReadDouble(string section, string name, double defaultValue)
        {
            var value = ReadString(section, name, null);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }

        public void WriteBoolean(string section, string name, bool value)
        {
            WriteString(section, name, value.ToString());
        }

        public void WriteInteger(string section, string name, int value)
        {
            WriteString(section, name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteDouble(string section, string name, double value)
        {
            WriteString(section, name, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void WriteString(string section, string name, string value)
        {
            var sections = Load();
            if (!sections.ContainsKey(section))
            {
                sections[section] = new Dictionary<string, string>();
            }
            sections[section][name] = value;
            File.WriteAllLines(path, sections.SelectMany(s => new[] { "[" + s.Key + "]" }.Concat(s.Value.Select(v => v.Key + "=" + v.Value))));
        }

        public bool HasSectionsUnder(string root)
        {
            return Load().Keys.Any(section => section.StartsWith(root + "\\"));
        }

        private Dictionary<string, Dictionary<string, string>> Load()
        {
            var sections = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> current = null;
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = sections[line.Substring(1, line.Length - 2)] = new Dictionary<string, string>();
                }
                else if (current != null && line.Contains("="))
                {
                    current[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
            }
            return sections;
        }
    }

    public interface IStrings
    {
        int GetCount();
        string GetItem(int index);
    }

    public class ADStrings : IStrings
    {
        private readonly List<string> items = new List<string>();

        public void Add(string item)
        {
            items.Add(item);
        }

        public int GetCount()
        {
            return items.Count;
        }

        public string GetItem(int index)
        {
            return items[index];
        }
    }

    public interface IOptionsFormDataManager
    {
        void LoadSettingsFromPreviousVersion(int previousVersionIndex);
    }

    public class OptionsFormDataManager : IOptionsFormDataManager
    {
        public void LoadSettingsFromPreviousVersion(int previousVersionIndex)
        {
            LoadSettingsFromPreviousVersionImpl(previousVersionIndex);
        }

        protected virtual void LoadSettingsFromPreviousVersionImpl(int previousVersionIndex)
        {
        }
    }

    /// <summary>
    /// A page of the host's options dialog; the host calls the public methods, a plug-in overrides
    /// the Impl ones.
    /// </summary>
    public class SupplierOptionsForm : Form
    {
        private IOptionsFormDataManager dataManager;

        public string Caption { get; set; }

        public bool IsHeaderVisible { get; set; }

        public IOptionsFormDataManager DataManager
        {
            get { return dataManager ?? (dataManager = CreateDataManager()); }
        }

        public void SetStateControls()
        {
            SetStateControlsImpl();
        }

        public void GetStateControls()
        {
            GetStateControlsImpl();
        }

        public void SetDefaultState()
        {
            SetDefaultStateImpl();
        }

        public bool GetModified()
        {
            return GetModifiedImpl();
        }

        public void SetReadOnly(bool readOnly)
        {
            SetReadOnlyImpl(readOnly);
        }

        protected virtual IOptionsFormDataManager CreateDataManager()
        {
            return new OptionsFormDataManager();
        }

        protected virtual bool GetModifiedImpl()
        {
            return false;
        }

        protected virtual void SetDefaultStateImpl()
        {
        }

        protected virtual void SetStateControlsImpl()
        {
        }

        protected virtual void GetStateControlsImpl()
        {
        }

        protected virtual void SetReadOnlyImpl(bool readOnly)
        {
        }
    }

    public interface IOptionsPage
    {
        SupplierOptionsForm Form { get; }
    }

    public class OptionsPage : IOptionsPage
    {
        public OptionsPage(SupplierOptionsForm form)
        {
            Form = form;
        }

        public SupplierOptionsForm Form { get; private set; }
    }
}

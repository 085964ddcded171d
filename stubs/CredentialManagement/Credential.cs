// Stand-in for the CredentialManagement package (not served here): a stored credential looked up
// by its target name in a plain per-user file, one "target<TAB>username<TAB>password" per line.
using System;
using System.IO;
using System.Linq;

namespace CredentialManagement
{
    public class Credential
    {
        public static string StorePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CredentialManagement", "credentials.txt"); }
        }

        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public bool Exists()
        {
            return Find() != null;
        }

        public bool Load()
        {
            var fields = Find();
            if (fields == null) { return false; }
            Username = fields[1];
            Password = fields[2];
            return true;
        }

        private string[] Find()
        {
            if (string.IsNullOrEmpty(Target) || !File.Exists(StorePath)) { return null; }
            return File.ReadAllLines(StorePath)
                .Select(line => line.Split('\t'))
                .FirstOrDefault(fields => fields.Length == 3 && string.Equals(fields[0], Target, StringComparison.OrdinalIgnoreCase));
        }
    }
}

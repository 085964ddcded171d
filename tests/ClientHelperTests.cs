/*
 * Checks three small helpers and the proxy credential lookup. The currency helper returns a symbol
 * where it knows one and otherwise hands back the ISO code unchanged. Chunking keeps item order
 * and leaves a short last chunk. The supplier comparer matches on name alone. FindCred reads a
 * tab-separated store whose path follows XDG_CONFIG_HOME, so the test points that variable at a
 * fresh temporary folder for the duration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CredentialManagement;
using Melnotro.Alnevio.Dto;
using Melnotro.Alnevio.System;
using Xunit;

namespace Tests
{
    public class ClientHelperTests
    {
        [Fact]
        public void HelpersGiveSymbolsChunksAndSupplierEquality()
        {
            Assert.Equal("€", Utils.GetCurrencySymbolOrIsoCode("EUR"));
            Assert.Equal("AUD", Utils.GetCurrencySymbolOrIsoCode("AUD"));

            // Seven items in chunks of three give sizes 3, 3 and 1, and the last chunk holds the
            // seventh item, so order is kept.
            var chunks = Enumerable.Range(1, 7).ToList().ChunkBy(3);
            Assert.Equal(new[] { 3, 3, 1 }, chunks.Select(c => c.Count));
            Assert.Equal(7, chunks[2][0]);

            var comparer = new SupplierComparer();
            // Different ids with the same name count as equal, yet two nulls do not, and Distinct
            // over names A, A, B leaves two.
            Assert.True(comparer.Equals(new Supplier { SupId = 1, SupName = "Mouser" }, new Supplier { SupId = 2, SupName = "Mouser" }));
            Assert.False(comparer.Equals(null, null));
            var distinct = new[] { new Supplier { SupName = "A" }, new Supplier { SupName = "A" }, new Supplier { SupName = "B" } }.Distinct(comparer);
            Assert.Equal(2, distinct.Count());
        }

        [Fact]
        public void FindCredTriesAuthorityThenHost()
        {
            var proxy = new WebProxy("http://proxy.melnotro.test:3128");
            // The store lives under a temporary per-user config folder, not the real one.
            var config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            var home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                // StorePath is read after the variable is set, so it resolves inside the temporary
                // folder; the folder is created because the store's directory need not exist yet.
                var store = Credential.StorePath;
                Directory.CreateDirectory(Path.GetDirectoryName(store));
                File.WriteAllLines(store, new[] { "proxy.melnotro.test\thostUser\thostPass" });
                string user, password;
                Assert.True(WebClientExt.FindCred(proxy, "http://parts.melnotro.test/api", out user, out password));
                Assert.Equal("hostUser", user);

                // With both lines present the entry keyed by host and port wins, even though the
                // host-only entry comes first in the file.
                File.WriteAllLines(store, new[] { "proxy.melnotro.test\thostUser\thostPass", "proxy.melnotro.test:3128\tportUser\tportPass" });
                Assert.True(WebClientExt.FindCred(proxy, "http://parts.melnotro.test/api", out user, out password));
                Assert.Equal("portUser", user);
                Assert.Equal("portPass", password);

                // An empty store makes FindCred return false and leaves the out values null.
                File.WriteAllLines(store, new string[0]);
                Assert.False(WebClientExt.FindCred(proxy, "http://parts.melnotro.test/api", out user, out password));
                Assert.Null(user);
            }
            finally
            {
                // Restores the previous value, which may be null, and deletes the temporary tree
                // recursively even when an assert failed.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Directory.Delete(home, true);
            }
        }
    }
}

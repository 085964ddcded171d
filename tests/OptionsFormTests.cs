/*
 * Drives the plug-in's options page inside the host options dialog through its named controls.
 * These are the location, currency and supplier lists, the tick-all buttons, the supplier name
 * filter, column headers, and the dialog's OK and Defaults buttons. Each test gets its own
 * temporary options file, supplier and shown dialog, and Dispose closes the dialog and deletes the
 * file. Clicks are raised by invoking protected Control methods through reflection. What OK saved
 * is then read back through the supplier's sub-supplier name list, also on a second supplier
 * created from the same file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DXP;
using Melnotro.Controls.Tree;
using SCH;
using SDKSupplier;
using Xunit;

namespace Tests.Plugin
{
    /// <summary>
    /// The plug-in's options page in the host's options dialog; needs a display (Xvfb).
    /// </summary>
    public class OptionsFormTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the file at once, so each test starts from its own empty options
        /// file.
        /// </summary>
        private readonly string optionsPath = Path.GetTempFileName();
        private readonly SCH.Supplier supplier;
        private readonly OptionsDialog dialog;
        private readonly SupplierOptionsForm page;

        public OptionsFormTests()
        {
            var unused = TestServer.Address;
            supplier = (SCH.Supplier)new SupplierEntry().CreateSupplier(new DXP.Client(optionsPath));
            var optionsPage = supplier.GetOptionsPage();
            page = optionsPage.Form;
            dialog = new OptionsDialog(optionsPage);
            dialog.Show();
            // Processes pending window messages so the shown dialog finishes creating its controls
            // before the tests look them up.
            Application.DoEvents();
        }

        public void Dispose()
        {
            dialog.Dispose();
            File.Delete(optionsPath);
        }

        private ExTreeListControl List(string name)
        {
            // Searches all child controls; Single throws unless exactly one control has that name.
            return (ExTreeListControl)page.Controls.Find(name, true).Single();
        }

        private void Click(string buttonName)
        {
            var button = page.Controls.Find(buttonName, true).Single();
            // Invoking the protected OnClick raises the control's Click handlers directly, as a
            // user click would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        private static void ClickHeader(TreeList list, string field)
        {
            // Scans x from 0 to Width - 1 along y 5, inside the header row, for the first point
            // whose hit test is the named column; First throws if none is found.
            var x = Enumerable.Range(0, list.Width).First(i => list.CalcHitInfo(new Point(i, 5)).HitInfoType == HitInfoType.Column && list.CalcHitInfo(new Point(i, 5)).Column.FieldName == field);
            // A left-button mouse-up at that point is what the list takes as a header click.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0) });
        }

        private static string[] Names(TreeList list, string field, bool tickedOnly = false)
        {
            // Visible leaves out nodes hidden by a filter; tickedOnly also requires the Enabled
            // column to hold the boxed value true.
            return list.Nodes.Where(n => n.Visible && (!tickedOnly || Equals(n.GetValue("Enabled"), true))).Select(n => (string)n.GetValue(field)).ToArray();
        }

        private static bool Tick(TreeList list, string field, string name)
        {
            // ToggleCheck reports whether the check changed, so the read-only test expects false.
            return list.ToggleCheck(list.Nodes.Single(n => (string)n.GetValue(field) == name), list.Columns["Enabled"]);
        }

        private string[] SubSuppliers(SCH.Supplier of)
        {
            var names = (IStrings)((ISupplierAggregator)of).Internal_GetSubSupplierNameList();
            // Sorted so two lists compare equal whatever order the suppliers come in.
            return Enumerable.Range(0, names.GetCount()).Select(names.GetItem).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void OkSavesTheListsAndLaterSearchesUseThem()
        {
            Assert.Equal(new[] { "USA", "Europe", "United Kingdom", "Asia", "Canada" }, Names(List("listLocations"), "Location"));
            Assert.Equal(13, List("listCurencies").Nodes.Count);
            var suppliers = List("listOfSuppliers");
            Assert.Equal(11, suppliers.Nodes.Count);
            // All 11 suppliers are listed and 9 are ticked by default.
            Assert.Equal(9, Names(suppliers, "SupplierName", true).Length);
            Assert.False(page.GetModified());

            // The supplier starts ticked, so this toggle unticks it and the page becomes modified.
            Assert.True(Tick(suppliers, "SupplierName", "Mouser"));
            Assert.True(page.GetModified());
            dialog.OkButton.PerformClick();

            Assert.DoesNotContain("Mouser", SubSuppliers(supplier));
            // The same selection is read back by a new supplier created from the options file, so
            // OK persisted it.
            Assert.Equal(SubSuppliers(supplier), SubSuppliers((SCH.Supplier)new SupplierEntry().CreateSupplier(new DXP.Client(optionsPath))));
            var handler = supplier.GetSearchHandler();
            // Later searches use the saved selection: four results and none from the unticked
            // supplier.
            handler.SearchByKeyword("capacitor", 10, 0, null, null, null, 1);
            Assert.Equal(4, handler.Report.Results.Count);
            Assert.DoesNotContain(handler.Report.Results, r => r.GetState_SupplierName() == "Mouser");
        }

        [Fact]
        public void CurrenciesMoveUpAndDownButNotPastTheEnds()
        {
            var currencies = List("listCurencies");
            currencies.FocusedNode = currencies.Nodes[0];
            Click("btnCurrencyDown");
            // The asserts show btnCurrencyDown moving the focused node one place toward the start
            // and btnCurrencyUp one place toward the end; at the first node this click changes
            // nothing.
            Assert.Equal(new[] { "USD", "AUD", "TWD" }, Names(currencies, "CurrencyCode").Take(3));

            currencies.FocusedNode = currencies.Nodes[1];
            Click("btnCurrencyDown");
            Assert.Equal(new[] { "AUD", "USD", "TWD" }, Names(currencies, "CurrencyCode").Take(3));
            Assert.Equal("AUD", currencies.FocusedNode.GetValue("CurrencyCode"));
            Click("btnCurrencyUp");
            Assert.Equal(new[] { "USD", "AUD", "TWD" }, Names(currencies, "CurrencyCode").Take(3));

            // At the last node the up button changes nothing either. The order ends as it began,
            // and GetModified stays false.
            currencies.FocusedNode = currencies.Nodes[12];
            Click("btnCurrencyUp");
            Assert.Equal("CHF", Names(currencies, "CurrencyCode").Last());
            Assert.False(page.GetModified());
        }

        [Fact]
        public void SuppliersAreTickedAllAndFilteredByNameAndHeaders()
        {
            var suppliers = List("listOfSuppliers");
            Click("btnUnChackedAll");
            Assert.Empty(Names(suppliers, "SupplierName", true));
            Click("btnChackedAll");
            Assert.Equal(11, Names(suppliers, "SupplierName", true).Length);

            page.Controls.Find("textBoxSupplierNameFilter", true).Single().Text = "f";
            // The filter text f leaves only the two matching suppliers; clearing it shows all 11
            // again.
            Assert.Equal(new[] { "Farnell", "Future Electronics" }, Names(suppliers, "SupplierName"));
            page.Controls.Find("textBoxSupplierNameFilter", true).Single().Text = "";
            Assert.Equal(11, Names(suppliers, "SupplierName").Length);

            // Successive clicks on the Verified header show first the 3 verified suppliers, then
            // the other 8, and then, on the third click, all of them again.
            ClickHeader(suppliers, "Verified");
            Assert.Equal(new[] { "Digikey", "Farnell", "Mouser" }, Names(suppliers, "SupplierName"));
            ClickHeader(suppliers, "Verified");
            Assert.Equal(8, Names(suppliers, "SupplierName").Length);
            ClickHeader(suppliers, "Verified");
            // Every supplier is ticked at this point, so this toggle unticks one; the Enabled
            // header then shows the 10 ticked ones and, on a second click, only the unticked one.
            Tick(suppliers, "SupplierName", "Avnet");
            ClickHeader(suppliers, "Enabled");
            Assert.Equal(10, Names(suppliers, "SupplierName").Length);
            ClickHeader(suppliers, "Enabled");
            Assert.Equal(new[] { "Avnet" }, Names(suppliers, "SupplierName"));
        }

        [Fact]
        public void TogglingALocationRebuildsSuppliersKeepingTicks()
        {
            var suppliers = List("listOfSuppliers");
            Tick(suppliers, "SupplierName", "Mouser");
            // Toggling the USA location off rebuilds the supplier list with 9 entries, dropping
            // suppliers tied to that location; toggling it back on restores them ticked.
            Tick(List("listLocations"), "Location", "USA");
            Assert.Equal(9, suppliers.Nodes.Count);
            Assert.DoesNotContain("Newark", Names(suppliers, "SupplierName"));
            Assert.DoesNotContain("Mouser", Names(suppliers, "SupplierName", true));

            Tick(List("listLocations"), "Location", "USA");
            var ticked = Names(suppliers, "SupplierName", true);
            Assert.Contains("Newark", ticked);
            Assert.Contains("Allied Electronics", ticked);
            // The supplier unticked by hand stays unticked after the rebuild, and one that was not
            // ticked beforehand is not ticked either.
            Assert.DoesNotContain("Mouser", ticked);
            Assert.DoesNotContain("TME", ticked);
        }

        [Fact]
        public void DefaultsRestoreTheDefaultListsAndReadOnlyLocksThem()
        {
            var suppliers = List("listOfSuppliers");
            Click("btnUnChackedAll");
            // With every supplier unticked and one currency toggled, OK saves an empty
            // sub-supplier list.
            Tick(List("listCurencies"), "CurrencyCode", "EUR");
            dialog.OkButton.PerformClick();
            Assert.Empty(SubSuppliers(supplier));

            // Defaults restores 9 ticked suppliers and all 13 currencies, and OK saves them so
            // that a newly created supplier reads 9 again.
            dialog.DefaultsButton.PerformClick();
            Assert.Equal(9, Names(suppliers, "SupplierName", true).Length);
            Assert.Equal(13, Names(List("listCurencies"), "CurrencyCode", true).Length);
            dialog.OkButton.PerformClick();
            Assert.Equal(9, SubSuppliers((SCH.Supplier)new SupplierEntry().CreateSupplier(new DXP.Client(optionsPath))).Length);

            // Read-only makes toggles fail and disables the tick-all button.
            page.SetReadOnly(true);
            Assert.False(Tick(suppliers, "SupplierName", "Mouser"));
            Assert.False(page.Controls.Find("btnChackedAll", true).Single().Enabled);
        }
    }
}

/*
 * Lets the user order and enable locations and currencies and pick suppliers. The working state
 * lives in locationList, currenciesList and the Enabled cells of the supplier tree.
 * SetStateControlsImpl loads that state from the stored preference, GetModifiedImpl compares it
 * with the preference, and GetStateControlsImpl writes it back and saves. Each row keeps its
 * CurrencyOrder, LocationOrder or Supplier object in its Tag, so the currency and location check
 * handlers and the move buttons change those objects and then rebuild the rows sorted by Order.
 * Supplier rows depend on which locations are enabled and are rebuilt whenever a location check
 * changes, while a name text box and header clicks build one filter expression for the supplier
 * tree.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Melnotro.Alnevio.Dto;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DXP;
using PartSource.Alnevio;
using PartSource.Alnevio.Settings;
using TelviDex;
using SupplierPreferences;
using Utils = PartSource.Alnevio.Utils;

namespace TelviDex
{
    public partial class TelviDexOptionsForm : SupplierOptionsForm
    {
        /// <summary>
        /// These field names are shared by the columns and the node value arrays. "Enabled" is the
        /// check column's field in all three trees, and "Verified" holds the preferred-supplier
        /// picture rather than a flag.
        /// </summary>
        private const string CFieldSupplierSupplierId = "SupId";
        private const string CFieldSupplierSupplierName = "SupplierName";
        private const string CFieldSupplierVerified = "Verified";
        private const string CFieldSupplierEnabled = "Enabled";

        /// <summary>
        /// Owner of the stored lists: they are read on load, compared in GetModifiedImpl, and
        /// written and saved in GetStateControlsImpl and SetDefaultStateImpl.
        /// </summary>
        private readonly TelviDexPreferences supplierPreferences;
        private TreeListColumn colLocationName;
        private TreeListColumn colLocationEnabled;
        private TreeListColumn colCurrencyName;
        private TreeListColumn colCurrencyEnabled;
        private TreeListColumn colSupllierName;
        private TreeListColumn colSupllierId;
        private TreeListColumn colSupllierEnabled;
        private TreeListColumn colSupllierPrefered;
        /// <summary>
        /// Check editors created in InitializeControls; the constructor subscribes to each one's
        /// EditValueChanged only after they exist.
        /// </summary>
        private RepositoryItemCheckEdit itemSupplierEnabledCheckEditor;
        private RepositoryItemCheckEdit itemCurrencyEnabledCheckEditor;
        private RepositoryItemCheckEdit itemLocationEnabledCheckEditor;
        private RepositoryItemPictureEdit itemPictureEditor;


        /// <summary>
        /// Working lists whose items are the Tags of the currency and location rows; the move
        /// buttons and check editors change their Order and Enabled values, and these are what get
        /// written back on save.
        /// </summary>
        private List<CurrencyOrder> currenciesList;
        private List<LocationOrder> locationList;
        /// <summary>
        /// Passed only to the data manager built in CreateDataManager.
        /// </summary>
        private readonly DXP.IClient client;

        /// <summary>
        /// Three-state header filters for the supplier list: null means no filter, and true or
        /// false picks the matching term in BuildSupplierFilter.
        /// </summary>
        private bool? isVerifiedSupplierFilter;
        private bool? isEnabledSupplierFilter;
        /// <summary>
        /// Either the 16-pixel or the 32-pixel image list, chosen by screen DPI in
        /// InitializeControls; index 0 is the preferred mark, and 1 and 2 are the checked and
        /// unchecked pictures.
        /// </summary>
        private ImageList workingImages;

        public TelviDexOptionsForm(TelviDexPreferences supplierPreferences, DXP.IClient client)
        {
            this.supplierPreferences = supplierPreferences;
            this.client = client;

            // InitializeComponent must run first, because InitializeControls reads the designer's
            // image lists and tree controls. The hookups below need the check editors that
            // InitializeControls creates, which are null before it runs.
            InitializeComponent();
            InitializeControls();

            itemSupplierEnabledCheckEditor.EditValueChanged += ItemSupplierCheckEditorEditValueChanged;
            itemCurrencyEnabledCheckEditor.EditValueChanged += ItemCurrencyCheckEditorEditValueChanged;
            itemLocationEnabledCheckEditor.EditValueChanged += ItemLocationCheckEditorEditValueChanged;
            listCurencies.TreeList.GetStateImage += GetStateCurrencyImage;
            IsHeaderVisible = false;
        }

        /// <summary>
        /// Gives each currency row its state image from the CurrencyCode of the CurrencyOrder in
        /// its Tag; a code that is not among the image keys gives index -1.
        /// </summary>
        private void GetStateCurrencyImage(object sender, GetStateImageEventArgs e)
        {
            e.NodeImageIndex = GetCurrencyImageIndexByCode(((CurrencyOrder)e.Node.Tag).CurrencyCode);
        }

        #region EventHandler

        /// <summary>
        /// Up passes direction -1 (toward row 0) and down passes +1; the Move helpers refuse a step
        /// past either end.
        /// </summary>
        private void BtnCurrencyUpClick(object sender, System.EventArgs e)
        {
            MoveCurrencyNode(-1);
        }

        private void BtnCurrencyDownClick(object sender, System.EventArgs e)
        {
            MoveCurrencyNode(1);
        }

        private void BtnChackedAllClick(object sender, System.EventArgs e)
        {
            CheckAllSuppliers();
        }

        private void BtnUnChackedAllClick(object sender, System.EventArgs e)
        {
            UnCheckAllSuppliers();
        }

        private void BtnLocationUpClick(object sender, System.EventArgs e)
        {
            MoveLocationNode(-1);
        }

        private void BtnLocationDownClick(object sender, System.EventArgs e)
        {
            MoveLocationNode(1);
        }

        #endregion

        /// <summary>
        /// Data manager used by the SupplierOptionsForm base, built from the same preferences and
        /// client this form received.
        /// </summary>
        protected override IOptionsFormDataManager CreateDataManager()
        {
            return new OptionsFormDataManagerTelviDex(supplierPreferences, client);
        }

        /// <summary>
        /// Reports a change when any of the three working selections differs from the stored
        /// preference. The supplier side is read live from the checked rows, not from a kept list.
        /// </summary>
        protected override bool GetModifiedImpl()
        {
            var isLocationListEquals = AlnevioPreference.IsEqualsLocations(locationList, supplierPreferences.Preference.OrderedLocations);
            var isCurrenciesListEquals = AlnevioPreference.IsEqualsCurrencies(currenciesList, supplierPreferences.Preference.OrderedCurrencies);
            var isSupplierListEquals = AlnevioPreference.IsEqualsSuppliers(GetSelectedSuppliers(), supplierPreferences.Preference.SelectedSuppliers);

            return !isLocationListEquals || !isCurrenciesListEquals || !isSupplierListEquals;
        }

        /// <summary>
        /// The base state is applied first; InitDataControls then rebuilds all three lists from the
        /// stored preference.
        /// </summary>
        protected override void SetStateControlsImpl()
        {
            base.SetStateControlsImpl();

            InitDataControls();
        }

        /// <summary>
        /// Puts the working location and currency lists and the currently checked suppliers into
        /// the preference, then saves it at once.
        /// </summary>
        protected override void GetStateControlsImpl()
        {
            base.GetStateControlsImpl();

            supplierPreferences.Preference.OrderedLocations = Utils.Clone(locationList);
            supplierPreferences.Preference.OrderedCurrencies = Utils.Clone(currenciesList);
            supplierPreferences.Preference.SelectedSuppliers = GetSelectedSuppliers();

            supplierPreferences.Save();
        }

        protected override void SetDefaultStateImpl()
        {
            // Defaults replace the three stored lists, the controls are reloaded from them, and
            // they are saved at once.
            var defaultPreferences = AlnevioPreference.GetDefaultPreference();

            supplierPreferences.Preference.OrderedLocations = defaultPreferences.OrderedLocations;
            supplierPreferences.Preference.OrderedCurrencies = defaultPreferences.OrderedCurrencies;
            supplierPreferences.Preference.SelectedSuppliers = defaultPreferences.SelectedSuppliers;

            SetStateControlsImpl();
            supplierPreferences.Save();
        }

        /// <summary>
        /// Read-only covers the three tree editors and every reorder and bulk-check button, so
        /// neither checking nor reordering can change the working state; the name filter box stays
        /// usable.
        /// </summary>
        protected override void SetReadOnlyImpl(bool argReadOnly)
        {
            base.SetReadOnlyImpl(argReadOnly);

            listOfSuppliers.OptionsBehavior.ReadOnly = argReadOnly;
            listCurencies.OptionsBehavior.ReadOnly = argReadOnly;
            listLocations.OptionsBehavior.ReadOnly = argReadOnly;

            btnChackedAll.Enabled = !argReadOnly;
            btnUnChackedAll.Enabled = !argReadOnly;

            btnCurrencyDown.Enabled = !argReadOnly;
            btnCurrencyUp.Enabled = !argReadOnly;

            btnLocationDown.Enabled = !argReadOnly;
            btnLocationUp.Enabled = !argReadOnly;
        }

        /// <summary>
        /// Collects the Tag of each top-level supplier row whose Enabled cell is true, in row
        /// order; a null cell counts as unchecked.
        /// </summary>
        private List<Supplier> GetSelectedSuppliers()
        {
            var suppliers = new List<Supplier>();

            foreach (var node in listOfSuppliers.Nodes.ToList())
            {
                var value = node.GetValue(CFieldSupplierEnabled);

                if (value != null && (bool)value)
                {
                    suppliers.Add((Supplier)node.Tag);
                }
            }

            return suppliers;
        }

        /// <summary>
        /// Same rule for location rows. FullRefreshSupplierList uses the result to ask
        /// AlnevioSettings which suppliers to offer.
        /// </summary>
        private List<LocationOrder> GetSelectedLocations()
        {
            var locations = new List<LocationOrder>();

            foreach (var node in listLocations.Nodes.ToList())
            {
                var value = node.GetValue(CFieldSupplierEnabled);

                if (value != null && (bool)value)
                {
                    locations.Add((LocationOrder)node.Tag);
                }
            }

            return locations;
        }


        /// <summary>
        /// Posting at once commits the new check value to the row, so anything that reads the
        /// Enabled cell afterward sees it without waiting for the editor to close. This includes
        /// saving and the Enabled filter.
        /// </summary>
        private void ItemSupplierCheckEditorEditValueChanged(object sender, System.EventArgs e)
        {
            listOfSuppliers.TreeList.PostEditor();
        }

        /// <summary>
        /// Besides posting, copies the check into the focused row's CurrencyOrder, which is the
        /// same item held in currenciesList, so GetModifiedImpl and the save see it.
        /// </summary>
        private void ItemCurrencyCheckEditorEditValueChanged(object sender, System.EventArgs e)
        {
            listCurencies.TreeList.PostEditor();

            var focusedNode = listCurencies.FocusedNode;

            if (focusedNode == null)
            {
                return;
            }

            var checkEditorValue = focusedNode.GetValue(CFieldSupplierEnabled);

            if (checkEditorValue != null)
            {
                ((CurrencyOrder)focusedNode.Tag).Enabled = (bool)checkEditorValue;
            }
        }

        /// <summary>
        /// Works like the currency handler. The supplier list is then rebuilt, because the
        /// suppliers on offer depend on which locations are enabled; passing true keeps existing
        /// checks.
        /// </summary>
        private void ItemLocationCheckEditorEditValueChanged(object sender, System.EventArgs e)
        {
            listLocations.TreeList.PostEditor();

            var focusedNode = listLocations.FocusedNode;

            if (focusedNode == null)
            {
                return;
            }

            var checkEditorValue = focusedNode.GetValue(CFieldSupplierEnabled);

            if (checkEditorValue != null)
            {
                ((LocationOrder)focusedNode.Tag).Enabled = (bool)checkEditorValue;
            }

            FullRefreshSupplierList(true);
        }

        /// <summary>
        /// Bulk checks write straight into each row's Enabled cell; the Supplier objects are
        /// untouched, since the selection is always read back from the cells.
        /// </summary>
        private void UnCheckAllSuppliers()
        {
            foreach (var node in listOfSuppliers.Nodes.ToList())
            {
                node.SetValue(CFieldSupplierEnabled, false);
            }
        }

        private void CheckAllSuppliers()
        {
            foreach (var node in listOfSuppliers.Nodes.ToList())
            {
                node.SetValue(CFieldSupplierEnabled, true);
            }
        }

        /// <summary>
        /// Moves the focused currency one step, rebuilds the rows sorted by Order and refocuses the
        /// moved item at its new row; a refused move (-1) leaves the list as it was.
        /// </summary>
        private void MoveCurrencyNode(int direction)
        {
            var focusedNodeIndex = MoveCurrencyItem(direction);

            if (focusedNodeIndex < 0)
            {
                return;
            }

            RefreshListCurencies();

            listCurencies.FocusedNode = listCurencies.Nodes[focusedNodeIndex];
        }

        /// <summary>
        /// Swaps the Order values of the focused item and its neighbour, treating node Id as the
        /// row position and Order as matching it. Example: focused Id 2 with Order 2 and direction
        /// -1 sets its Order to 1 and the item in row 1 from 1 to 2, then returns 1 as the row to
        /// refocus. Moving up from row 0 or down from the last row returns -1. With no focused row
        /// the result is 0.
        /// </summary>
        private int MoveCurrencyItem(int direction)
        {
            int index = 0;
            var focusNode = listCurencies.TreeList.FocusedNode;

            if (focusNode != null)
            {
                int nodeId = focusNode.Id;

                if (nodeId == 0 && direction < 0)
                {
                    return -1;
                }

                if (nodeId == (listCurencies.Nodes.Count - 1) && direction > 0)
                {
                    return -1;
                }

                var selectNode = focusNode.Tag as CurrencyOrder;

                if (selectNode != null)
                {
                    selectNode.Order += direction;

                    nodeId += direction;

                    index = selectNode.Order;

                    // After the shift, nodeId names the neighbour, whose Order moves the opposite
                    // way so the two ranks trade places.
                    var otherNode = listCurencies.TreeList.Nodes[nodeId];

                    if (otherNode != null)
                    {
                        var otherOrder = otherNode.Tag as CurrencyOrder;

                        if (otherOrder != null)
                        {
                            otherOrder.Order -= direction;
                        }
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Location counterpart of MoveCurrencyNode, with the same Order swap, rebuild and refocus.
        /// </summary>
        private void MoveLocationNode(int direction)
        {
            var focusedNodeIndex = MoveLocationItem(direction);

            if (focusedNodeIndex < 0)
            {
                return;
            }

            RefreshListLocations();

            listLocations.FocusedNode = listLocations.Nodes[focusedNodeIndex];
        }

        /// <summary>
        /// Same swap as MoveCurrencyItem, applied to LocationOrder items; the worked example there
        /// holds here too.
        /// </summary>
        private int MoveLocationItem(int direction)
        {
            int index = 0;
            var focusNode = listLocations.TreeList.FocusedNode;

            if (focusNode != null)
            {
                int nodeId = focusNode.Id;

                if (nodeId == 0 && direction < 0)
                {
                    return -1;
                }

                if (nodeId == (listLocations.Nodes.Count - 1) && direction > 0)
                {
                    return -1;
                }

                var selectNode = focusNode.Tag as LocationOrder;

                if (selectNode != null)
                {
                    selectNode.Order += direction;

                    nodeId += direction;

                    index = selectNode.Order;

                    var otherNode = listLocations.TreeList.Nodes[nodeId];

                    if (otherNode != null)
                    {
                        var otherOrder = otherNode.Tag as LocationOrder;

                        if (otherOrder != null)
                        {
                            otherOrder.Order -= direction;
                        }
                    }
                }
            }

            return index;
        }

        #region InitializeControls

        /// <summary>
        /// Reloads all three lists from the stored preference, then checks each supplier row whose
        /// SupId matches a stored selected supplier. A stored supplier that is no longer offered
        /// finds no row and is skipped.
        /// </summary>
        private void InitDataControls()
        {

            // Locations are loaded before the supplier refresh, because that refresh reads the
            // location rows' Enabled cells to choose which suppliers to offer.
            locationList = Utils.Clone(supplierPreferences.Preference.OrderedLocations);
            RefreshListLocations();

            currenciesList = Utils.Clone(supplierPreferences.Preference.OrderedCurrencies);
            RefreshListCurencies();

            FullRefreshSupplierList(false);
            TreeListColumn colSupplierId = listOfSuppliers.Columns[CFieldSupplierSupplierId];
            foreach (var selectedSupplier in supplierPreferences.Preference.SelectedSuppliers)
            {
                // Matches through the hidden id column, comparing with object.Equals so the boxed
                // cell value is compared by value with SupId.
                TreeListNode node = listOfSuppliers.Nodes.FirstOrDefault(n => object.Equals(selectedSupplier.SupId, n.GetValue(colSupplierId)));
                if (node != null)
                    node.SetValue(CFieldSupplierEnabled, true);
            }
        }

        /// <summary>
        /// Rebuilds the currency rows in ascending Order, each Tag being the list item itself; the
        /// move helpers depend on this row order matching Order.
        /// </summary>
        private void RefreshListCurencies()
        {
            listCurencies.Nodes.Clear();

            foreach(var item in currenciesList.OrderBy(c=>c.Order))
            {
                listCurencies.TreeList.AppendNode(new object[] { item.CurrencyCode, item.Enabled },null, item);
            }
        }

        /// <summary>
        /// Rebuilds the supplier rows from those offered for the enabled locations, sorted by
        /// SupName. With isRestoreSelection false every row starts unchecked. With true, a supplier
        /// already listed keeps its check and a newly offered one comes in checked. Example: A
        /// checked and B unchecked, then a location is enabled that adds C; the result is A
        /// checked, B unchecked, C checked.
        /// </summary>
        private void FullRefreshSupplierList(bool isRestoreSelection)
        {
            List<Supplier> suppliers = null;
            List<Supplier> selectedSuppliers = null;
            if (isRestoreSelection)
            {
                suppliers = new List<Supplier>();
                selectedSuppliers = new List<Supplier>();

                // The current rows and their checks are copied before Clear, because the old nodes
                // and their cells are gone after it.
                foreach (TreeListNode node in listOfSuppliers.Nodes.ToList())
                {
                    Supplier supplier = (Supplier)node.Tag;
                    suppliers.Add(supplier);
                    var checkEditorValue = node.GetValue(CFieldSupplierEnabled);
                    if (checkEditorValue != null && (bool)checkEditorValue)
                    {
                        selectedSuppliers.Add(supplier);
                    }
                }
            }

            var availableSuppliers = AlnevioSettings.GetSuppliersByLocations(GetSelectedLocations()).OrderBy(c => c.SupName);

            listOfSuppliers.Nodes.Clear();

            foreach (var supplier in availableSuppliers)
            {
                // Cell values follow column order: id, name, preferred picture (null when not
                // preferred, shown blank), and Enabled set to false.
                listOfSuppliers.TreeList.AppendNode(
                    new object[] { supplier.SupId, supplier.SupName, supplier.IsPreferred ? workingImages.Images[0] : null, false },
                    null, supplier);
            }
            if (isRestoreSelection)
            {
                TreeListColumn colSupplierIdNew = listOfSuppliers.Columns[CFieldSupplierSupplierId];
                foreach (TreeListNode nodeNew in listOfSuppliers.Nodes.ToList())
                {
                    object nodeSupplierId = nodeNew.GetValue(colSupplierIdNew);
                    Supplier originalSupplierStat = suppliers.FirstOrDefault(c => object.Equals(c.SupId, nodeSupplierId));
                    if (originalSupplierStat != null)
                    {
                        Supplier selectedSupplierStat = selectedSuppliers.FirstOrDefault(c => object.Equals(c.SupId, nodeSupplierId));
                        if (selectedSupplierStat != null)
                        {
                            nodeNew.SetValue(CFieldSupplierEnabled, true);
                        }
                    }
                    else
                    {
                        nodeNew.SetValue(CFieldSupplierEnabled, true);
                    }
                }
            }
        }

        /// <summary>
        /// Location counterpart of RefreshListCurencies, with each row's Tag being its
        /// LocationOrder.
        /// </summary>
        private void RefreshListLocations()
        {
            listLocations.Nodes.Clear();

            foreach (var item in locationList.OrderBy(c => c.Order))
            {
                listLocations.TreeList.AppendNode(new object[] { item.LocationName, item.Enabled }, null, item);
            }
        }

        /// <summary>
        /// Chooses image sets by DPI, then builds the check editors, the picture editor and every
        /// tree column in code.
        /// </summary>
        private void InitializeControls()
        {
            using (var graphics = CreateGraphics())
            {
                // At 192 DPI (twice the standard 96) and above, the 32-pixel lists supply both the
                // check pictures and the currency state images.
                if (graphics.DpiX >= 192)
                {
                    // Hight DPI screen
                    workingImages = imagesHightDPI;
                    listCurencies.StateImageList = imageCurrenciesHiDPI;
                }
                else
                {
                    // Normal DPI screen
                    workingImages = images;
                    listCurencies.StateImageList = imageCurrencies;
                }
            }

            itemSupplierEnabledCheckEditor = new RepositoryItemCheckEdit();
            itemSupplierEnabledCheckEditor.PictureChecked = workingImages.Images[1];
            itemSupplierEnabledCheckEditor.PictureUnchecked = workingImages.Images[2];
            itemSupplierEnabledCheckEditor.PictureGrayed = null;
            itemSupplierEnabledCheckEditor.CheckStyle = CheckStyles.UserDefined;

            itemCurrencyEnabledCheckEditor = new RepositoryItemCheckEdit();
            itemCurrencyEnabledCheckEditor.PictureChecked = workingImages.Images[1];
            itemCurrencyEnabledCheckEditor.PictureUnchecked = workingImages.Images[2];
            itemCurrencyEnabledCheckEditor.PictureGrayed = null;
            itemCurrencyEnabledCheckEditor.CheckStyle = CheckStyles.UserDefined;

            itemLocationEnabledCheckEditor = new RepositoryItemCheckEdit();
            itemLocationEnabledCheckEditor.PictureChecked = workingImages.Images[1];
            itemLocationEnabledCheckEditor.PictureUnchecked = workingImages.Images[2];
            itemLocationEnabledCheckEditor.PictureGrayed = null;
            itemLocationEnabledCheckEditor.CheckStyle = CheckStyles.UserDefined;

            itemPictureEditor = new RepositoryItemPictureEdit();
            itemPictureEditor.BorderStyle = BorderStyles.NoBorder;
            itemPictureEditor.Name = "repositoryItemPictureEditor";
            itemPictureEditor.SizeMode = PictureSizeMode.Clip;
            // A single-space NullText keeps the picture cell blank for suppliers that are not
            // preferred.
            itemPictureEditor.NullText = " ";

            //
            // listOfSuppliers
            //
            listOfSuppliers.TreeList.RepositoryItems.AddRange(new RepositoryItem[] { itemSupplierEnabledCheckEditor, itemPictureEditor });

            // Filtering is on so the form can apply its own expression, while the built-in filter
            // editor and MRU list stay off. Header clicks and column-filter changes go to the
            // handlers further down.
            listOfSuppliers.TreeList.OptionsBehavior.EnableFiltering = true;
            listOfSuppliers.TreeList.OptionsFilter.AllowFilterEditor = false;
            listOfSuppliers.TreeList.OptionsFilter.AllowMRUFilterList = false;
            listOfSuppliers.TreeList.ColumnFilterChanged += HandleSupplierListColumnFilterChanged;
            listOfSuppliers.TreeList.MouseUp += HandleSupplierListMouseUp;

            //
            // listCurencies
            //
            listCurencies.TreeList.RepositoryItems.AddRange(new RepositoryItem[] { itemCurrencyEnabledCheckEditor });

            listCurencies.TreeList.OptionsBehavior.EnableFiltering = true;
            listCurencies.TreeList.OptionsFilter.AllowFilterEditor = false;

            //
            // listLocations
            //
            listLocations.TreeList.RepositoryItems.AddRange(new RepositoryItem[] { itemLocationEnabledCheckEditor });

            listLocations.TreeList.OptionsBehavior.EnableFiltering = true;
            listLocations.TreeList.OptionsFilter.AllowFilterEditor = false;

            //
            // colSupplierId
            //
            colSupllierId = new TreeListColumn();
            // Hidden column whose cell carries SupId, used to match rows against stored and
            // previous selections.
            colSupllierId.Caption = CFieldSupplierSupplierId;
            colSupllierId.FieldName = CFieldSupplierSupplierId;
            colSupllierId.MinWidth = 50;
            colSupllierId.Name = "colSupllierId";
            colSupllierId.Visible = false;
            colSupllierId.OptionsColumn.AllowEdit = false;
            colSupllierId.OptionsColumn.ReadOnly = true;
            colSupllierId.OptionsColumn.AllowSort = false;
            colSupllierId.OptionsFilter.AllowFilter = false;
            colSupllierId.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            //
            // colSupplierName
            //
            colSupllierName = new TreeListColumn();
            colSupllierName.Caption = "Supplier";
            colSupllierName.FieldName = CFieldSupplierSupplierName;
            colSupllierName.MinWidth = 50;
            colSupllierName.Name = "colSupllierName";
            colSupllierName.Visible = true;
            colSupllierName.VisibleIndex = 0;
            colSupllierName.OptionsColumn.AllowEdit = false;
            colSupllierName.OptionsColumn.ReadOnly = true;
            colSupllierName.OptionsColumn.AllowSort = true;
            colSupllierName.OptionsFilter.AllowFilter = false;
            colSupllierName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            //
            // colSupliierPrefered
            //
            colSupllierPrefered = new TreeListColumn();
            // The column captioned Verified shows the preferred picture; BuildSupplierFilter's
            // Verified term tests whether this cell is null.
            colSupllierPrefered.Caption = CFieldSupplierVerified;
            colSupllierPrefered.FieldName = CFieldSupplierVerified;
            colSupllierPrefered.Name = "colSupllierPrefered";
            colSupllierPrefered.Visible = true;
            colSupllierPrefered.VisibleIndex = 1;
            colSupllierPrefered.MinWidth = 50;
            colSupllierPrefered.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            colSupllierPrefered.ColumnEdit = itemPictureEditor;
            colSupllierPrefered.OptionsFilter.AllowFilter = false;
            colSupllierPrefered.OptionsFilter.AllowAutoFilter = true;
            colSupllierPrefered.OptionsColumn.AllowSort = false;
            colSupllierPrefered.OptionsColumn.FixedWidth = true;
            colSupllierPrefered.OptionsColumn.AllowEdit = false;
            colSupllierPrefered.OptionsFilter.ShowEmptyDateFilter = false;
            colSupllierPrefered.Width = 50;

            //
            // colSupliierEnabled
            //
            colSupllierEnabled = new TreeListColumn();
            colSupllierEnabled.Caption = CFieldSupplierEnabled;
            colSupllierEnabled.FieldName = CFieldSupplierEnabled;
            colSupllierEnabled.Name = "colSupllierEnabled";
            colSupllierEnabled.Visible = true;
            colSupllierEnabled.VisibleIndex = 2;
            colSupllierEnabled.MinWidth = 50;
            colSupllierEnabled.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            colSupllierEnabled.ColumnEdit = itemSupplierEnabledCheckEditor;
            colSupllierEnabled.OptionsFilter.AllowFilter = false;
            colSupllierEnabled.OptionsFilter.AllowAutoFilter = true;
            colSupllierEnabled.OptionsColumn.AllowSort = false;
            colSupllierEnabled.OptionsColumn.FixedWidth = true;
            colSupllierEnabled.OptionsFilter.ShowEmptyDateFilter = false;
            colSupllierEnabled.Width = 50;

            listOfSuppliers.Columns.AddRange(new TreeListColumn[] { colSupllierId, colSupllierName, colSupllierPrefered, colSupllierEnabled });
            itemSupplierEnabledCheckEditor.AutoHeight = false;
            itemSupplierEnabledCheckEditor.Name = "ItemSupplierEnabledCheckEditor";
            colSupllierName.Width = listOfSuppliers.Width - colSupllierEnabled.Width;

            //
            // colCurrencyName
            //
            colCurrencyName = new TreeListColumn();
            colCurrencyName.Caption = "Currency";
            colCurrencyName.FieldName = "CurrencyCode";
            colCurrencyName.MinWidth = 50;
            colCurrencyName.Name = "colCurrencyName";
            colCurrencyName.Visible = true;
            colCurrencyName.VisibleIndex = 0;
            colCurrencyName.OptionsColumn.AllowEdit = false;
            colCurrencyName.OptionsColumn.ReadOnly = true;
            colCurrencyName.OptionsColumn.AllowSort = false;
            colCurrencyName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            //
            // colCurrencyEnabled
            //
            colCurrencyEnabled = new TreeListColumn();
            colCurrencyEnabled.Caption = CFieldSupplierEnabled;
            colCurrencyEnabled.FieldName = CFieldSupplierEnabled;
            colCurrencyEnabled.Name = "colCurrencyEnabled";
            colCurrencyEnabled.Visible = true;
            colCurrencyEnabled.VisibleIndex = 1;
            colCurrencyEnabled.MinWidth = 50;
            colCurrencyEnabled.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            colCurrencyEnabled.ColumnEdit = itemCurrencyEnabledCheckEditor;
            colCurrencyEnabled.OptionsFilter.AllowFilter = true;
            colCurrencyEnabled.OptionsFilter.AllowAutoFilter = true;
            colCurrencyEnabled.OptionsColumn.AllowSort = false;
            colCurrencyEnabled.OptionsColumn.FixedWidth = true;
            colCurrencyEnabled.OptionsFilter.ShowEmptyDateFilter = false;
            colCurrencyEnabled.Width = 50;

            listCurencies.Columns.AddRange(new TreeListColumn[] { colCurrencyName, colCurrencyEnabled });

            itemCurrencyEnabledCheckEditor.AutoHeight = false;
            itemCurrencyEnabledCheckEditor.Name = "ItemCurrencyEnabledCheckEditor";
            // The name column takes the width left beside the 50-wide Enabled column; for example,
            // a width of 168, as set in the designer, leaves 118.
            colCurrencyName.Width = listCurencies.Width - colCurrencyEnabled.Width;

            //
            // colLocationName
            //
            colLocationName = new TreeListColumn();
            colLocationName.Caption = "Location";
            colLocationName.FieldName ="Location";
            colLocationName.MinWidth = 50;
            colLocationName.Name = "colCurrencyName";
            colLocationName.Visible = true;
            colLocationName.VisibleIndex = 0;
            colLocationName.OptionsColumn.AllowEdit = false;
            colLocationName.OptionsColumn.ReadOnly = true;
            colLocationName.OptionsColumn.AllowSort = false;
            colLocationName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            //
            // colLocationEnabled
            //
            colLocationEnabled = new TreeListColumn();
            colLocationEnabled.Caption = CFieldSupplierEnabled;
            colLocationEnabled.FieldName = CFieldSupplierEnabled;
            colLocationEnabled.Name = "colLocationEnabled";
            colLocationEnabled.Visible = true;
            colLocationEnabled.VisibleIndex = 1;
            colLocationEnabled.MinWidth = 50;
            colLocationEnabled.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
            colLocationEnabled.ColumnEdit = itemLocationEnabledCheckEditor;
            colLocationEnabled.OptionsFilter.AllowFilter = true;
            colLocationEnabled.OptionsFilter.AllowAutoFilter = true;
            colLocationEnabled.OptionsColumn.AllowSort = false;
            colLocationEnabled.OptionsColumn.FixedWidth = true;
            colLocationEnabled.OptionsFilter.ShowEmptyDateFilter = false;
            colLocationEnabled.Width = 50;

            listLocations.Columns.AddRange(new TreeListColumn[] { colLocationName, colLocationEnabled });

            itemLocationEnabledCheckEditor.AutoHeight = false;
            itemLocationEnabledCheckEditor.Name = "ItemLocationEnabledCheckEditor";
            colLocationName.Width = listLocations.Width - colLocationEnabled.Width;
        }

        /// <summary>
        /// Looks the code up in the standard-DPI list's keys. The high-DPI list has the same keys
        /// in the same order, so the index fits whichever list is assigned.
        /// </summary>
        private int GetCurrencyImageIndexByCode(string currencyCode)
        {
            return imageCurrencies.Images.Keys.IndexOf(currencyCode);
        }

        #endregion
        
        /// <summary>
        /// Expression this form last applied to the supplier tree, or empty when none; it lets
        /// HandleSupplierListColumnFilterChanged recognise the form's own filter.
        /// </summary>
        private string lastSupplierFilter = string.Empty;

        /// <summary>
        /// Reset all current filter fields
        /// </summary>
        private void ResetSupplierFilter()
        {
            isVerifiedSupplierFilter = null;
            isEnabledSupplierFilter = null;
            textBoxSupplierNameFilter.Text = string.Empty;
            lastSupplierFilter = string.Empty;
        }

        /// <summary>
        /// Prevent HandleSupplierListColumnFilterChanged() from handling filter changes made by this form
        /// </summary>
        private bool isStoreSupplierFilter = false;

        /// <summary>
        /// Clear each individual column's filter
        /// </summary>
        private void ClearSupplierFilter()
        {
            // The flag is raised around the clear so that a ColumnFilterChanged it raises is
            // ignored; finally lowers it again even if clearing throws.
            isStoreSupplierFilter = true;

            try
            {
                listOfSuppliers.TreeList.ClearColumnsFilter();
            }
            finally
            {
                isStoreSupplierFilter = false;
            }
        }

        /// <summary>
        /// Joins terms with And and skips empty ones: ("", "A") gives "A", ("A", "B") gives "A And
        /// B", and ("A", "") gives "A".
        /// </summary>
        private string AddSubFilter(string filter, string subFilter)
        {
            if (string.IsNullOrEmpty(subFilter))
                return filter;

            return string.IsNullOrEmpty(filter) ? subFilter : string.Format("{0} And {1}", filter, subFilter);
        }

        /// <summary>
        /// Build an expression based on current filter values
        /// </summary>
        /// <returns>Filter expression string understood by the tree list</returns>
        private string BuildSupplierFilter()
        {
            var result = string.Empty;

            // Apostrophes are doubled so the text stays inside the quoted literal. Typing O'B with
            // Verified on yields StartsWith([SupplierName], 'O''B') And [Verified] Is Not Null.
            var suppliedText = textBoxSupplierNameFilter.Text.Trim();

            if (!string.IsNullOrEmpty(suppliedText))
            {
                result = AddSubFilter(result,
                    string.Format("StartsWith([{0}], '{1}')", CFieldSupplierSupplierName, suppliedText.Replace("'", "''")));
            }

            // Verified tests the picture cell: Is Not Null keeps preferred suppliers and Is Null
            // keeps the rest.
            if (isVerifiedSupplierFilter != null)
            {
                if (isVerifiedSupplierFilter.Value)
                {
                    result = AddSubFilter(result,
                        string.Format("[{0}] Is Not Null", CFieldSupplierVerified));
                }
                else
                {
                    result = AddSubFilter(result,
                        string.Format("[{0}] Is Null", CFieldSupplierVerified));
                }
            }

            if (isEnabledSupplierFilter != null)
            {
                if (isEnabledSupplierFilter.Value)
                {
                    result = AddSubFilter(result,
                        string.Format("[{0}] = True", CFieldSupplierEnabled));
                }
                else
                {
                    result = AddSubFilter(result,
                        string.Format("[{0}] = False", CFieldSupplierEnabled));
                }
            }

            return result;
        }

        /// <summary>
        /// A column filter has changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">System event arguments</param>
        public void HandleSupplierListColumnFilterChanged(object sender, System.EventArgs e)
        {
            // Ignores changes raised while this form is clearing filters itself.
            if (isStoreSupplierFilter)
                return;

            // Leaves alone a still-active, non-empty filter equal to the form's own expression.
            // Any other change, such as the filter being switched off or replaced, resets every
            // filter field and clears the columns.
            if (listOfSuppliers.TreeList.ActiveFilterEnabled &&
                listOfSuppliers.TreeList.ActiveFilterString != string.Empty &&
                lastSupplierFilter.Equals(listOfSuppliers.TreeList.ActiveFilterString))
                return;

            ResetSupplierFilter();
            ClearSupplierFilter();
        }

        /// <summary>
        /// Update current filter with the new filter expression
        /// </summary>
        private void UpdateSupplierFilter()
        {
            // Clearing first makes the new expression replace any earlier one instead of adding to
            // it.
            ClearSupplierFilter();

            lastSupplierFilter = string.Empty;

            var expression = BuildSupplierFilter();

            if (!string.IsNullOrEmpty(expression))
            {
                // lastSupplierFilter is set before AddFilter, so a ColumnFilterChanged raised
                // while adding finds a match and does not reset the fields.
                lastSupplierFilter = expression;

                listOfSuppliers.TreeList.AddFilter(lastSupplierFilter);
            }
        }

        /// <summary>
        /// Cycles null to true to false and back to null, so three clicks on a header return to no
        /// filter.
        /// </summary>
        private void ToggleBoolFilter(ref bool? filter)
        {
            if (filter == null)
            {
                filter = true;
            }
            else
            {
                if (filter.Value)
                {
                    filter = false;
                }
                else
                {
                    filter = null;
                }
            }
        }

        /// <summary>
        /// The user triggered a mouse up action in the supplier tree list 
        /// info object.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Mouse event arguments</param>
        private void HandleSupplierListMouseUp(object sender, MouseEventArgs e)
        {
            // Only a left-button release over a column header counts; clicks on rows or on other
            // headers change nothing.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            TreeListHitInfo info = listOfSuppliers.CalcHitInfo(new Point(e.X, e.Y));

            if (info == null)
            {
                return;
            }

            if (info.HitInfoType != HitInfoType.Column)
            {
                return;
            }

            if (info.Column == null)
            {
                return;
            }

            // Each click on the Verified or Enabled header advances that column's state and
            // rebuilds the whole expression, keeping the name text and the other header's state.
            if (info.Column.FieldName.Equals(CFieldSupplierVerified))
            {
                ToggleBoolFilter(ref isVerifiedSupplierFilter);

                UpdateSupplierFilter();
            }
            else if (info.Column.FieldName.Equals(CFieldSupplierEnabled))
            {
                ToggleBoolFilter(ref isEnabledSupplierFilter);

                UpdateSupplierFilter();
            }
        }

        /// <summary>
        /// Every text change rebuilds the expression from the current text and both header states.
        /// </summary>
        private void HandleSupplierNameFilterTextChanged(object sender, System.EventArgs e)
        {
            UpdateSupplierFilter();
        }
    }
}

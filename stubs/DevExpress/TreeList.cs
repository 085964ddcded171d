// Stand-in for the DevExpress WinForms controls (not available here): a flat, owner-drawn tree
// list with a header row, state images, check and picture cells and an expression filter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum LineStyle
    {
        None,
        Solid
    }

    /// <summary>
    /// The stub knows only these three hit kinds. DevExpress reports many more, such as the row
    /// indicator or the empty space below the rows, and a point on one of those gives None here.
    /// </summary>
    public enum HitInfoType
    {
        None,
        Column,
        Cell
    }

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public TreeListNode Node { get; internal set; }
    }

    public class GetStateImageEventArgs : EventArgs
    {
        public GetStateImageEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }

        public int NodeImageIndex { get; set; } = -1;
    }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        /// <summary>
        /// The stub's painting never reads HideSelectionRow or SelectedRow; it uses only Row and
        /// FocusedRow. DevExpress applies them to selected rows and to the focused row while the
        /// list does not have focus.
        /// </summary>
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    }

    public class TreeListOptionsBehavior
    {
        public bool ReadOnly { get; set; }
        public bool EnableFiltering { get; set; }
    }

    public class TreeListOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }

    /// <summary>
    /// The stub never reads these flags, nor the filter, layout and menu options around them, so
    /// setting them has no effect here. In DevExpress they govern column dragging and hiding, the
    /// filter editor and header menus.
    /// </summary>
    public class TreeListOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class TreeListOptionsLayout
    {
        public bool AddNewColumns { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    /// <summary>
    /// Only ShowHorzLines and ShowVertLines take effect in this stub. In DevExpress these flags
    /// also control the row indicator column, root lines and auto-sized column headers.
    /// </summary>
    public class TreeListOptionsView
    {
        public DefaultBoolean ColumnHeaderAutoHeight { get; set; }
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
    }

    // A flat list of nodes under a header of the visible columns. A left click focuses the row
    // under the mouse and, on a check cell, goes through ToggleCheck.
    public class TreeList : Control, ISupportInitialize
    {
        private static readonly Regex Condition = new Regex(
            @"\G\s*(?:StartsWith\(\s*\[(?<field>[^\]]*)\]\s*,\s*'(?<text>(?:[^']|'')*)'\s*\)"
            + @"|\[(?<field>[^\]]*)\]\s*(?<op>Is\s+Null|Is\s+Not\s+Null|=\s*True|=\s*False))\s*(?<and>And\s+)?",
            RegexOptions.IgnoreCase);

        private const TextFormatFlags TextFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
            | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

        private readonly VScrollBar scrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private TreeListNode focusedNode;
        private ImageList stateImageList;
        private Func<TreeListNode, bool> filter;
        private TreeListNode editNode;
        private TreeListColumn editColumn;
        private bool editValue;

        public TreeList()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            Nodes = new TreeListNodes(this);
            Columns = new TreeListColumnCollection(this);
            scrollBar.ValueChanged += (sender, e) => Invalidate();
            Controls.Add(scrollBar);
        }

        public event EventHandler<GetStateImageEventArgs> GetStateImage;

        public event EventHandler ColumnFilterChanged;

        public TreeListNodes Nodes { get; }
        public TreeListColumnCollection Columns { get; }
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsLayout OptionsLayout { get; } = new TreeListOptionsLayout();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        /// <summary>
        /// BorderStyle and TreeLineStyle are stored but never painted here. DevExpress draws the
        /// control border and the lines between parent and child nodes according to them.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        public LineStyle TreeLineStyle { get; set; }
        /// <summary>
        /// The stub's filter text can only be changed through AddFilter and ClearColumnsFilter,
        /// whereas DevExpress lets it be assigned directly.
        /// </summary>
        public string ActiveFilterString { get; private set; } = string.Empty;
        /// <summary>
        /// In DevExpress this property can be set to switch a filter off while keeping its text.
        /// Here it is read-only and only reports whether the filter string is non-empty.
        /// </summary>
        public bool ActiveFilterEnabled => ActiveFilterString.Length > 0;

        public int ColumnPanelRowHeight { get; set; }

        public ImageList StateImageList
        {
            get { return stateImageList; }
            set { stateImageList = value; RefreshView(); }
        }

        public TreeListNode FocusedNode
        {
            get { return focusedNode; }
            set
            {
                focusedNode = value != null && value.Owner == this ? value : null;
                var index = VisibleNodes().IndexOf(focusedNode);
                if (index >= 0 && scrollBar.Visible && (index < scrollBar.Value || index >= scrollBar.Value + scrollBar.LargeChange))
                {
                    scrollBar.Value = Math.Min(index, scrollBar.Maximum - scrollBar.LargeChange + 1);
                }
                Invalidate();
            }
        }

        protected override Size DefaultSize => new Size(200, 150);

        private int HeaderHeight => ColumnPanelRowHeight > 0 ? ColumnPanelRowHeight : Font.Height + 6;

        private int ContentWidth => ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0);

        private int FirstRow => scrollBar.Visible ? scrollBar.Value : 0;

        private int RowHeight
        {
            get
            {
                var images = Columns.Select(c => c.ColumnEdit).OfType<RepositoryItemCheckEdit>()
                    .SelectMany(c => new[] { c.PictureChecked, c.PictureUnchecked, c.PictureGrayed }).Where(i => i != null);
                var height = images.Select(i => i.Height).Concat(new[] { stateImageList?.ImageSize.Height ?? 0 }).Max() + 2;
                return Math.Max(height, Font.Height + 4);
            }
        }

        // The values follow the order of Columns; the list is flat, so parentNode is not used.
        public TreeListNode AppendNode(object[] values, TreeListNode parentNode, object tag)
        {
            var node = Nodes.Add(values, tag);
            OnNodeChanged(node);
            return node;
        }

        // What a click on a check cell does: if the list and column are editable and the column's
        // ColumnEdit is a RepositoryItemCheckEdit, focuses the node, makes the inverted value
        // pending, raises the item's EditValueChanged (sender: this list), then posts the value if
        // the handler did not call PostEditor. Returns false when nothing was toggled.
        public bool ToggleCheck(TreeListNode node, TreeListColumn column)
        {
            var check = column?.ColumnEdit as RepositoryItemCheckEdit;
            if (node?.Owner != this || check == null || OptionsBehavior.ReadOnly || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly)
            {
                return false;
            }
            FocusedNode = node;
            editNode = node;
            editColumn = column;
            editValue = !(node.GetValue(column) is bool value && value);
            check.RaiseEditValueChanged(this);
            PostEditor();
            return true;
        }

        public void PostEditor()
        {
            var node = editNode;
            editNode = null;
            node?.SetValue(editColumn, editValue);
        }

        // Joins the expression to the active filter with " And "; nodes it rejects are hidden.
        public void AddFilter(string expression)
        {
            if (!string.IsNullOrWhiteSpace(expression))
            {
                var text = ActiveFilterEnabled ? ActiveFilterString + " And " + expression : expression;
                SetFilter(text, ParseFilter(text));
            }
        }

        public void ClearColumnsFilter()
        {
            if (ActiveFilterEnabled)
            {
                SetFilter(string.Empty, null);
            }
        }

        // Column on a visible column's header, Cell on a row's cell, None elsewhere.
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            var hit = new TreeListHitInfo();
            var nodes = VisibleNodes();
            var index = FirstRow + (point.Y - HeaderHeight) / RowHeight;
            var column = LayoutColumns().FirstOrDefault(c => point.X >= c.Left && point.X < c.Left + c.Width).Column;
            if (column != null && point.X < ContentWidth && point.Y >= 0 && point.Y < ClientSize.Height)
            {
                hit.Node = point.Y < HeaderHeight || index >= nodes.Count ? null : nodes[index];
                hit.Column = point.Y < HeaderHeight || hit.Node != null ? column : null;
                hit.HitInfoType = hit.Node != null ? HitInfoType.Cell : hit.Column != null ? HitInfoType.Column : HitInfoType.None;
            }
            return hit;
        }

        public virtual void BeginInit()
        {
        }

        public virtual void EndInit()
        {
            RefreshView();
        }

        internal void OnNodeChanged(TreeListNode node)
        {
            node.Visible = filter == null || filter(node);
            RefreshView();
        }

        internal void OnNodesCleared()
        {
            focusedNode = null;
            editNode = null;
            RefreshView();
        }

        internal void RefreshView()
        {
            var count = Nodes.Count(n => n.Visible);
            var page = Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight);
            scrollBar.Visible = count > page;
            if (scrollBar.Visible)
            {
                scrollBar.Maximum = count - 1;
                scrollBar.LargeChange = page;
            }
            scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Value, count - page));
            Invalidate();
        }

        private void SetFilter(string text, Func<TreeListNode, bool> match)
        {
            ActiveFilterString = text;
            filter = match;
            foreach (var node in Nodes)
            {
                node.Visible = match == null || match(node);
            }
            RefreshView();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        // Conditions joined with "And", each one of StartsWith([Field], 'text') (case-insensitive,
        // '' is a quote), [Field] Is Null, [Field] Is Not Null, [Field] = True or [Field] = False.
        private static Func<TreeListNode, bool> ParseFilter(string text)
        {
            // Any text outside the five supported forms throws FormatException here. DevExpress
            // instead parses its full criteria language, including Or, Not, comparison operators
            // and functions.
            var tests = new List<Func<TreeListNode, bool>>();
            for (var pos = 0; tests.Count == 0 || pos < text.Length;)
            {
                var match = Condition.Match(text, pos);
                if (!match.Success || (match.Groups["and"].Success == (match.Index + match.Length == text.Length)))
                {
                    throw new FormatException("Unsupported filter expression: " + text);
                }
                tests.Add(CreateTest(match));
                pos = match.Index + match.Length;
            }
            return node => tests.All(test => test(node));
        }

        private static Func<TreeListNode, bool> CreateTest(Match match)
        {
            var field = match.Groups["field"].Value;
            var op = match.Groups["op"].Value.ToLowerInvariant();
            if (op.Length == 0)
            {
                var prefix = match.Groups["text"].Value.Replace("''", "'");
                return node => node.GetValue(field)?.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase) == true;
            }
            if (op.StartsWith("is"))
            {
                var isNull = !op.Contains("not");
                return node => (node.GetValue(field) == null) == isNull;
            }
            var wanted = op.EndsWith("true");
            return node => node.GetValue(field) is bool value && value == wanted;
        }

        private List<TreeListNode> VisibleNodes()
        {
            return Nodes.Where(n => n.Visible).ToList();
        }

        private IEnumerable<(TreeListColumn Column, int Left, int Width)> LayoutColumns()
        {
            var visible = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToList();
            var flexible = visible.Where(c => !c.OptionsColumn.FixedWidth).ToList();
            var spare = ContentWidth - visible.Except(flexible).Sum(c => Math.Max(c.Width, c.MinWidth));
            var flexibleSum = flexible.Sum(c => Math.Max(c.Width, c.MinWidth));
            int left = 0, used = 0;
            foreach (var column in visible)
            {
                var width = Math.Max(column.Width, column.MinWidth);
                if (flexible.Contains(column) && spare > 0 && flexibleSum > 0)
                {
                    width = Math.Max(column.MinWidth, column == flexible.Last() ? spare - used : spare * width / flexibleSum);
                    used += width;
                }
                yield return (column, left, width);
                left += width;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var columns = LayoutColumns().ToList();
            int header = HeaderHeight, rowHeight = RowHeight, width = ContentWidth;
            using (var back = new SolidBrush(Appearance.Row.GetBackColor(BackColor)))
            {
                g.FillRectangle(back, ClientRectangle);
            }
            g.FillRectangle(SystemBrushes.Control, 0, 0, width, header);
            g.DrawLine(SystemPens.ControlDark, 0, header - 1, width, header - 1);
            foreach (var c in columns)
            {
                var caption = string.IsNullOrEmpty(c.Column.Caption) ? c.Column.FieldName : c.Column.Caption;
                TextRenderer.DrawText(g, caption, Font, new Rectangle(c.Left + 3, 0, c.Width - 6, header), SystemColors.ControlText, TextFlags);
                g.DrawLine(SystemPens.ControlDark, c.Left + c.Width - 1, 2, c.Left + c.Width - 1, header - 3);
                if (ActiveFilterString.Contains("[" + c.Column.FieldName + "]"))
                {
                    // A small funnel mark on the header of a filtered column.
                    int x = c.Left + c.Width - 10, y = header / 2 - 2;
                    g.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
                }
            }
            var nodes = VisibleNodes();
            for (int i = FirstRow, y = header; i < nodes.Count && y < ClientSize.Height; i++, y += rowHeight)
            {
                var style = nodes[i] == focusedNode ? Appearance.FocusedRow : Appearance.Row;
                var fore = style.GetForeColor(nodes[i] == focusedNode ? SystemColors.HighlightText : ForeColor);
                using (var back = new SolidBrush(style.GetBackColor(nodes[i] == focusedNode ? SystemColors.Highlight : BackColor)))
                {
                    g.FillRectangle(back, 0, y, width, rowHeight);
                }
                foreach (var c in columns)
                {
                    DrawCell(g, nodes[i], c.Column, new Rectangle(c.Left, y, c.Width, rowHeight), fore);
                }
                if (OptionsView.ShowHorzLines)
                {
                    g.DrawLine(SystemPens.ControlLight, 0, y + rowHeight - 1, width, y + rowHeight - 1);
                }
            }
            base.OnPaint(e);
        }

        private void DrawCell(Graphics g, TreeListNode node, TreeListColumn column, Rectangle cell, Color fore)
        {
            if (OptionsView.ShowVertLines)
            {
                g.DrawLine(SystemPens.ControlLight, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
            }
            if (cell.Left == 0 && stateImageList != null)
            {
                var args = new GetStateImageEventArgs(node);
                GetStateImage?.Invoke(this, args);
                var size = stateImageList.ImageSize;
                if (args.NodeImageIndex >= 0 && args.NodeImageIndex < stateImageList.Images.Count)
                {
                    stateImageList.Draw(g, cell.Left + 2, cell.Top + (cell.Height - size.Height) / 2, args.NodeImageIndex);
                }
                cell = new Rectangle(cell.Left + size.Width + 4, cell.Top, cell.Width - size.Width - 4, cell.Height);
            }
            var value = node.GetValue(column);
            var check = column.ColumnEdit as RepositoryItemCheckEdit;
            var image = check == null ? value as Image : value is bool isChecked ? (isChecked ? check.PictureChecked : check.PictureUnchecked) : check.PictureGrayed;
            if (image != null)
            {
                var state = g.Save();
                g.IntersectClip(cell);
                g.DrawImage(image, cell.Left + (cell.Width - image.Width) / 2, cell.Top + (cell.Height - image.Height) / 2, image.Width, image.Height);
                g.Restore(state);
            }
            else if (check != null)
            {
                var state = value is bool ? (value.Equals(true) ? ButtonState.Checked : ButtonState.Normal) : ButtonState.Inactive;
                ControlPaint.DrawCheckBox(g, cell.Left + (cell.Width - 13) / 2, cell.Top + (cell.Height - 13) / 2, 13, 13, state | ButtonState.Flat);
            }
            else
            {
                var text = value == null ? (column.ColumnEdit as RepositoryItemPictureEdit)?.NullText : Convert.ToString(value);
                TextRenderer.DrawText(g, text, Font, Rectangle.Inflate(cell, -3, 0), fore, TextFlags);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var hit = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Left && hit.Node != null)
            {
                Focus();
                FocusedNode = hit.Node;
                ToggleCheck(hit.Node, hit.Column);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var top = Math.Max(0, scrollBar.Maximum - scrollBar.LargeChange + 1);
            scrollBar.Value = scrollBar.Visible ? Math.Max(0, Math.Min(top, scrollBar.Value - Math.Sign(e.Delta) * 3)) : 0;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RefreshView();
        }
    }
}

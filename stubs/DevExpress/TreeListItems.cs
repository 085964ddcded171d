// Stand-in for the DevExpress WinForms controls (not available here): the columns and nodes of the
// flat tree list. A node's values are kept by position, in the order the columns were added.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;

namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType
    {
        Bound,
        String,
        Boolean,
        Object
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowSort { get; set; } = true;
        public bool FixedWidth { get; set; }
    }

    public class TreeListOptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public bool ShowEmptyDateFilter { get; set; } = true;
    }

    // Shown when Visible, ordered by VisibleIndex (negative ones last). FixedWidth columns keep
    // Width; the others share the rest of the list's width.
    public class TreeListColumn
    {
        public string Caption { get; set; } = string.Empty;
        public string FieldName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public int MinWidth { get; set; } = 20;
        public int Width { get; set; } = 75;
        public bool Visible { get; set; } = true;
        public int VisibleIndex { get; set; } = -1;
        public UnboundColumnType UnboundType { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public TreeListOptionsColumnFilter OptionsFilter { get; } = new TreeListOptionsColumnFilter();
    }

    public class TreeListColumnCollection : ReadOnlyCollection<TreeListColumn>
    {
        private readonly TreeList owner;

        internal TreeListColumnCollection(TreeList owner) : base(new List<TreeListColumn>())
        {
            this.owner = owner;
        }

        public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var column in columns.Where(c => c != null && !Contains(c)))
            {
                Items.Add(column);
            }
            owner.RefreshView();
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private object[] values;

        internal TreeListNode(TreeList owner, int id, object[] values, object tag)
        {
            Owner = owner;
            Id = id;
            Tag = tag;
            this.values = values == null ? new object[0] : (object[])values.Clone();
        }

        // Position in the list as appended: 0, 1, 2 and so on.
        public int Id { get; }

        public object Tag { get; set; }

        // False while the active filter hides the node; hidden nodes stay in Nodes.
        public bool Visible { get; internal set; } = true;

        internal TreeList Owner { get; }

        public object GetValue(string fieldName)
        {
            return GetValue(Owner.Columns[fieldName]);
        }

        public object GetValue(TreeListColumn column)
        {
            var index = column == null ? -1 : Owner.Columns.IndexOf(column);
            return index >= 0 && index < values.Length ? values[index] : null;
        }

        // An unknown field is ignored; a stored value re-applies the filter to the node.
        public void SetValue(string fieldName, object value)
        {
            SetValue(Owner.Columns[fieldName], value);
        }

        internal void SetValue(TreeListColumn column, object value)
        {
            var index = column == null ? -1 : Owner.Columns.IndexOf(column);
            if (index >= 0)
            {
                if (index >= values.Length)
                {
                    Array.Resize(ref values, Owner.Columns.Count);
                }
                values[index] = value;
                Owner.OnNodeChanged(this);
            }
        }
    }

    public class TreeListNodes : ReadOnlyCollection<TreeListNode>
    {
        private readonly TreeList owner;

        internal TreeListNodes(TreeList owner) : base(new List<TreeListNode>())
        {
            this.owner = owner;
        }

        // Null when the index is out of range.
        public new TreeListNode this[int index] => index >= 0 && index < Count ? Items[index] : null;

        public void Clear()
        {
            Items.Clear();
            owner.OnNodesCleared();
        }

        internal TreeListNode Add(object[] values, object tag)
        {
            var node = new TreeListNode(owner, Count, values, tag);
            Items.Add(node);
            return node;
        }
    }
}

// Stand-in for the host's tree list control: a tree list that is its own TreeList, with the
// empty-list appearance the host shows.
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraTreeList;

namespace Melnotro.Controls.Tree
{
    public class ExTreeListControl : TreeList, ISupportInitialize
    {
        public TreeList TreeList
        {
            get { return this; }
        }

        public object EmptyAction { get; set; }
        public string EmptyActionText { get; set; }
        public Font EmptyActionFont { get; set; }
        public string EmptyText { get; set; }
        public Font EmptyTextFont { get; set; }
        public Color EmptyColor { get; set; }
        public Color EmptyTextColor { get; set; }
    }
}

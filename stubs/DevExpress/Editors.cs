// Stand-in for the DevExpress WinForms controls (not available here): editors, repository items,
// appearance objects and the small enums the options form uses, built on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
    }

    // Colours of one painted element; a colour counts only while its Use flag is on.
    public class AppearanceObject
    {
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }

        internal Color GetBackColor(Color fallback)
        {
            return Options.UseBackColor && !BackColor.IsEmpty ? BackColor : fallback;
        }

        internal Color GetForeColor(Color fallback)
        {
            return Options.UseForeColor && !ForeColor.IsEmpty ? ForeColor : fallback;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple
    }

    public enum CheckStyles
    {
        Standard,
        UserDefined
    }

    public enum PictureSizeMode
    {
        Clip
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    // Imported by the options form but not used by it; the namespace only has to exist.
    internal static class ViewInfoPlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    // Settings of a cell editor; a tree list raises EditValueChanged when a cell edit changes value.
    public class RepositoryItem : ISupportInitialize
    {
        public event EventHandler EditValueChanged;

        public string Name { get; set; } = string.Empty;
        public bool AutoHeight { get; set; } = true;

        internal void RaiseEditValueChanged(object sender)
        {
            EditValueChanged?.Invoke(sender, EventArgs.Empty);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    // Check box cells; the pictures replace the plain check box when they are set.
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public Image PictureChecked { get; set; }
        public Image PictureUnchecked { get; set; }
        public Image PictureGrayed { get; set; }
        public CheckStyles CheckStyle { get; set; }
    }

    // Image cells; a null value shows NullText.
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public BorderStyles BorderStyle { get; set; }
        public PictureSizeMode SizeMode { get; set; }
        public string NullText { get; set; } = string.Empty;
    }
}

namespace DevExpress.XtraEditors
{
    public enum ImageLocation
    {
        Default,
        MiddleCenter
    }

    public class SimpleButton : Button
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        // Both locations centre the image, which is where a Button puts it anyway.
        public ImageLocation ImageLocation { get; set; }

        public bool AllowFocus
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        public override Color ForeColor
        {
            get { return Appearance.GetForeColor(base.ForeColor); }
            set { base.ForeColor = value; }
        }
    }

    // A single-line text box; Properties only serves the designer's BeginInit/EndInit.
    public class TextEdit : TextBox
    {
        public RepositoryItem Properties { get; } = new RepositoryItem();
    }
}

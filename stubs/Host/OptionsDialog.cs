// Stand-in for the host's options dialog: shows one plug-in options page with OK, Cancel and
// Defaults.
using System.Drawing;
using System.Windows.Forms;

namespace DXP
{
    public class OptionsDialog : Form
    {
        public readonly Button OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        public readonly Button CancelChangesButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        public readonly Button DefaultsButton = new Button { Text = "Defaults" };
        private readonly SupplierOptionsForm page;

        public OptionsDialog(IOptionsPage optionsPage)
        {
            page = optionsPage.Form;
            page.TopLevel = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { CancelChangesButton, OkButton, DefaultsButton });
            Controls.Add(page);
            Controls.Add(buttons);
            Text = page.Caption;
            ClientSize = new Size(page.ClientSize.Width, page.ClientSize.Height + buttons.Height);
            AcceptButton = OkButton;
            CancelButton = CancelChangesButton;
            // The page's state is taken only when the page says it changed.
            OkButton.Click += (sender, e) =>
            {
                if (page.GetModified())
                {
                    page.GetStateControls();
                }
            };
            // The page resets its stored state and shows it again itself.
            DefaultsButton.Click += (sender, e) => page.SetDefaultState();
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            page.Show();
            page.SetStateControls();
        }
    }
}

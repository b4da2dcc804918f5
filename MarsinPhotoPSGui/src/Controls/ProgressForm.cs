using System.Drawing;
using System.Windows.Forms;

namespace Mars.inPhoto.PS.Gui.Controls
{
    /// <summary>
    /// A framed panel, placed over its parent, that shows its Text as the message above a marquee
    /// progress bar.
    /// </summary>
    public class ProgressForm : UserControl
    {
        private readonly Label lblMessage = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();

        public ProgressForm()
        {
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Size = new Size(300, 70);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.Dock = DockStyle.Bottom;
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.progressBar);
        }

        public override string Text
        {
            get { return this.lblMessage.Text; }
            set { this.lblMessage.Text = value; }
        }
    }
}

// Replacement for a library that cannot be had: the small non-modal progress window
// (AC.Shared.Utility.ProgressForm): a caption and a bar running from 0 to 100.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AC.Shared.Utility
{
    public class ProgressForm : Form
    {
        private readonly Label mMessageLabel;
        private readonly ProgressBar mProgressBar;

        public ProgressForm(string message)
        {
            mMessageLabel = new Label();
            mProgressBar = new ProgressBar();
            SuspendLayout();

            mMessageLabel.AutoSize = false;
            mMessageLabel.Location = new Point(12, 12);
            mMessageLabel.Size = new Size(376, 20);
            mMessageLabel.TextAlign = ContentAlignment.MiddleLeft;
            mMessageLabel.Text = message;

            mProgressBar.Location = new Point(12, 40);
            mProgressBar.Size = new Size(376, 22);
            mProgressBar.Minimum = 0;
            mProgressBar.Maximum = 100;
            mProgressBar.Value = 0;

            ClientSize = new Size(400, 76);
            Controls.Add(mMessageLabel);
            Controls.Add(mProgressBar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = message;
            ResumeLayout(false);
        }

        /// <summary>
        /// The bar's position, 0 to 100.
        /// </summary>
        public int Progress
        {
            get { return mProgressBar.Value; }
        }

        /// <summary>
        /// Advances the bar by <paramref name="step"/>, kept within 0..100, and repaints it.
        /// </summary>
        public void UpdateProgress(int step)
        {
            long value = (long)mProgressBar.Value + step;
            mProgressBar.Value = (int)Math.Max(mProgressBar.Minimum, Math.Min(mProgressBar.Maximum, value));
            if (Visible)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Shows the form non-modally; a null owner shows it without one.
        /// </summary>
        public new void Show(IWin32Window owner)
        {
            if (owner == null || Visible)
            {
                Show();
            }
            else
            {
                base.Show(owner);
            }
        }
    }
}

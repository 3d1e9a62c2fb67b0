/*
 * Shows a dialog that counts down once per second from 20, reveals its close button below 15 and
 * closes itself at zero.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PdfPrintingNet
{
	internal class TimeOutMessageBox : Form
	{
		public TimeOutMessageBox()
		{
			InitializeComponent();
			countdownTimer.Start();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			countdownTimer = new Timer(components);
			countdownLabel = new Label();
			closeButton = new Button();
			warningLabel = new Label();
			SuspendLayout();
			countdownTimer.Interval = 1000;
			countdownTimer.Tick += delegate
			{
				secondsLeft--;
				closeButton.Visible = secondsLeft < 15;
				bool flag = secondsLeft == 0;
				if (flag)
				{
					Close();
				}
				countdownLabel.Text = string.Format(af.ew(1838299187), secondsLeft);
				return;
			};
			countdownLabel.AutoSize = true;
			countdownLabel.Location = new Point(27, 49);
			countdownLabel.Name = af.ew(1838299259);
			countdownLabel.Size = new Size(304, 17);
			countdownLabel.TabIndex = 1;
			countdownLabel.Text = af.ew(1838299212);
			closeButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			closeButton.AutoSize = true;
			closeButton.Location = new Point(97, 118);
			closeButton.Name = af.ew(1838299575);
			closeButton.Size = new Size(82, 27);
			closeButton.TabIndex = 2;
			closeButton.Text = af.ew(1838299525);
			closeButton.UseVisualStyleBackColor = true;
			closeButton.Visible = false;
			closeButton.Click += delegate
			{
				Close();
				return;
			};
			warningLabel.AutoSize = true;
			warningLabel.ForeColor = Color.Red;
			warningLabel.Location = new Point(12, 12);
			warningLabel.Name = af.ew(1838299541);
			warningLabel.Size = new Size(354, 17);
			warningLabel.TabIndex = 3;
			warningLabel.Text = af.ew(1838299622);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			ClientSize = new Size(278, 153);
			ControlBox = false;
			Controls.Add(warningLabel);
			Controls.Add(closeButton);
			Controls.Add(countdownLabel);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = af.ew(1838299432);
			RightToLeftLayout = true;
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = af.ew(1838299440);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Reaches 14 on the sixth tick, which shows the button.
		/// </summary>
		private int secondsLeft = 20;

		private IContainer components;

		private Timer countdownTimer;

		private Label countdownLabel;

		private Button closeButton;

		private Label warningLabel;
	}
}

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SuprNovaXP
{
	/// <summary>
	/// Asks the user for a donation.
	/// </summary>
	public class DonatePlease : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label donateLabel;
		private System.Windows.Forms.Button closeButt;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DonatePlease()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.donateLabel = new System.Windows.Forms.Label();
			this.closeButt = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.donateLabel.Location = new System.Drawing.Point(8, 8);
			this.donateLabel.Name = "donateLabel";
			this.donateLabel.Size = new System.Drawing.Size(272, 56);
			this.donateLabel.TabIndex = 0;
			this.donateLabel.Text = "SuprNovaXP is free. If you find it useful, please consider making a donation to support its development.";
			this.closeButt.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.closeButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButt.Location = new System.Drawing.Point(216, 72);
			this.closeButt.Name = "closeButt";
			this.closeButt.Size = new System.Drawing.Size(64, 24);
			this.closeButt.TabIndex = 1;
			this.closeButt.Text = "Close";
			this.AcceptButton = this.closeButt;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 105);
			this.Controls.Add(this.closeButt);
			this.Controls.Add(this.donateLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DonatePlease";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Please Donate";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

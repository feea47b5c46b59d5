/*
 * A fixed-size dialog, centred on its parent, that shows the program's name and version in a bold
 * label above an OK button. The button closes the dialog with DialogResult.OK and is also the
 * accept button, so Enter closes it too.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SuprNovaXP
{
	/// <summary>
	/// Shows the product name and version.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Button okButt;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			productLabel.Text = Application.ProductName + " v" + Application.ProductVersion;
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
			this.productLabel = new System.Windows.Forms.Label();
			this.okButt = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.productLabel.Location = new System.Drawing.Point(8, 16);
			this.productLabel.Name = "productLabel";
			this.productLabel.Size = new System.Drawing.Size(232, 24);
			this.productLabel.TabIndex = 0;
			this.productLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.okButt.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButt.Location = new System.Drawing.Point(92, 56);
			this.okButt.Name = "okButt";
			this.okButt.Size = new System.Drawing.Size(64, 24);
			this.okButt.TabIndex = 1;
			this.okButt.Text = "OK";
			this.AcceptButton = this.okButt;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(248, 93);
			this.Controls.Add(this.okButt);
			this.Controls.Add(this.productLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About SuprNovaXP";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

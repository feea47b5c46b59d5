/*
 * A dialog that shows the stored preferences and writes back the user's changes. The constructor
 * fills the controls from a new Preference after InitializeComponent has created them. Browse
 * picks the torrent folder. OK saves each field and, when the proxy fields pass their checks, sets
 * or clears the proxy on the parent form's sna. Close leaves the dialog without saving.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AMS.Profile;
using System.IO;
using System.Net;

namespace SuprNovaXP
{
	public class SettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label torrentPathLabel;
		private System.Windows.Forms.TextBox torrentPathTB;
		private System.Windows.Forms.Button browseTorrentPathButt;
		private System.Windows.Forms.FolderBrowserDialog torrentPathFBD;
		private System.Windows.Forms.Button okButt;
		/// <summary>
		/// Only used on OK, to apply the new proxy to the parent form's sna straight away.
		/// </summary>
		private MainForm _parentForm;
		private System.Windows.Forms.Button closeButt;
		private System.Windows.Forms.CheckBox checkForNewCB;
		private System.Windows.Forms.CheckBox retrieveNewsPage1CB;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox retrieveNewsPage2CB;
		private System.Windows.Forms.GroupBox proxyGB;
		private System.Windows.Forms.Label serverLbl;
		private System.Windows.Forms.Label portLbl;
		private System.Windows.Forms.TextBox serverTB;
		private System.Windows.Forms.TextBox portTB;
		private System.Windows.Forms.Label label1;

		public Preference pref;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public SettingsForm(MainForm parentForm){
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_parentForm = parentForm;
			pref = new Preference();
			// Preference stores the text "null" for a missing key and returns null only on the first
			// read, so each key is read once and "null" is never shown.
			string torrentPath = pref.GetStringPreference("TorrentPath");
			if(torrentPath != "null") torrentPathTB.Text = torrentPath;
			// Each of these reads writes true into the config file when its key is missing, so
			// opening the dialog for the first time already saves these defaults, even if it is
			// then closed.
			this.retrieveNewsPage1CB.Checked = pref.GetBoolPreference("GetNewsPage1OnStartUp",true);
			this.retrieveNewsPage2CB.Checked = pref.GetBoolPreference("GetNewsPage2OnStartUp",true);
			this.checkForNewCB.Checked = pref.GetBoolPreference("CheckForNewOnStartUp",true);
			// The proxy fields stay blank unless both keys hold something other than "null".
			string proxyServer = pref.GetStringPreference("ProxyServer");
			string proxyPort = pref.GetStringPreference("ProxyPort");
			if(proxyServer != "null" && proxyPort != "null"){
				this.serverTB.Text = proxyServer;
				this.portTB.Text = proxyPort;
			}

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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SettingsForm));
			this.torrentPathLabel = new System.Windows.Forms.Label();
			this.torrentPathTB = new System.Windows.Forms.TextBox();
			this.browseTorrentPathButt = new System.Windows.Forms.Button();
			this.torrentPathFBD = new System.Windows.Forms.FolderBrowserDialog();
			this.okButt = new System.Windows.Forms.Button();
			this.closeButt = new System.Windows.Forms.Button();
			this.retrieveNewsPage1CB = new System.Windows.Forms.CheckBox();
			this.checkForNewCB = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.retrieveNewsPage2CB = new System.Windows.Forms.CheckBox();
			this.proxyGB = new System.Windows.Forms.GroupBox();
			this.serverLbl = new System.Windows.Forms.Label();
			this.portLbl = new System.Windows.Forms.Label();
			this.serverTB = new System.Windows.Forms.TextBox();
			this.portTB = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.proxyGB.SuspendLayout();
			this.SuspendLayout();
			this.torrentPathLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.torrentPathLabel.Location = new System.Drawing.Point(8, 8);
			this.torrentPathLabel.Name = "torrentPathLabel";
			this.torrentPathLabel.Size = new System.Drawing.Size(112, 16);
			this.torrentPathLabel.TabIndex = 0;
			this.torrentPathLabel.Text = "Save Torrents Here:";
			this.torrentPathTB.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.torrentPathTB.Location = new System.Drawing.Point(120, 8);
			this.torrentPathTB.Name = "torrentPathTB";
			this.torrentPathTB.Size = new System.Drawing.Size(152, 20);
			this.torrentPathTB.TabIndex = 1;
			this.torrentPathTB.Text = "";
			this.browseTorrentPathButt.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.browseTorrentPathButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseTorrentPathButt.Location = new System.Drawing.Point(208, 32);
			this.browseTorrentPathButt.Name = "browseTorrentPathButt";
			this.browseTorrentPathButt.Size = new System.Drawing.Size(64, 24);
			this.browseTorrentPathButt.TabIndex = 2;
			this.browseTorrentPathButt.Text = "Browse";
			this.browseTorrentPathButt.Click += new System.EventHandler(this.browseTorrentPathButt_Click);
			this.torrentPathFBD.Description = "Torrent Save Path...";
			this.okButt.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.okButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButt.Location = new System.Drawing.Point(136, 272);
			this.okButt.Name = "okButt";
			this.okButt.Size = new System.Drawing.Size(64, 24);
			this.okButt.TabIndex = 3;
			this.okButt.Text = "OK";
			this.okButt.Click += new System.EventHandler(this.okButt_Click);
			this.closeButt.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.closeButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButt.Location = new System.Drawing.Point(208, 272);
			this.closeButt.Name = "closeButt";
			this.closeButt.Size = new System.Drawing.Size(56, 24);
			this.closeButt.TabIndex = 4;
			this.closeButt.Text = "Close";
			this.closeButt.Click += new System.EventHandler(this.closeButt_Click);
			this.retrieveNewsPage1CB.Location = new System.Drawing.Point(8, 48);
			this.retrieveNewsPage1CB.Name = "retrieveNewsPage1CB";
			this.retrieveNewsPage1CB.Size = new System.Drawing.Size(144, 24);
			this.retrieveNewsPage1CB.TabIndex = 5;
			this.retrieveNewsPage1CB.Text = "Retrieve \"News\" Page 1";
			this.checkForNewCB.Location = new System.Drawing.Point(8, 24);
			this.checkForNewCB.Name = "checkForNewCB";
			this.checkForNewCB.Size = new System.Drawing.Size(144, 24);
			this.checkForNewCB.TabIndex = 6;
			this.checkForNewCB.Text = "Check For New Version";
			this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.retrieveNewsPage2CB);
			this.groupBox1.Controls.Add(this.checkForNewCB);
			this.groupBox1.Controls.Add(this.retrieveNewsPage1CB);
			this.groupBox1.Location = new System.Drawing.Point(8, 64);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(264, 104);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "On Startup:";
			this.retrieveNewsPage2CB.Location = new System.Drawing.Point(8, 72);
			this.retrieveNewsPage2CB.Name = "retrieveNewsPage2CB";
			this.retrieveNewsPage2CB.Size = new System.Drawing.Size(144, 24);
			this.retrieveNewsPage2CB.TabIndex = 7;
			this.retrieveNewsPage2CB.Text = "Retrieve \"News\" Page 2";
			this.proxyGB.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.proxyGB.Controls.Add(this.label1);
			this.proxyGB.Controls.Add(this.portTB);
			this.proxyGB.Controls.Add(this.serverTB);
			this.proxyGB.Controls.Add(this.portLbl);
			this.proxyGB.Controls.Add(this.serverLbl);
			this.proxyGB.Location = new System.Drawing.Point(8, 168);
			this.proxyGB.Name = "proxyGB";
			this.proxyGB.Size = new System.Drawing.Size(264, 96);
			this.proxyGB.TabIndex = 9;
			this.proxyGB.TabStop = false;
			this.proxyGB.Text = "Proxy Options:";
			this.serverLbl.Location = new System.Drawing.Point(8, 40);
			this.serverLbl.Name = "serverLbl";
			this.serverLbl.Size = new System.Drawing.Size(48, 23);
			this.serverLbl.TabIndex = 0;
			this.serverLbl.Text = "Server:";
			this.portLbl.Location = new System.Drawing.Point(8, 64);
			this.portLbl.Name = "portLbl";
			this.portLbl.Size = new System.Drawing.Size(48, 23);
			this.portLbl.TabIndex = 1;
			this.portLbl.Text = "Port:";
			this.serverTB.Location = new System.Drawing.Point(56, 40);
			this.serverTB.Name = "serverTB";
			this.serverTB.Size = new System.Drawing.Size(192, 20);
			this.serverTB.TabIndex = 2;
			this.serverTB.Text = "";
			this.portTB.Location = new System.Drawing.Point(56, 64);
			this.portTB.MaxLength = 5;
			this.portTB.Name = "portTB";
			this.portTB.Size = new System.Drawing.Size(64, 20);
			this.portTB.TabIndex = 3;
			this.portTB.Text = "";
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Leave blank if you do not wish to use a proxy.";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 301);
			this.Controls.Add(this.proxyGB);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.closeButt);
			this.Controls.Add(this.okButt);
			this.Controls.Add(this.browseTorrentPathButt);
			this.Controls.Add(this.torrentPathTB);
			this.Controls.Add(this.torrentPathLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "SettingsForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SuprNovaXP Settings";
			this.groupBox1.ResumeLayout(false);
			this.proxyGB.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void browseTorrentPathButt_Click(object sender, System.EventArgs e) {
			// The dialog starts in the typed folder only if that folder exists; otherwise it keeps
			// whatever SelectedPath it already had.
			if(this.torrentPathTB.Text != null && this.torrentPathTB.Text != "" && new DirectoryInfo(this.torrentPathTB.Text).Exists){
				torrentPathFBD.SelectedPath = this.torrentPathTB.Text;
			}
			// Cancelling leaves the text box as it was.
			if(torrentPathFBD.ShowDialog() == DialogResult.OK){
				torrentPathTB.Text = torrentPathFBD.SelectedPath;
			}
		}

		private void okButt_Click(object sender, System.EventArgs e) {
			// A blank path keeps the stored one instead of erasing it.
			if(this.torrentPathTB.Text != null && this.torrentPathTB.Text != ""){
				pref.SetStringPreference("TorrentPath",this.torrentPathTB.Text);
			}
			pref.SetBoolPreference("GetNewsPage1OnStartUp",retrieveNewsPage1CB.Checked);
			pref.SetBoolPreference("GetNewsPage2OnStartUp",retrieveNewsPage2CB.Checked);	
			pref.SetBoolPreference("CheckForNewOnStartUp",checkForNewCB.Checked);	
			// Both fields need at least two characters and the port a number up to 65535; otherwise
			// the stored proxy and the parent's current proxy are left unchanged, unless both are
			// blank, which stops the use of a proxy.
			int port;
			// Example: server "myproxy" with port "8080" passes. A port of "8" fails the length
			// check, and "99999" is over IPEndPoint.MaxPort. NumberStyles.None rejects "-80" and "
			// 80" because it allows no sign or spaces.
			if(serverTB.Text != null && serverTB.Text != "" && serverTB.Text.Length > 1 && portTB.Text != null && portTB.Text != "" && portTB.Text.Length > 1
				&& int.TryParse(portTB.Text, System.Globalization.NumberStyles.None, null, out port) && port <= IPEndPoint.MaxPort){
				pref.SetStringPreference("ProxyServer",serverTB.Text);
				pref.SetStringPreference("ProxyPort",portTB.Text);
				_parentForm.sna.Proxy = new WebProxy(serverTB.Text,port);
			}else if(serverTB.Text == "" && portTB.Text == ""){
				// Empty strings are stored, not "null", so the next time the dialog opens it fills
				// both fields with empty text, which looks the same as unset.
				pref.SetStringPreference("ProxyServer","");
				pref.SetStringPreference("ProxyPort","");
				_parentForm.sna.Proxy = null;
			}
			this.Close();
		}


		/// <summary>
		/// Nothing is saved here, though any defaults written by the constructor's reads stay in
		/// the file.
		/// </summary>
		private void closeButt_Click(object sender, System.EventArgs e) {
			this.Close();
		}

	}
}

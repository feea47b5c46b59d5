using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace SuprNovaXP
{
	/// <summary>
	/// Shows a listing's fields with the tracker and files read from its downloaded .torrent, which
	/// must be in the TorrentPath folder.
	/// </summary>
	public class TorrentInfoForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox infoTB;
		private System.Windows.Forms.ListView filesLV;
		private System.Windows.Forms.ColumnHeader fileCol;
		private System.Windows.Forms.ColumnHeader lengthCol;
		private System.Windows.Forms.Button closeButt;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TorrentInfoForm(string torrentFile, string category, string name, string size, string seeds, string peers, string kind, string submitter)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			FileStream fs = new FileStream(new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile, FileMode.Open, FileAccess.Read);
			byte[] data = new byte[fs.Length];
			fs.Read(data, 0, data.Length);
			fs.Close();
			int pos = 0;
			Hashtable torrent = (Hashtable)Decode(data, ref pos);
			Hashtable info = (Hashtable)torrent["info"];

			this.Text = "Torrent Info - " + torrentFile;
			infoTB.Text = "Name: " + name + "\r\nCategory: " + category + "\r\nSize (MB): " + size + "\r\nSeeds: " + seeds + "\r\nPeers: " + peers
				+ "\r\nKind: " + kind + "\r\nSubmitter: " + submitter + "\r\nTracker: " + torrent["announce"];
			// One file has info/name and info/length; several have info/files, each with a path
			// below the folder info/name.
			if(info["files"] == null)
			{
				filesLV.Items.Add(new ListViewItem(new string[] {info["name"].ToString(), info["length"].ToString()}));
			}
			else
			{
				foreach(Hashtable file in (ArrayList)info["files"])
				{
					string path = info["name"].ToString();
					foreach(object part in (ArrayList)file["path"])
					{
						path += "\\" + part;
					}
					filesLV.Items.Add(new ListViewItem(new string[] {path, file["length"].ToString()}));
				}
			}
		}

		/// <summary>
		/// Decodes the bencoded value at pos and moves pos past it: a dictionary gives a Hashtable,
		/// a list an ArrayList, an integer a long and a string a string.
		/// </summary>
		private object Decode(byte[] data, ref int pos)
		{
			if(data[pos] == 'd' || data[pos] == 'l')
			{
				bool isDictionary = data[pos] == 'd';
				Hashtable dictionary = new Hashtable();
				ArrayList list = new ArrayList();
				pos++;
				while(data[pos] != 'e')
				{
					if(isDictionary)
					{
						string key = (string)Decode(data, ref pos);
						dictionary[key] = Decode(data, ref pos);
					}
					else
					{
						list.Add(Decode(data, ref pos));
					}
				}
				pos++;
				return isDictionary ? (object)dictionary : list;
			}
			if(data[pos] == 'i')
			{
				int end = Array.IndexOf(data, (byte)'e', pos);
				long number = long.Parse(Encoding.ASCII.GetString(data, pos + 1, end - pos - 1));
				pos = end + 1;
				return number;
			}
			int colon = Array.IndexOf(data, (byte)':', pos);
			int length = int.Parse(Encoding.ASCII.GetString(data, pos, colon - pos));
			pos = colon + 1 + length;
			return Encoding.UTF8.GetString(data, colon + 1, length);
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
			this.infoTB = new System.Windows.Forms.TextBox();
			this.filesLV = new System.Windows.Forms.ListView();
			this.fileCol = new System.Windows.Forms.ColumnHeader();
			this.lengthCol = new System.Windows.Forms.ColumnHeader();
			this.closeButt = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.infoTB.Location = new System.Drawing.Point(8, 8);
			this.infoTB.Multiline = true;
			this.infoTB.Name = "infoTB";
			this.infoTB.ReadOnly = true;
			this.infoTB.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.infoTB.Size = new System.Drawing.Size(400, 120);
			this.infoTB.TabIndex = 1;
			this.infoTB.Text = "";
			this.filesLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.fileCol,
				this.lengthCol});
			this.filesLV.FullRowSelect = true;
			this.filesLV.GridLines = true;
			this.filesLV.Location = new System.Drawing.Point(8, 136);
			this.filesLV.Name = "filesLV";
			this.filesLV.Size = new System.Drawing.Size(400, 144);
			this.filesLV.TabIndex = 2;
			this.filesLV.View = System.Windows.Forms.View.Details;
			this.fileCol.Text = "File";
			this.fileCol.Width = 300;
			this.lengthCol.Text = "Size (bytes)";
			this.lengthCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.lengthCol.Width = 80;
			this.closeButt.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.closeButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButt.Location = new System.Drawing.Point(344, 288);
			this.closeButt.Name = "closeButt";
			this.closeButt.Size = new System.Drawing.Size(64, 24);
			this.closeButt.TabIndex = 0;
			this.closeButt.Text = "Close";
			this.AcceptButton = this.closeButt;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(416, 319);
			this.Controls.Add(this.closeButt);
			this.Controls.Add(this.filesLV);
			this.Controls.Add(this.infoTB);
			this.MaximizeBox = false;
			this.Name = "TorrentInfoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Torrent Info";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

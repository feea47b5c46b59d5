/*
 * Main window of a desktop client that fetches torrent listings through the sna adapter and shows
 * them in a sortable, filterable list view, from which a torrent file can be downloaded, saved,
 * inspected or opened. On load a worker thread checks for a newer version, may show a donation
 * prompt, picks a mirror and then starts a second thread for the news listing. Fetch methods run
 * on worker threads, ask sna for data, and end in UpdateLocalList, which runs on the list view's
 * thread, copies sna.Torrents into listData and rebuilds the list. Filtering and the context menu
 * rebuild the list from listData, tempList or currentList, which these methods share. Column
 * widths, window bounds and paths live in Preference values, read in the constructor and written
 * when the form closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ListViewSorter;


namespace SuprNovaXP
{
	/// <summary>
	/// Primary form for this application.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		// Data members
		private	System.ComponentModel.IContainer components;
		/// <summary>
		/// Comparer installed as the list view's ListViewItemSorter; listView1_ColumnClick changes
		/// its SortColumn and Order before each re-sort.
		/// </summary>
		private	ListViewColumnSorter	lvwColumnSorter;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel torrentsPanel;
		public	System.Windows.Forms.StatusBarPanel	statusPanel;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem downloadTorrentCMI;
		private System.Windows.Forms.MenuItem seperator1;
		private System.Windows.Forms.MenuItem seperator2;
		private System.Windows.Forms.MenuItem hideUnseededCMI;
		public  System.Windows.Forms.ProgressBar	progressBar1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem FileMenu;
		/// <summary>
		/// Created in LoadPrefs when a proxy is configured, so the proxy can be attached, or else
		/// at the end of the constructor.
		/// </summary>
		public 	SuprNovaAdapter	sna;
		private System.Windows.Forms.MenuItem toolsMenu;
		private System.Windows.Forms.MenuItem settingsMI;
		public 	System.Windows.Forms.ListView	listView1;
		private System.Windows.Forms.ColumnHeader categoryCol;
		private System.Windows.Forms.ColumnHeader nameCol;
		private System.Windows.Forms.ColumnHeader sizeCol;
		private System.Windows.Forms.ColumnHeader seedsCol;
		private System.Windows.Forms.ColumnHeader peersCol;
		private System.Windows.Forms.ColumnHeader kindCol;
		private System.Windows.Forms.ColumnHeader submitterCol;
		private System.Windows.Forms.MenuItem exitMI;
		private System.Windows.Forms.Label filterListLabel;
		private System.Windows.Forms.TextBox filterTB;
		private System.Windows.Forms.Label filterFieldLabel;
		private System.Windows.Forms.ComboBox fieldCB;
		private System.Windows.Forms.ComboBox sectionCB;
		private System.Windows.Forms.Button updateButt;
		private System.Windows.Forms.MenuItem getInfoCMI;
		private System.Windows.Forms.MenuItem viewOnlyCategoryCMI;
		private System.Windows.Forms.MenuItem viewOnlySubCategoryCMI;
		private System.Windows.Forms.ColumnHeader whenCol;
		private System.Windows.Forms.ColumnHeader infoLinkCol;
		private System.Windows.Forms.MenuItem followInfoLinkCMI;
		private System.Windows.Forms.StatusBarPanel usingMirrorPanel;
		private System.Windows.Forms.MenuItem checkNewVersionMI;
		private System.Windows.Forms.MenuItem helpMenu;
		private System.Windows.Forms.MenuItem aboutMI;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		public	System.Windows.Forms.Label whatOfWhatLabel;
		/// <summary>
		/// Holds only the startup news thread; the event handlers below declare local variables of
		/// the same name, which hide this field.
		/// </summary>
		public	System.Threading.Thread myThread;
		/// <summary>
		/// Full listing rebuilt from sna.Torrents by each UpdateLocalList. Size is Int32 here but a
		/// string in tempList, and both give the same digits through ToString. Row lookups for a
		/// torrent's URL always search this table.
		/// </summary>
		public	System.Data.DataTable	listData;
		/// <summary>
		/// Points at listData after a fetch or at tempList after a Filter, so hiding unseeded rows
		/// works on whatever set is shown.
		/// </summary>
		public 	System.Data.DataTable	currentList;
		private System.Windows.Forms.MenuItem columnsMenu;
		private System.Windows.Forms.MenuItem whenCMI;
		private System.Windows.Forms.MenuItem categoryCMI;
		private System.Windows.Forms.MenuItem nameCMI;
		private System.Windows.Forms.MenuItem sizeCMI;
		private System.Windows.Forms.MenuItem seedsCMI;
		private System.Windows.Forms.MenuItem peersCMI;
		private System.Windows.Forms.MenuItem kindCMI;
		private System.Windows.Forms.MenuItem submitterCMI;
		private System.Windows.Forms.MenuItem saveTorrentAsCMI;
		private System.Windows.Forms.MenuItem infoLinkCMI;
		public	System.Windows.Forms.MenuItem refreshMirrorMI;
		/// <summary>
		/// Same columns as listData, all strings; Filter clears and refills it on every call.
		/// </summary>
		public	System.Data.DataTable	tempList;
		private System.Windows.Forms.ComboBox pagesCB;
		/// <summary>
		/// Page name to page entry map set by GetPages for the chosen section; GetTorrents searches
		/// it for the page picked in pagesCB.
		/// </summary>
		public  System.Collections.SortedList	currentPageList;

		public	string	whatToGet = "";
		public	bool	duringStartUp = false;

		public static string AppPath = Application.CommonAppDataPath + "\\" + Application.ProductName;

		/// <summary>
		/// The order matters: controls must exist before the tables, sorter and preferences touch
		/// them, and LoadPrefs may create sna itself to attach a proxy.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitDataTables();
			InitColumnSorter();
			LoadPrefs();

			// Before any fetch, currentList is the still-empty listData.
			currentList = listData;
			// Index 2 selects "Name" in fieldCB. Setting it raises fieldCB_SelectedIndexChanged,
			// so Filter runs once over the empty listData, which removes the designer's
			// placeholder item and shows a count of 0.
			fieldCB.SelectedIndex = 2;
			// Index 0 is "News". Setting it raises sectionCB_SelectedIndexChanged, which fills
			// pagesCB with "Both", "Page 1" and "Page 2"; the next line then selects "Both" again.
			sectionCB.SelectedIndex = 0;
			pagesCB.SelectedIndex = 0;

			// These stay off until UpdateLocalList enables them after the first list arrives, so
			// no filter or fetch can start against an empty adapter.
			filterTB.Enabled = false;
			fieldCB.Enabled = false;
			sectionCB.Enabled = false;
			updateButt.Enabled = false;
			pagesCB.Enabled = false;

			this.Text = this.Text + " v" + Application.ProductVersion + " (Beta)";

			// Covers the case where LoadPrefs found no proxy and did not create the adapter.
			if (sna == null) sna = new SuprNovaAdapter(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes designer components only on an explicit Dispose, then lets the base form
			// release the rest.
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("");
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.downloadTorrentCMI = new System.Windows.Forms.MenuItem();
			this.saveTorrentAsCMI = new System.Windows.Forms.MenuItem();
			this.seperator1 = new System.Windows.Forms.MenuItem();
			this.hideUnseededCMI = new System.Windows.Forms.MenuItem();
			this.viewOnlyCategoryCMI = new System.Windows.Forms.MenuItem();
			this.viewOnlySubCategoryCMI = new System.Windows.Forms.MenuItem();
			this.seperator2 = new System.Windows.Forms.MenuItem();
			this.getInfoCMI = new System.Windows.Forms.MenuItem();
			this.followInfoLinkCMI = new System.Windows.Forms.MenuItem();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusPanel = new System.Windows.Forms.StatusBarPanel();
			this.usingMirrorPanel = new System.Windows.Forms.StatusBarPanel();
			this.torrentsPanel = new System.Windows.Forms.StatusBarPanel();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.refreshMirrorMI = new System.Windows.Forms.MenuItem();
			this.checkNewVersionMI = new System.Windows.Forms.MenuItem();
			this.exitMI = new System.Windows.Forms.MenuItem();
			this.toolsMenu = new System.Windows.Forms.MenuItem();
			this.settingsMI = new System.Windows.Forms.MenuItem();
			this.columnsMenu = new System.Windows.Forms.MenuItem();
			this.whenCMI = new System.Windows.Forms.MenuItem();
			this.categoryCMI = new System.Windows.Forms.MenuItem();
			this.nameCMI = new System.Windows.Forms.MenuItem();
			this.sizeCMI = new System.Windows.Forms.MenuItem();
			this.seedsCMI = new System.Windows.Forms.MenuItem();
			this.peersCMI = new System.Windows.Forms.MenuItem();
			this.kindCMI = new System.Windows.Forms.MenuItem();
			this.submitterCMI = new System.Windows.Forms.MenuItem();
			this.infoLinkCMI = new System.Windows.Forms.MenuItem();
			this.helpMenu = new System.Windows.Forms.MenuItem();
			this.aboutMI = new System.Windows.Forms.MenuItem();
			this.listView1 = new System.Windows.Forms.ListView();
			this.whenCol = new System.Windows.Forms.ColumnHeader();
			this.categoryCol = new System.Windows.Forms.ColumnHeader();
			this.nameCol = new System.Windows.Forms.ColumnHeader();
			this.sizeCol = new System.Windows.Forms.ColumnHeader();
			this.seedsCol = new System.Windows.Forms.ColumnHeader();
			this.peersCol = new System.Windows.Forms.ColumnHeader();
			this.kindCol = new System.Windows.Forms.ColumnHeader();
			this.submitterCol = new System.Windows.Forms.ColumnHeader();
			this.infoLinkCol = new System.Windows.Forms.ColumnHeader();
			this.filterListLabel = new System.Windows.Forms.Label();
			this.filterTB = new System.Windows.Forms.TextBox();
			this.filterFieldLabel = new System.Windows.Forms.Label();
			this.fieldCB = new System.Windows.Forms.ComboBox();
			this.sectionCB = new System.Windows.Forms.ComboBox();
			this.updateButt = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.whatOfWhatLabel = new System.Windows.Forms.Label();
			this.pagesCB = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.statusPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.usingMirrorPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.torrentsPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.downloadTorrentCMI,
				this.saveTorrentAsCMI,
				this.seperator1,
				this.hideUnseededCMI,
				this.viewOnlyCategoryCMI,
				this.viewOnlySubCategoryCMI,
				this.seperator2,
				this.getInfoCMI,
				this.followInfoLinkCMI});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// downloadTorrentCMI
			// 
			this.downloadTorrentCMI.Index = 0;
			this.downloadTorrentCMI.Text = "&Download Torrent File";
			this.downloadTorrentCMI.Click += new System.EventHandler(this.downloadTorrentCMI_Click);
			// 
			// saveTorrentAsCMI
			// 
			this.saveTorrentAsCMI.Index = 1;
			this.saveTorrentAsCMI.Text = "Save Torrent &As...";
			this.saveTorrentAsCMI.Click += new System.EventHandler(this.saveTorrentAsCMI_Click);
			// 
			// seperator1
			// 
			this.seperator1.Index = 2;
			this.seperator1.Text = "-";
			// 
			// hideUnseededCMI
			// 
			this.hideUnseededCMI.Index = 3;
			this.hideUnseededCMI.Text = "&Hide Un-Seeded Torrents";
			this.hideUnseededCMI.Click += new System.EventHandler(this.hideUnseededCMI_Click);
			// 
			// viewOnlyCategoryCMI
			// 
			this.viewOnlyCategoryCMI.Index = 4;
			this.viewOnlyCategoryCMI.Text = "View &Only This Category";
			this.viewOnlyCategoryCMI.Click += new System.EventHandler(this.viewOnlyCategoryCMI_Click);
			// 
			// viewOnlySubCategoryCMI
			// 
			this.viewOnlySubCategoryCMI.Index = 5;
			this.viewOnlySubCategoryCMI.Text = "View Only This &Sub-Category";
			this.viewOnlySubCategoryCMI.Click += new System.EventHandler(this.viewOnlySubCategoryCMI_Click);
			// 
			// seperator2
			// 
			this.seperator2.Index = 6;
			this.seperator2.Text = "-";
			// 
			// getInfoCMI
			// 
			this.getInfoCMI.Index = 7;
			this.getInfoCMI.Text = "Get Torrent &Info";
			this.getInfoCMI.Click += new System.EventHandler(this.getInfoCMI_Click);
			// 
			// followInfoLinkCMI
			// 
			this.followInfoLinkCMI.Index = 8;
			this.followInfoLinkCMI.Text = "Follow Info &Link";
			this.followInfoLinkCMI.Click += new System.EventHandler(this.followInfoLinkCMI_Click);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 411);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.statusPanel,
				this.usingMirrorPanel,
				this.torrentsPanel});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(888, 22);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 1;
			this.statusBar1.Text = "statusBar1";
			// 
			// statusPanel
			// 
			this.statusPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusPanel.Text = "Status: Ready";
			this.statusPanel.Width = 606;
			// 
			// usingMirrorPanel
			// 
			this.usingMirrorPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.usingMirrorPanel.Text = "Using Mirror: (Getting Mirror)";
			this.usingMirrorPanel.Width = 159;
			// 
			// torrentsPanel
			// 
			this.torrentsPanel.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.torrentsPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.torrentsPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("torrentsPanel.Icon")));
			this.torrentsPanel.Text = "Torrents Listed: 0   ";
			this.torrentsPanel.Width = 123;
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(8, 385);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(768, 16);
			this.progressBar1.TabIndex = 2;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.FileMenu,
				this.toolsMenu,
				this.columnsMenu,
				this.helpMenu});
			// 
			// FileMenu
			// 
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.refreshMirrorMI,
				this.checkNewVersionMI,
				this.exitMI});
			this.FileMenu.Text = "&File";
			// 
			// refreshMirrorMI
			// 
			this.refreshMirrorMI.Index = 0;
			this.refreshMirrorMI.Text = "Refresh &Mirror...";
			this.refreshMirrorMI.Click += new System.EventHandler(this.refreshMirrorMI_Click);
			// 
			// checkNewVersionMI
			// 
			this.checkNewVersionMI.Index = 1;
			this.checkNewVersionMI.Text = "Check For &New Version";
			this.checkNewVersionMI.Click += new System.EventHandler(this.checkNewVersionMI_Click);
			// 
			// exitMI
			// 
			this.exitMI.Index = 2;
			this.exitMI.Text = "&Exit";
			this.exitMI.Click += new System.EventHandler(this.exitMI_Click);
			// 
			// toolsMenu
			// 
			this.toolsMenu.Index = 1;
			this.toolsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.settingsMI});
			this.toolsMenu.Text = "&Tools";
			// 
			// settingsMI
			// 
			this.settingsMI.Index = 0;
			this.settingsMI.Text = "&Settings...";
			this.settingsMI.Click += new System.EventHandler(this.settingsMI_Click);
			// 
			// columnsMenu
			// 
			this.columnsMenu.Index = 2;
			this.columnsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.whenCMI,
				this.categoryCMI,
				this.nameCMI,
				this.sizeCMI,
				this.seedsCMI,
				this.peersCMI,
				this.kindCMI,
				this.submitterCMI,
				this.infoLinkCMI});
			this.columnsMenu.Text = "Columns";
			// 
			// whenCMI
			// 
			this.whenCMI.Checked = true;
			this.whenCMI.Index = 0;
			this.whenCMI.Text = "When";
			this.whenCMI.Click += new System.EventHandler(this.whenCMI_Click);
			// 
			// categoryCMI
			// 
			this.categoryCMI.Checked = true;
			this.categoryCMI.Index = 1;
			this.categoryCMI.Text = "Category";
			this.categoryCMI.Click += new System.EventHandler(this.categoryCMI_Click);
			// 
			// nameCMI
			// 
			this.nameCMI.Checked = true;
			this.nameCMI.Index = 2;
			this.nameCMI.Text = "Name";
			this.nameCMI.Click += new System.EventHandler(this.nameCMI_Click);
			// 
			// sizeCMI
			// 
			this.sizeCMI.Checked = true;
			this.sizeCMI.Index = 3;
			this.sizeCMI.Text = "Size (MB)";
			this.sizeCMI.Click += new System.EventHandler(this.sizeCMI_Click);
			// 
			// seedsCMI
			// 
			this.seedsCMI.Checked = true;
			this.seedsCMI.Index = 4;
			this.seedsCMI.Text = "Seeds";
			this.seedsCMI.Click += new System.EventHandler(this.seedsCMI_Click);
			// 
			// peersCMI
			// 
			this.peersCMI.Checked = true;
			this.peersCMI.Index = 5;
			this.peersCMI.Text = "Peers";
			this.peersCMI.Click += new System.EventHandler(this.peersCMI_Click);
			// 
			// kindCMI
			// 
			this.kindCMI.Checked = true;
			this.kindCMI.Index = 6;
			this.kindCMI.Text = "Kind";
			this.kindCMI.Click += new System.EventHandler(this.kindCMI_Click);
			// 
			// submitterCMI
			// 
			this.submitterCMI.Checked = true;
			this.submitterCMI.Index = 7;
			this.submitterCMI.Text = "Submitter";
			this.submitterCMI.Click += new System.EventHandler(this.submitterCMI_Click);
			// 
			// infoLinkCMI
			// 
			this.infoLinkCMI.Checked = true;
			this.infoLinkCMI.Index = 8;
			this.infoLinkCMI.Text = "Info Link";
			this.infoLinkCMI.Click += new System.EventHandler(this.infoLinkCMI_Click);
			// 
			// helpMenu
			// 
			this.helpMenu.Index = 3;
			this.helpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.aboutMI});
			this.helpMenu.Text = "&Help";
			// 
			// aboutMI
			// 
			this.aboutMI.Index = 0;
			this.aboutMI.Text = "&About...";
			this.aboutMI.Click += new System.EventHandler(this.aboutMI_Click);
			// 
			// listView1
			// 
			this.listView1.AllowColumnReorder = true;
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.whenCol,
				this.categoryCol,
				this.nameCol,
				this.sizeCol,
				this.seedsCol,
				this.peersCol,
				this.kindCol,
				this.submitterCol,
				this.infoLinkCol});
			this.listView1.ContextMenu = this.contextMenu1;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			listViewItem1.Checked = true;
			listViewItem1.StateImageIndex = 2;
			this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
				listViewItem1});
			this.listView1.Location = new System.Drawing.Point(8, 35);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(872, 368);
			this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView1.TabIndex = 3;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// whenCol
			// 
			this.whenCol.Text = "When";
			// 
			// categoryCol
			// 
			this.categoryCol.Text = "Category";
			this.categoryCol.Width = 97;
			// 
			// nameCol
			// 
			this.nameCol.Text = "Name";
			this.nameCol.Width = 233;
			// 
			// sizeCol
			// 
			this.sizeCol.Text = "Size (MB)";
			this.sizeCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.sizeCol.Width = 64;
			// 
			// seedsCol
			// 
			this.seedsCol.Text = "Seeds";
			this.seedsCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// peersCol
			// 
			this.peersCol.Text = "Peers";
			this.peersCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.peersCol.Width = 53;
			// 
			// kindCol
			// 
			this.kindCol.Text = "Kind";
			this.kindCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.kindCol.Width = 55;
			// 
			// submitterCol
			// 
			this.submitterCol.Text = "Submitter";
			this.submitterCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.submitterCol.Width = 105;
			// 
			// infoLinkCol
			// 
			this.infoLinkCol.Text = "Info Link";
			this.infoLinkCol.Width = 129;
			// 
			// filterListLabel
			// 
			this.filterListLabel.Location = new System.Drawing.Point(8, 8);
			this.filterListLabel.Name = "filterListLabel";
			this.filterListLabel.Size = new System.Drawing.Size(96, 16);
			this.filterListLabel.TabIndex = 4;
			this.filterListLabel.Text = "Filter List:";
			// 
			// filterTB
			// 
			this.filterTB.Location = new System.Drawing.Point(64, 8);
			this.filterTB.Name = "filterTB";
			this.filterTB.TabIndex = 5;
			this.filterTB.Text = "";
			this.filterTB.TextChanged += new System.EventHandler(this.filterTB_TextChanged);
			// 
			// filterFieldLabel
			// 
			this.filterFieldLabel.Location = new System.Drawing.Point(176, 8);
			this.filterFieldLabel.Name = "filterFieldLabel";
			this.filterFieldLabel.Size = new System.Drawing.Size(48, 16);
			this.filterFieldLabel.TabIndex = 6;
			this.filterFieldLabel.Text = "Field:";
			// 
			// fieldCB
			// 
			this.fieldCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.fieldCB.Items.AddRange(new object[] {
				"When",
				"Category",
				"Name",
				"Size",
				"Seeds",
				"Peers",
				"Kind",
				"Submitter",
				"InfoLink"});
			this.fieldCB.Location = new System.Drawing.Point(216, 8);
			this.fieldCB.Name = "fieldCB";
			this.fieldCB.Size = new System.Drawing.Size(121, 21);
			this.fieldCB.TabIndex = 8;
			this.fieldCB.SelectedIndexChanged += new System.EventHandler(this.fieldCB_SelectedIndexChanged);
			// 
			// sectionCB
			// 
			this.sectionCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.sectionCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sectionCB.Items.AddRange(new object[] {
				"News",
				"Games",
				"Movies",
				"TV Shows",
				"Anime",
				"Music",
				"Apps",
				"Comics",
				"Mac Stuff",
				"Misc"});
			this.sectionCB.Location = new System.Drawing.Point(568, 8);
			this.sectionCB.MaxDropDownItems = 12;
			this.sectionCB.Name = "sectionCB";
			this.sectionCB.Size = new System.Drawing.Size(121, 21);
			this.sectionCB.TabIndex = 9;
			this.sectionCB.SelectedIndexChanged += new System.EventHandler(this.sectionCB_SelectedIndexChanged);
			// 
			// updateButt
			// 
			this.updateButt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.updateButt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.updateButt.Location = new System.Drawing.Point(824, 6);
			this.updateButt.Name = "updateButt";
			this.updateButt.Size = new System.Drawing.Size(56, 24);
			this.updateButt.TabIndex = 10;
			this.updateButt.Text = "Update";
			this.updateButt.Click += new System.EventHandler(this.updateButt_Click);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "zip";
			this.saveFileDialog1.Filter = "Zip Files|*.zip|All Files|*.*";
			this.saveFileDialog1.RestoreDirectory = true;
			this.saveFileDialog1.Title = "Save New SuprNovaXP Version Zip File...";
			// 
			// whatOfWhatLabel
			// 
			this.whatOfWhatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.whatOfWhatLabel.Location = new System.Drawing.Point(776, 387);
			this.whatOfWhatLabel.Name = "whatOfWhatLabel";
			this.whatOfWhatLabel.Size = new System.Drawing.Size(100, 24);
			this.whatOfWhatLabel.TabIndex = 11;
			this.whatOfWhatLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pagesCB
			// 
			this.pagesCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pagesCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.pagesCB.Items.AddRange(new object[] {
				"All"});
			this.pagesCB.Location = new System.Drawing.Point(696, 8);
			this.pagesCB.MaxDropDownItems = 100;
			this.pagesCB.Name = "pagesCB";
			this.pagesCB.Size = new System.Drawing.Size(121, 21);
			this.pagesCB.TabIndex = 12;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(888, 433);
			this.Controls.Add(this.pagesCB);
			this.Controls.Add(this.updateButt);
			this.Controls.Add(this.sectionCB);
			this.Controls.Add(this.fieldCB);
			this.Controls.Add(this.filterFieldLabel);
			this.Controls.Add(this.filterTB);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.filterListLabel);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.whatOfWhatLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "SuprNovaXP";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			((System.ComponentModel.ISupportInitialize)(this.statusPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.usingMirrorPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.torrentsPanel)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop on this STA thread until the main form closes.
			Application.Run(new MainForm());
		}

		// Intialize stuff
		private void InitDataTables()
		{
			// The trailing comments give each column's position in the list view; TorrentFile and
			// UserRank are kept for lookups and styling but never shown, which is why the display
			// indices skip them.
			listData = new DataTable("Torrents");
			listData.Columns.Add("When", System.Type.GetType("System.String"));			// 0
			listData.Columns.Add("Category", System.Type.GetType("System.String"));		// 1
			listData.Columns.Add("Name", System.Type.GetType("System.String"));				// 2
			listData.Columns.Add("TorrentFile", System.Type.GetType("System.String"));	// hidden
			listData.Columns.Add("Size", System.Type.GetType("System.Int32"));					// 3
			listData.Columns.Add("Seeds", System.Type.GetType("System.String"));				// 4
			listData.Columns.Add("Peers", System.Type.GetType("System.String"));				// 5
			listData.Columns.Add("Kind", System.Type.GetType("System.String"));					// 6
			listData.Columns.Add("Submitter", System.Type.GetType("System.String"));		// 7
			listData.Columns.Add("UserRank", System.Type.GetType("System.String"));			// hidden
			listData.Columns.Add("InfoLink", System.Type.GetType("System.String"));			// 8

			// tempList gets its own table with the same column names, so Filter can copy rows
			// across by name.
			tempList = new DataTable("TempList");
			tempList.Columns.Add("When", System.Type.GetType("System.String"));
			tempList.Columns.Add("Category", System.Type.GetType("System.String"));
			tempList.Columns.Add("Name", System.Type.GetType("System.String"));
			tempList.Columns.Add("TorrentFile", System.Type.GetType("System.String"));
			tempList.Columns.Add("Size", System.Type.GetType("System.String"));
			tempList.Columns.Add("Seeds", System.Type.GetType("System.String"));
			tempList.Columns.Add("Peers", System.Type.GetType("System.String"));
			tempList.Columns.Add("Kind", System.Type.GetType("System.String"));
			tempList.Columns.Add("Submitter", System.Type.GetType("System.String"));
			tempList.Columns.Add("UserRank", System.Type.GetType("System.String"));
			tempList.Columns.Add("InfoLink", System.Type.GetType("System.String"));
		}

		private void InitColumnSorter()
		{
			// Create an instance of a ListView column sorter and assign it to the ListView control.
			lvwColumnSorter	= new ListViewColumnSorter();
			listView1.ListViewItemSorter = lvwColumnSorter;
			// Column clicks re-sort through the sorter, and double-clicks download and open the
			// selected torrent.
			listView1.ColumnClick += new ColumnClickEventHandler(this.listView1_ColumnClick);
			listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
		}

		// Preference Load and Save
		private void LoadPrefs()
		{
			// A stored width of 0 means the column was hidden through the Columns menu when the
			// form last closed. The defaults match the designer widths, except that "When" uses
			// the ColumnHeader default of 60 and Submitter uses 95.
			whenCol.Width = new Preference().GetIntPreference("whenColSize",60);
			categoryCol.Width = new Preference().GetIntPreference("categoryColSize",97);
			nameCol.Width = new Preference().GetIntPreference("nameColSize",233);
			sizeCol.Width = new Preference().GetIntPreference("sizeColSize",64);
			seedsCol.Width = new Preference().GetIntPreference("seedsColSize",60);
			peersCol.Width = new Preference().GetIntPreference("peersColSize",53);
			kindCol.Width = new Preference().GetIntPreference("kindColSize",55);
			submitterCol.Width = new Preference().GetIntPreference("submitterColSize",95);
			infoLinkCol.Width = new Preference().GetIntPreference("infoLinkColSize",129);

			// Each menu tick follows its column's restored width, so the toggle handlers below
			// start in the right branch.
			if (whenCol.Width == 0) {whenCMI.Checked = false;}
			if (categoryCol.Width == 0) {categoryCMI.Checked = false;}
			if (nameCol.Width == 0) {nameCMI.Checked = false;}
			if (sizeCol.Width == 0) {sizeCMI.Checked = false;}
			if (seedsCol.Width == 0) {seedsCMI.Checked = false;}
			if (peersCol.Width == 0) {peersCMI.Checked = false;}
			if (kindCol.Width == 0) {kindCMI.Checked = false;}
			if (submitterCol.Width == 0) {submitterCMI.Checked = false;}
			if (infoLinkCol.Width == 0) {infoLinkCMI.Checked = false;}

			// Without saved values the window opens at 712 by 485 at (100, 100).
			int width = new Preference().GetIntPreference("mainFormWidth", 712);
			int height = new Preference().GetIntPreference("mainFormHeight", 485);
			this.Size = new Size(width,height);

			string windowState = new Preference().GetStringPreference("WindowState");
			// Manual start position is required for the Location set below to be honoured instead
			// of a system-chosen spot.
			this.StartPosition = FormStartPosition.Manual;
			int x = new Preference().GetIntPreference("mainFormX", 100);
			int y = new Preference().GetIntPreference("mainFormY", 100);
			this.Location = new Point(x,y);
			// The text matches FormWindowState.ToString() as written by SavePrefs; a missing or
			// unknown value leaves the form's default state.
			if (windowState == "Normal")
				this.WindowState = FormWindowState.Normal;
			else if (windowState == "Maximized")
				this.WindowState = FormWindowState.Maximized;
			else if (windowState == "Minimized")
				this.WindowState = FormWindowState.Minimized;

			// torrent path check, default to the Personal folder
			if ((new Preference().GetStringPreference("TorrentPath") == null) |
				(new Preference().GetStringPreference("TorrentPath") == ""))
			{
				// Both checks run because of the non-short-circuit "|"; when the path is null or
				// empty it falls back to the user's Personal folder.
				new Preference().SetStringPreference("TorrentPath",
					Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
			}

			// torrent path doesn't exist, create it
			if(!(new DirectoryInfo(new Preference().GetStringPreference("TorrentPath")).Exists))
			{
				// The download methods write into this folder, so it is created here when it does
				// not exist.
				new DirectoryInfo(new Preference().GetStringPreference("TorrentPath")).Create();
			}

			// Both values must be set and not the literal text "null" for a proxy to be used;
			// int.Parse throws on a port that is not a number.
			string	proxy = new Preference().GetStringPreference("ProxyServer");
			string port = new Preference().GetStringPreference("ProxyPort");

			if (proxy != "null" && proxy != null && proxy != "" && port != "null" && port != null && port != "")
			{
				// proxy server and port exist
				if (sna == null) sna = new SuprNovaAdapter(this);
				// Later web requests made by sna can use this proxy.
				sna.Proxy = new WebProxy(proxy, int.Parse(port));
			}
		}

		/// <summary>
		/// Runs from MainForm_Closed; each column width is stored as is, so a hidden column is
		/// saved with width 0.
		/// </summary>
		private void SavePrefs()
		{
			new Preference().SetIntPreference("whenColSize", whenCol.Width);
			new Preference().SetIntPreference("categoryColSize", categoryCol.Width);
			new Preference().SetIntPreference("nameColSize", nameCol.Width);
			new Preference().SetIntPreference("sizeColSize", sizeCol.Width);
			new Preference().SetIntPreference("seedsColSize", seedsCol.Width);
			new Preference().SetIntPreference("peersColSize", peersCol.Width);
			new Preference().SetIntPreference("kindColSize", kindCol.Width);
			new Preference().SetIntPreference("submitterColSize", submitterCol.Width);
			new Preference().SetIntPreference("infoLinkColSize", infoLinkCol.Width);

			// The state is stored first; the window is then set to Normal so the size and position
			// written next are those of the normal window, not the maximized or minimized one.
			new Preference().SetStringPreference("WindowState", this.WindowState.ToString());
			this.WindowState = FormWindowState.Normal;

			new Preference().SetIntPreference("mainFormWidth", this.Size.Width);
			new Preference().SetIntPreference("mainFormHeight", this.Size.Height);
			new Preference().SetIntPreference("mainFormX", this.Location.X);
			new Preference().SetIntPreference("mainFormY", this.Location.Y);
		}

		// donation screen
		private void DoDonate()
		{
			// A run counter kept in preferences: the prompt shows when the count is a multiple of
			// 50. A stored 0 shows it and saves 1; 49 saves 50 without showing it; the following
			// start shows it.
			int x = new Preference().GetIntPreference("DonationInt", 0);
			if (x % 50 == 0)
			{
				DonatePlease form = new DonatePlease();
				form.ShowDialog(this);
			}
			x = x + 1;
			new Preference().SetIntPreference("DonationInt", x);
		}

		// News section or feature stuff
		// Get new torrents on startup
		private void GetNewOnStartUp()
		{
			// Both page preferences default to true, so with nothing saved both news pages are
			// fetched; the last branch only covers the case where both are off.
			if (new Preference().GetBoolPreference("GetNewsPage1OnStartUp",true) && new Preference().GetBoolPreference("GetNewsPage2OnStartUp",true))
			{
				sna.GetNewTorrents("both");
			}
			else if (new Preference().GetBoolPreference("GetNewsPage1OnStartUp",true))
			{
				sna.GetNewTorrents("page 1");
			}
			else if (new Preference().GetBoolPreference("GetNewsPage2OnStartUp",true))
			{
				sna.GetNewTorrents("page 2");
			}
			else if (!new Preference().GetBoolPreference("GetNewsPage1OnStartUp",true) && !new Preference().GetBoolPreference("GetNewsPage2OnStartUp",true))
			{
				// do nothing
			}

			// Called on the startup worker thread; UpdateLocalList passes itself to the list
			// view's thread.
			UpdateLocalList();
		}

		// Get all torrents for current section and selected page
		private void GetTorrentsAll()
		{
			// Turns the shown section name into the lower-case key passed to sna.GetPages, then
			// fetches every page of that section. "News" has no branch because updateButt_Click
			// only starts this thread for other sections.
			if (sectionCB.SelectedItem.ToString() == "Games")
			{
				SortedList	tempPageList = sna.GetPages("games");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Movies")
			{
				SortedList	tempPageList = sna.GetPages("movies");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "TV Shows")
			{
				SortedList	tempPageList = sna.GetPages("tvshows");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Anime")
			{
				SortedList	tempPageList = sna.GetPages("anime");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Music")
			{
				SortedList	tempPageList = sna.GetPages("music");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Apps")
			{
				SortedList	tempPageList = sna.GetPages("apps");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Comics")
			{
				SortedList	tempPageList = sna.GetPages("comics");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Mac Stuff")
			{
				SortedList	tempPageList = sna.GetPages("macstuff");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}
			else if (sectionCB.SelectedItem.ToString() == "Misc")
			{
				SortedList	tempPageList = sna.GetPages("misc");
				sna.GetTorrents(tempPageList);
				UpdateLocalList();
			}

			// Turns the controls disabled by updateButt_Click back on, also when no section name
			// matched.
			sectionCB.Enabled = true;
			pagesCB.Enabled = true;
			updateButt.Enabled = true;
		}

		/// <summary>
		/// Runs on a worker thread for a single page that is not "All".
		/// </summary>
		private void GetTorrents()
		{
			statusPanel.Text = "Status: Getting Remote Torrent List...";

			// Scan currentPageList to find url of specified page
			for (int x=0;x < currentPageList.Count ;x++ )
			{
				// GetPages added the keys to pagesCB with "&amp;" and "&#039;" decoded, so each
				// key is decoded the same way before the comparison. A key "A &amp; B" matches the
				// item "A & B".
				if (currentPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'") == pagesCB.SelectedItem.ToString())
				{
					// Wraps the one matching entry in its own SortedList, giving sna.GetTorrents
					// the same shape that GetPages returns.
					SortedList	tempPageList = new SortedList();
					tempPageList.Add(currentPageList.GetKey(x),currentPageList.GetByIndex(x));
					sna.GetTorrents(tempPageList);
					UpdateLocalList();
				}
			}

			sectionCB.Enabled = true;
			pagesCB.Enabled = true;
			updateButt.Enabled = true;
		}

		/// <summary>
		/// Thread entry points for the three "News" page choices in updateButt_Click.
		/// </summary>
		private void GetNewsBoth()
		{
			sna.GetNewTorrents("both");
			UpdateLocalList();
		}

		private void GetNewsPage1()
		{
			sna.GetNewTorrents("page 1");
			UpdateLocalList();
		}
		
		private void GetNewsPage2()
		{
			sna.GetNewTorrents("page 2");
			UpdateLocalList();
		}

		/// <summary>
		/// The remote text must be four dot-separated integers; fewer parts or other text make
		/// int.Parse or the indexing throw here.
		/// </summary>
		private void CheckForNewVersion()
		{
			if (new Preference().GetBoolPreference("CheckForNewOnStartUp",true))
			{
				statusPanel.Text = "Status: Checking For New Version...";
				string version = sna.MakeWebRequest(new Uri("http://updates.example/software/snXPVersion.txt"), "GET", "SuprNovaXP.example", null, false);
				string[] latest = version.Split('.');
				int v1L = int.Parse(latest[0]);
				int v2L = int.Parse(latest[1]);
				int v3L = int.Parse(latest[2]);
				int v4L = int.Parse(latest[3]);

				// ProductVersion is split the same way, so both sides give four parts.
				string[] current = Application.ProductVersion.Split('.');
				int v1S = int.Parse(current[0]);
				int v2S = int.Parse(current[1]);
				int v3S = int.Parse(current[2]);
				int v4S = int.Parse(current[3]);

				// The first part that differs decides.
				if ((v1L > v1S) || (v1L == v1S && ((v2L > v2S) || (v2L == v2S && ((v3L > v3S) || (v3L == v3S && v4L > v4S))))))
				{
					// get the changelog
					string changeLog = sna.MakeWebRequest(new Uri("http://updates.example/software/snXPChangeLog.txt"), "GET", "SuprNovaXP.example", null, false);
					if (MessageBox.Show(this,"A newer version of SuprNovaXP is available, Would you like to download it now?\n\n"+changeLog, "Newer Version Available! (v" + version + ")", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// The file dialog is shared with saveTorrentAsCMI_Click, which changes its
						// Filter and Title, so the filter is set again here.
						saveFileDialog1.FileName = "SuprNovaXP.zip";
						saveFileDialog1.Filter = "Zip Files|*.zip|All Files|*.*";
						DialogResult result = saveFileDialog1.ShowDialog(this);
						// Only a confirmed dialog starts the download to the chosen path.
						if(result != DialogResult.Cancel && result != DialogResult.No)
						{
							DownloadFile("http://updates.example/software/SuprNovaXP.zip", saveFileDialog1.FileName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports progress in the status bar around sna.GetMirror, then shows the mirror sna
		/// chose.
		/// </summary>
		private void GetMirror()
		{
			statusPanel.Text = "Status: Getting Mirror...";
			sna.GetMirror();
			statusPanel.Text = "Status: Ready";
			usingMirrorPanel.Text = "Using Mirror: " + sna.Mirror;
		}

		/// <summary>
		/// Runs on the thread started by MainForm_Load, so the version check, mirror lookup and
		/// news fetch do not hold up the window.
		/// </summary>
		private void StartUp()
		{
			// CheckForNewVersion's dialogs run on the form's thread: under Mono one shown from this
			// thread hangs once its text box scrolls.
			listView1.Invoke(new MethodInvoker(CheckForNewVersion));
			// Runs on this worker thread after the version check has returned.
			DoDonate();
			GetMirror();

			// Start get new thread
			duringStartUp = true;
			// News is fetched on a further thread so StartUp itself can end; the thread is kept in
			// the myThread field.
			myThread  = new Thread(new ThreadStart(GetNewOnStartUp));
			myThread.Name = "GetNewOnStartUp() Thread";
			myThread.Start();
		}

		// Utility functions
		private void Filter(string filter, string field)
		{
			// Every call starts from listData, so a new filter replaces the one before it instead
			// of narrowing it.
			ArrayList al = new ArrayList();
			ListViewItem[]lvI = new ListViewItem[]{};

			// Matching is a case-insensitive substring test on the column named by field. An empty
			// filter matches every row because IndexOf("") returns 0; "abc" on "Name" matches
			// "xABCy". A Size filter compares against the digits of the number.
			tempList.Rows.Clear();

			foreach (DataRow row in listData.Rows)
			{
				if (row[field].ToString().ToUpper().IndexOf(filter.ToUpper()) != -1)
				{
					tempList.Rows.Add(new object[] {
						row["When"], row["Category"], row["Name"], row["TorrentFile"], row["Size"], 
						row["Seeds"], row["Peers"], row["Kind"], row["Submitter"], row["UserRank"], row["InfoLink"]});
				}
			}

			// Point to the new temp data table!
			currentList = tempList;
			// Later actions such as hiding unseeded rows now work on the filtered set.
			foreach (DataRow row in currentList.Rows)
			{
				ListViewItem li = new ListViewItem(new string[] 
					{row["When"].ToString(), row["Category"].ToString(), row["Name"].ToString(), row["Size"].ToString(), row["Seeds"].ToString(), row["Peers"].ToString(), row["Kind"].ToString(), row["Submitter"].ToString(), row["InfoLink"].ToString()});
				// SubItem indices follow the display order: 4 Seeds, 5 Peers, 7 Submitter, 8 Info
				// Link. A blank link shows the text "No Link", which contextMenu1_Popup and
				// followInfoLinkCMI_Click rely on.
				if (li.SubItems[8].Text == "" | li.SubItems[8].Text == null)
				{
					li.SubItems[8].Text = "No Link";
					li.SubItems[8].ForeColor = Color.Gray;
					li.SubItems[8].Font = new Font(li.SubItems[8].Font, FontStyle.Italic);
				}
				if (li.SubItems[7].Text == "" | li.SubItems[7].Text == null)
				{
					li.SubItems[7].Text = "anonymous";
					li.SubItems[7].ForeColor = Color.Gray;
					li.SubItems[7].Font = new Font(li.SubItems[7].Font, FontStyle.Italic);
				}
				// Zero seeds show red, any other count green; Seeds text that is not a whole
				// number makes int.Parse throw.
				int seeds = int.Parse(li.SubItems[4].Text);
				if (seeds == 0) li.SubItems[4].ForeColor = Color.Red;
				else li.SubItems[4].ForeColor = Color.Green;
				li.SubItems[4].Font = new Font(li.SubItems[4].Font, FontStyle.Bold);
				li.SubItems[5].ForeColor = Color.Blue;
				li.SubItems[5].Font = new Font(li.SubItems[5].Font, FontStyle.Bold);
				// The submitter's colour comes from the hidden UserRank column, taking over the
				// grey set for an empty submitter; other ranks keep the default colour.
				if (row["UserRank"].ToString() == "Administrator") li.SubItems[7].ForeColor = Color.Red;
				else if (row["UserRank"].ToString() == "Moderator") li.SubItems[7].ForeColor = Color.Blue;
				else if (row["UserRank"].ToString() == "Submitter") li.SubItems[7].ForeColor = Color.Green;
				else if (row["UserRank"].ToString() == "Donator") li.SubItems[7].ForeColor = Color.DarkRed;
				// Without this the item's own style would cover every subitem and the colours and
				// fonts set above would not show.
				li.UseItemStyleForSubItems = false;
				al.Add(li);
			}
			lvI = new ListViewItem[al.Count];
			for (int i=0;i<al.Count;i++)
			{
				lvI[i] = (ListViewItem)al[i];
			}
			// BeginUpdate and EndUpdate bracket the swap so the control is repainted once, not
			// once per item.
			listView1.BeginUpdate();
			listView1.Items.Clear();
			listView1.Items.AddRange(lvI);
			listView1.EndUpdate();

			// Counts what is now shown, i.e. the filtered rows.
			torrentsPanel.Text = "Torrents Listed: " + listView1.Items.Count + "   ";
		}

		/// <summary>
		/// Returns the number of bytes written. Errors are shown in a message box and not passed
		/// on, so a failed download returns what was written before the failure, 0 when it fails at
		/// the start.
		/// </summary>
		public int DownloadFile(string remoteFilename,string localFilename)
		{
			int bytesProcessed = 0;
			// Stream to read file from web server
			Stream remoteStream = null;
			// Stream to write file
			Stream localStream = null;
			// Response from web server
			WebResponse response = null;
			// Tracks whether the list view was shortened, so the finally block grows it back only
			// after a shrink.
			bool listShrunk = false;

			try
			{
				// Create a web request
				WebRequest request = WebRequest.Create(remoteFilename);
				if (request != null)
				{
					// The list view ends at y 403 and hides the progress bar at y 385; taking 24
					// pixels off moves its bottom to 379 and uncovers the bar and the progress
					// label.
					response = request.GetResponse();
					listView1.Size = new Size(listView1.Size.Width, listView1.Size.Height - 24);
					listShrunk = true;
					if (response != null)
					{
						remoteStream = response.GetResponseStream();
						statusPanel.Text = "Status: Downloading File ("+remoteFilename+")";
						
						// Get total read lines
						progressBar1.Minimum = 0;
						// An unknown length (-1) clamps to 0, as in SuprNovaAdapter.MakeWebRequest.
						progressBar1.Maximum = (int)Math.Max(0L, Math.Min(int.MaxValue, response.ContentLength));
						// The maximum comes from the response length, so the bar fills in bytes.
						progressBar1.Value = 0;

						localStream = File.Create(localFilename);

						byte[] buffer = new byte[1024];
						int bytesRead = 0;

						double returnBytesProcessed = 0;
						// The integer division already truncates, so Round changes nothing: 5000
						// bytes show as 4K, and an unknown length of -1 shows 0K.
						double returnTotalBytes = Math.Round((double)((int)response.ContentLength / 1024));
						whatOfWhatLabel.Text = " ( " + bytesRead + "K of " + returnTotalBytes + "K)";

						// The last Read returns 0, which writes nothing and ends the loop.
						do
						{
							// Read data (up to 1k) from the stream
							bytesRead = remoteStream.Read(buffer, 0, buffer.Length);

							// Write the data to the local file
							localStream.Write(buffer, 0, bytesRead);

							// Update total bytes read
							bytesProcessed += bytesRead;
							// Same truncation as the total: after 1500 bytes the label shows 1.
							returnBytesProcessed = Math.Round((double)(bytesProcessed / 1024));
							whatOfWhatLabel.Text = " ( " + returnBytesProcessed + " of " + returnTotalBytes + "K)";

							// The value is clamped to Maximum; with an unknown length the maximum
							// is 0 and the bar stays empty.
							progressBar1.Value = (int)Math.Min(progressBar1.Maximum, (long)progressBar1.Value + bytesRead);
						} while (bytesRead > 0);

					}
				}
			}
			catch(Exception e)
			{
				// Error
				MessageBox.Show(this, e.Message, "Error When Downloading Torrent!", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Cleanup
				if (response != null) response.Close();
				// Each stream is closed only if it was opened, so a failure part way through still
				// releases what was acquired.
				if (remoteStream != null) remoteStream.Close();
				if (localStream != null) localStream.Close();
				// Restores the height taken away above, and only if it was taken.
				if (listShrunk) listView1.Size = new Size(listView1.Size.Width, listView1.Size.Height + 24);
				statusPanel.Text = "Status: Ready";
			}

			return bytesProcessed;
		}

		/// <summary>
		/// End point of every fetch; filling the list here discards any filter and the hide or
		/// category views.
		/// </summary>
		private void UpdateLocalList()
		{
			// Mono's list view is not safe to fill from a worker thread while its own thread lays
			// it out, so the list is filled on the form's thread. Mono's Form answers InvokeRequired
			// false on every thread and its Invoke runs on the caller's, so the list view's are asked.
			if (listView1.InvokeRequired)
			{
				listView1.Invoke(new MethodInvoker(UpdateLocalList));
				return;
			}
			statusPanel.Text = "Status: Updating Local List...";

			// Shortens the list view to uncover the progress bar, as DownloadFile does; the height
			// comes back before the method ends.
			listView1.Size = new Size(listView1.Size.Width, listView1.Size.Height - 24);
			// Rebuilds the full table from the adapter's current results, so listData always
			// mirrors the latest fetch.
			listData.Rows.Clear();
			foreach (TorrentListing tl in sna.Torrents)
			{
				listData.Rows.Add(new object[] {
					tl.When, tl.Category, tl.Name, tl.TorrentFile, tl.Size, 
					tl.Seeds, tl.Peers, tl.Kind, tl.Submitter, tl.UserRank, tl.InfoLink});
			}

			listView1.Items.Clear();
			ArrayList al = new ArrayList();
			currentList = listData;
			// Items are built with the same per-column styling used in Filter and
			// hideUnseededCMI_Click.
			foreach (DataRow row in currentList.Rows)
			{
				ListViewItem li = new ListViewItem(new string[] 
					{row["When"].ToString(), row["Category"].ToString(), row["Name"].ToString(), row["Size"].ToString(), 
					row["Seeds"].ToString(), row["Peers"].ToString(), row["Kind"].ToString(), row["Submitter"].ToString(), 
					row["InfoLink"].ToString()});
				if (li.SubItems[8].Text == "" | li.SubItems[8].Text == null)
				{
					li.SubItems[8].Text = "No Link";
					li.SubItems[8].ForeColor = Color.Gray;
					li.SubItems[8].Font = new Font(li.SubItems[8].Font, FontStyle.Italic);
				}
				if (li.SubItems[7].Text == "" | li.SubItems[7].Text == null)
				{
					li.SubItems[7].Text = "anonymous";
					li.SubItems[7].ForeColor = Color.Gray;
					li.SubItems[7].Font = new Font(li.SubItems[7].Font, FontStyle.Italic);
				}
				int seeds = int.Parse(li.SubItems[4].Text);
				if (seeds == 0) li.SubItems[4].ForeColor = Color.Red;
				else li.SubItems[4].ForeColor = Color.Green;

				li.SubItems[4].Font = new Font(li.SubItems[4].Font, FontStyle.Bold);
				li.SubItems[5].ForeColor = Color.Blue;
				li.SubItems[5].Font = new Font(li.SubItems[5].Font, FontStyle.Bold);
				if (row["UserRank"].ToString() == "Administrator") li.SubItems[7].ForeColor = Color.Red;
				else if (row["UserRank"].ToString() == "Moderator") li.SubItems[7].ForeColor = Color.Blue;
				else if (row["UserRank"].ToString() == "Submitter") li.SubItems[7].ForeColor = Color.Green;
				else if (row["UserRank"].ToString() == "Donator") li.SubItems[7].ForeColor = Color.DarkRed;
				li.UseItemStyleForSubItems = false;
				al.Add(li);
			}
			// The bar counts items copied into the array, from 0 up to the number of torrents.
			progressBar1.Minimum = 0;
			progressBar1.Maximum = al.Count;
			progressBar1.Value = 0;

			ListViewItem[] lvi = new ListViewItem[al.Count];
			for (int i=0;i<al.Count;i++)
			{
				lvi[i] = (ListViewItem)al[i];
				progressBar1.Value += 1;
			}
			listView1.BeginUpdate();
			listView1.Items.Clear();
			listView1.Items.AddRange(lvi);
			listView1.EndUpdate();

			listView1.Size = new Size(listView1.Size.Width, listView1.Size.Height + 24);
			statusPanel.Text = "Status: Ready";
			torrentsPanel.Text = "Torrents Listed: " + lvi.Length + "   ";
			// The first point where the filter and fetch controls become usable after the
			// constructor disabled them.
			filterTB.Enabled = true;
			fieldCB.Enabled = true;
			sectionCB.Enabled = true;
			updateButt.Enabled = true;
			pagesCB.Enabled = true;
		}

		/// <summary>
		/// Runs on a worker thread started by sectionCB_SelectedIndexChanged, which only does so
		/// for sections other than "News".
		/// </summary>
		private void GetPages()
		{
			pagesCB.Enabled = false;
			sectionCB.Enabled = false;
			updateButt.Enabled = false;

			statusPanel.Text = "Getting Page List...";

			// "All" is always the first choice, followed by the section's page names.
			pagesCB.Items.Clear();
			pagesCB.Items.Add("All");

			if (sectionCB.SelectedItem.ToString() == "Games")
			{
				SortedList	tempPageList = sna.GetPages("games");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					// Page names are added with "&amp;" and "&#039;" decoded for display;
					// GetTorrents decodes keys the same way to find the chosen page again.
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Movies")
			{
				SortedList	tempPageList = sna.GetPages("movies");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "TV Shows")
			{
				SortedList	tempPageList = sna.GetPages("tvshows");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Anime")
			{
				SortedList	tempPageList = sna.GetPages("anime");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Music")
			{
				SortedList	tempPageList = sna.GetPages("music");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Apps")
			{
				SortedList	tempPageList = sna.GetPages("apps");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Comics")
			{
				SortedList	tempPageList = sna.GetPages("comics");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Mac Stuff")
			{
				SortedList	tempPageList = sna.GetPages("macstuff");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "Misc")
			{
				SortedList	tempPageList = sna.GetPages("misc");
				currentPageList = tempPageList;
				for( int x=0;x < tempPageList.Count ;x++ )
				{
					pagesCB.Items.Add(tempPageList.GetKey(x).ToString().Replace("&amp;","&").Replace("&#039;","'"));
				}
			}

			statusPanel.Text = "Ready";
			// Index 0 is "All", so an update right after a section change fetches every page.
			pagesCB.SelectedIndex = 0;

			pagesCB.Enabled = true;
			sectionCB.Enabled = true;
			updateButt.Enabled = true;
		}

		// Hands a document or link to the desktop's opener. Mono 6.6 and later on Linux refuse
		// that in Process.Start (mono/mono#19836), so xdg-open is then called by name, with
		// slashes in place of the backslashes it does not read as separators.
		private void OpenWithDesktop(string target)
		{
			try
			{
				Process.Start(target);
			}
			catch (Win32Exception)
			{
				// The target is wrapped in quotes so a path with spaces stays a single argument;
				// failures other than Win32Exception reach the caller.
				Process.Start("xdg-open", "\"" + target.Replace('\\', '/') + "\"");
			}
		}

		// ToolBar event handlers
		private void followInfoLinkCMI_Click(object sender, System.EventArgs e)
		{
			// Acts only on a single selected row and reads its Info Link column.
			if (listView1.SelectedItems.Count == 1)
			{
				// Follow info link!
				Uri infoUri;
				try
				{
					infoUri = new Uri(listView1.SelectedItems[0].SubItems[8].Text);
				}
				catch (UriFormatException)
				{
					// The placeholder "No Link" and any other text that is not an absolute URI
					// fail to parse and end the handler without effect.
					return;
				}
				// Only http and https links are handed to the desktop opener.
				if (infoUri.Scheme == Uri.UriSchemeHttp || infoUri.Scheme == Uri.UriSchemeHttps)
				{
					OpenWithDesktop(infoUri.AbsoluteUri);
				}
			}
		}

		private void downloadTorrentCMI_Click(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 1)
			{
				string torrentFile = "";
				// Finds the row's hidden TorrentFile URL by matching Name and Size text; listData
				// is searched, so rows in a filtered view are still found. When several rows
				// match, the last one wins; when none does, the URL stays empty and DownloadFile
				// reports the error.
				for (int x=0;x < listData.Rows.Count;x++)
				{
					if (listData.Rows[x]["Name"].ToString() == listView1.SelectedItems[0].SubItems[2].Text && listData.Rows[x]["Size"].ToString() == listView1.SelectedItems[0].SubItems[3].Text)
					{
						torrentFile = listData.Rows[x]["TorrentFile"].ToString();
					}
				}

				// download torrent
				// open file in default torrent app?
				try
				{
					// The local name is the text after the last slash or backslash of the URL;
					// with neither, LastIndexOfAny gives -1 and the whole string is used.
					DownloadFile(torrentFile, new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1));
				}
				catch(Exception ex)
				{
					// The exception is discarded, so the open step below is still attempted.
					ex.ToString();
				}
				try
				{
					// Only a .torrent is handed on: the opener would run a program the link names.
					if (torrentFile.ToLower().EndsWith(".torrent"))
						OpenWithDesktop(new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1));
				}
				catch(Exception ex)
				{
					ex.ToString();
				}
			}
		}

		/// <summary>
		/// The menu text is the toggle state; updateButt_Click resets it to the hide text after
		/// each fetch.
		/// </summary>
		private void hideUnseededCMI_Click(object sender, System.EventArgs e)
		{
			if (hideUnseededCMI.Text == "&Hide Un-Seeded Torrents")
			{
				// hide all zeros
				hideUnseededCMI.Text = "&Show Un-Seeded Torrents";
				// use foreach
				ArrayList al = new ArrayList();
				// A separate local table is used, so currentList is left unchanged and the show
				// branch can bring the hidden rows back.
				ListViewItem[] lvi = new ListViewItem[]{};

				DataTable temp = new DataTable("TempList");
				temp.Columns.Add("When", System.Type.GetType("System.String"));
				temp.Columns.Add("Category", System.Type.GetType("System.String"));
				temp.Columns.Add("Name", System.Type.GetType("System.String"));
				temp.Columns.Add("TorrentFile", System.Type.GetType("System.String"));
				temp.Columns.Add("Size", System.Type.GetType("System.String"));
				temp.Columns.Add("Seeds", System.Type.GetType("System.String"));
				temp.Columns.Add("Peers", System.Type.GetType("System.String"));
				temp.Columns.Add("Kind", System.Type.GetType("System.String"));
				temp.Columns.Add("Submitter", System.Type.GetType("System.String"));
				temp.Columns.Add("UserRank", System.Type.GetType("System.String"));
				temp.Columns.Add("InfoLink", System.Type.GetType("System.String"));

				foreach (DataRow row in currentList.Rows)
				{
					// Rows whose Seeds text is exactly "0" are dropped, so the red zero-seed
					// colour cannot show in this branch.
					if (row["Seeds"].ToString() != "0")
					{
						temp.Rows.Add(new object[] {
							row["When"], row["Category"], row["Name"], row["TorrentFile"], row["Size"], 
							row["Seeds"], row["Peers"], row["Kind"], row["Submitter"], row["UserRank"], row["InfoLink"]});
					}
				}

				foreach (DataRow row in temp.Rows)
				{
					ListViewItem li = new ListViewItem(new string[] 
						{row["When"].ToString(), row["Category"].ToString(), row["Name"].ToString(), row["Size"].ToString(), row["Seeds"].ToString(), row["Peers"].ToString(), row["Kind"].ToString(), row["Submitter"].ToString(), row["InfoLink"].ToString()});
					if (li.SubItems[8].Text == "" | li.SubItems[8].Text == null)
					{
						li.SubItems[8].Text = "No Link";
						li.SubItems[8].ForeColor = Color.Gray;
						li.SubItems[8].Font = new Font(li.SubItems[8].Font, FontStyle.Italic);
					}
					if (li.SubItems[7].Text == "" | li.SubItems[7].Text == null)
					{
						li.SubItems[7].Text = "anonymous";
						li.SubItems[7].ForeColor = Color.Gray;
						li.SubItems[7].Font = new Font(li.SubItems[7].Font, FontStyle.Italic);
					}
					int seeds = int.Parse(li.SubItems[4].Text);
					if (seeds == 0) li.SubItems[4].ForeColor = Color.Red;
					else li.SubItems[4].ForeColor = Color.Green;
					li.SubItems[4].Font = new Font(li.SubItems[4].Font, FontStyle.Bold);
					li.SubItems[5].ForeColor = Color.Blue;
					li.SubItems[5].Font = new Font(li.SubItems[5].Font, FontStyle.Bold);
					if (row["UserRank"].ToString() == "Administrator") li.SubItems[7].ForeColor = Color.Red;
					else if (row["UserRank"].ToString() == "Moderator") li.SubItems[7].ForeColor = Color.Blue;
					else if (row["UserRank"].ToString() == "Submitter") li.SubItems[7].ForeColor = Color.Green;
					else if (row["UserRank"].ToString() == "Donator") li.SubItems[7].ForeColor = Color.DarkRed;
					li.UseItemStyleForSubItems = false;
					al.Add(li);
				}
				lvi = new ListViewItem[al.Count];
				for (int i=0;i<al.Count;i++)
				{
					lvi[i] = (ListViewItem)al[i];
				}
				listView1.BeginUpdate();
				listView1.Items.Clear();
				listView1.Items.AddRange(lvi);
				listView1.EndUpdate();
			}
			else
			{
				// show regardless of seeds
				hideUnseededCMI.Text = "&Hide Un-Seeded Torrents";
				// use foreach
				ArrayList al = new ArrayList();
				ListViewItem[] lvi = new ListViewItem[]{};

				// Rebuilds from currentList, so a filter active before hiding is kept.
				foreach (DataRow row in currentList.Rows)
				{
					ListViewItem li = new ListViewItem(new string[] 
						{row["When"].ToString(), row["Category"].ToString(), row["Name"].ToString(), row["Size"].ToString(), row["Seeds"].ToString(), row["Peers"].ToString(), row["Kind"].ToString(), row["Submitter"].ToString(), row["InfoLink"].ToString()});
					if (li.SubItems[8].Text == "" | li.SubItems[8].Text == null)
					{
						li.SubItems[8].Text = "No Link";
						li.SubItems[8].ForeColor = Color.Gray;
						li.SubItems[8].Font = new Font(li.SubItems[8].Font, FontStyle.Italic);
					}
					if (li.SubItems[7].Text == "" | li.SubItems[7].Text == null)
					{
						li.SubItems[7].Text = "anonymous";
						li.SubItems[7].ForeColor = Color.Gray;
						li.SubItems[7].Font = new Font(li.SubItems[7].Font, FontStyle.Italic);
					}
					int seeds = int.Parse(li.SubItems[4].Text);
					if (seeds == 0) li.SubItems[4].ForeColor = Color.Red;
					else li.SubItems[4].ForeColor = Color.Green;
					li.SubItems[4].Font = new Font(li.SubItems[4].Font, FontStyle.Bold);
					li.SubItems[5].ForeColor = Color.Blue;
					li.SubItems[5].Font = new Font(li.SubItems[5].Font, FontStyle.Bold);
					if (row["UserRank"].ToString() == "Administrator") li.SubItems[7].ForeColor = Color.Red;
					else if (row["UserRank"].ToString() == "Moderator") li.SubItems[7].ForeColor = Color.Blue;
					else if (row["UserRank"].ToString() == "Submitter") li.SubItems[7].ForeColor = Color.Green;
					else if (row["UserRank"].ToString() == "Donator") li.SubItems[7].ForeColor = Color.DarkRed;
					li.UseItemStyleForSubItems = false;
					al.Add(li);
				}
				lvi = new ListViewItem[al.Count];
				for (int i=0;i<al.Count;i++)
				{
					lvi[i] = (ListViewItem)al[i];
				}
				listView1.BeginUpdate();
				listView1.Items.Clear();
				listView1.Items.AddRange(lvi);
				listView1.EndUpdate();

			}
		}

		private void viewOnlyCategoryCMI_Click(object sender, System.EventArgs e)
		{
			if (viewOnlyCategoryCMI.Text == "View &Only This Category")
			{
				// Needs a selected row; a category without " - " is whole.
				if (listView1.SelectedItems.Count == 0) return;
				// Keeps the text before the first " - ". Appending " - " means a match is always
				// found: "Movies - DVD" gives "Movies", and "Games" gives "Games" from index 5.
				string category = listView1.SelectedItems[0].SubItems[1].Text.Substring(0,(listView1.SelectedItems[0].SubItems[1].Text + " - ").IndexOf(" - "));
				// Filter's substring test also keeps every sub-category, and any other category
				// containing that text.
				Filter(category,"Category");
				viewOnlyCategoryCMI.Text = "View &All Categories";
			}
			else
			{
				// An empty filter matches every row, showing all categories again; the
				// sub-category item is reset too, since its view is gone.
				Filter("","Category");
				viewOnlyCategoryCMI.Text = "View &Only This Category";
				viewOnlySubCategoryCMI.Text = "View Only This &Sub-Category";
			}
		}

		private void viewOnlySubCategoryCMI_Click(object sender, System.EventArgs e)
		{
			// Both branches read the selected row, so nothing happens without one.
			if (listView1.SelectedItems.Count == 0) return;
			if (viewOnlySubCategoryCMI.Text == "View Only This &Sub-Category")
			{
				// Filters on the whole category text, sub-category included.
				string category = listView1.SelectedItems[0].SubItems[1].Text;
				Filter(category,"Category");
				viewOnlySubCategoryCMI.Text = "View &All Sub-Categories";
			}
			else
			{
				// Going back widens to the parent category, built as in viewOnlyCategoryCMI_Click,
				// rather than to every row.
				string category = listView1.SelectedItems[0].SubItems[1].Text.Substring(0,(listView1.SelectedItems[0].SubItems[1].Text + " - ").IndexOf(" - "));
				Filter(category,"Category");
				viewOnlyCategoryCMI.Text = "View &All Categories";
				viewOnlySubCategoryCMI.Text = "View Only This &Sub-Category";
			}
		}

		private void getInfoCMI_Click(object sender, System.EventArgs e)
		{
			statusPanel.Text = "Status: Getting Torrent Info";
			if (listView1.SelectedItems.Count == 1)
			{
				string torrentFile = "";
				// Same Name and Size lookup of the torrent URL as in downloadTorrentCMI_Click.
				for (int x=0;x < listData.Rows.Count;x++)
				{
					if (listData.Rows[x]["Name"].ToString() == listView1.SelectedItems[0].SubItems[2].Text && listData.Rows[x]["Size"].ToString() == listView1.SelectedItems[0].SubItems[3].Text)
					{
						torrentFile = listData.Rows[x]["TorrentFile"].ToString();
					}
				}

				// download torrent; one the user downloaded before stays in the folder after
				FileInfo fi = new FileInfo(new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1));
				// Checked before the download, which overwrites the file through File.Create, so
				// only a file this handler brought in is removed afterwards.
				bool downloadedBefore = fi.Exists;
				try
				{
					DownloadFile(torrentFile, new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1));
				}
				catch(Exception ex)
				{
					ex.ToString();
				}

				// The info form gets the local file name and the row's shown texts from columns 1
				// to 7.
				TorrentInfoForm tif = new TorrentInfoForm(torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1), listView1.SelectedItems[0].SubItems[1].Text,
					listView1.SelectedItems[0].SubItems[2].Text, listView1.SelectedItems[0].SubItems[3].Text,
					listView1.SelectedItems[0].SubItems[4].Text, listView1.SelectedItems[0].SubItems[5].Text,
					listView1.SelectedItems[0].SubItems[6].Text, listView1.SelectedItems[0].SubItems[7].Text);
				tif.ShowDialog(this);

				// The temporary copy is removed once the info dialog closes.
				if (!downloadedBefore) fi.Delete();

				statusPanel.Text = "Status: Ready";
			}
		}

		private void saveTorrentAsCMI_Click(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 1)
			{
				// Same Name and Size lookup of the torrent URL as the other context menu handlers.
				string torrentFile = "";
				for (int x=0;x < listData.Rows.Count;x++)
				{
					if (listData.Rows[x]["Name"].ToString() == listView1.SelectedItems[0].SubItems[2].Text && listData.Rows[x]["Size"].ToString() == listView1.SelectedItems[0].SubItems[3].Text)
					{
						torrentFile = listData.Rows[x]["TorrentFile"].ToString();
					}
				}
				try
				{
					// The suggested name is the text after the last "/" of the URL. The Title and
					// Filter set here stay on the shared dialog for later uses.
					saveFileDialog1.FileName = torrentFile.Substring(torrentFile.LastIndexOf("/")+1);
					saveFileDialog1.Title = "Save Torrent Files As...";
					saveFileDialog1.Filter = ".torrent Files|*.torrent";

					DialogResult result = saveFileDialog1.ShowDialog(this);
					if(result != DialogResult.Cancel && result != DialogResult.No)
					{
						// Only a confirmed dialog starts the download to the chosen path.
						DownloadFile(torrentFile, saveFileDialog1.FileName);
					}
				}
				catch(Exception ex)
				{
					ex.ToString();
				}
			}
		}

		/// <summary>
		/// A width of 0 hides a column and marks it hidden for SavePrefs; showing restores a fixed
		/// width, not the one last saved.
		/// </summary>
		private void whenCMI_Click(object sender, System.EventArgs e)
		{
			if (whenCMI.Checked == false)
			{
				whenCol.Width = 60;
				whenCMI.Checked = true;
			}
			else
			{
				whenCol.Width = 0;
				whenCMI.Checked = false;
			}
		}

		private void categoryCMI_Click(object sender, System.EventArgs e)
		{
			if (categoryCMI.Checked == false)
			{
				categoryCol.Width = 97;
				categoryCMI.Checked = true;
			}
			else
			{
				categoryCol.Width = 0;
				categoryCMI.Checked = false;
			}
		}

		private void nameCMI_Click(object sender, System.EventArgs e)
		{
			if (nameCMI.Checked == false)
			{
				nameCol.Width = 233;
				nameCMI.Checked = true;
			}
			else
			{
				nameCol.Width = 0;
				nameCMI.Checked = false;
			}
		}

		private void sizeCMI_Click(object sender, System.EventArgs e)
		{
			if (sizeCMI.Checked == false)
			{
				sizeCol.Width = 64;
				sizeCMI.Checked = true;
			}
			else
			{
				sizeCol.Width = 0;
				sizeCMI.Checked = false;
			}
		}

		private void seedsCMI_Click(object sender, System.EventArgs e)
		{
			if (seedsCMI.Checked == false)
			{
				seedsCol.Width = 60;
				seedsCMI.Checked = true;
			}
			else
			{
				seedsCol.Width = 0;
				seedsCMI.Checked = false;
			}
		}

		private void peersCMI_Click(object sender, System.EventArgs e)
		{
			if (peersCMI.Checked == false)
			{
				peersCol.Width = 53;
				peersCMI.Checked = true;
			}
			else
			{
				peersCol.Width = 0;
				peersCMI.Checked = false;
			}
		}

		private void kindCMI_Click(object sender, System.EventArgs e)
		{
			if (kindCMI.Checked == false)
			{
				kindCol.Width = 55;
				kindCMI.Checked = true;
			}
			else
			{
				kindCol.Width = 0;
				kindCMI.Checked = false;
			}
		}

		private void submitterCMI_Click(object sender, System.EventArgs e)
		{
			if (submitterCMI.Checked == false)
			{
				submitterCol.Width = 95;
				submitterCMI.Checked = true;
			}
			else
			{
				submitterCol.Width = 0;
				submitterCMI.Checked = false;
			}
		}

		private void infoLinkCMI_Click(object sender, System.EventArgs e)
		{
			if (infoLinkCMI.Checked == false)
			{
				// The Info Link column comes back at 95 pixels, narrower than its LoadPrefs
				// default of 129.
				infoLinkCol.Width = 95;
				infoLinkCMI.Checked = true;
			}
			else
			{
				infoLinkCol.Width = 0;
				infoLinkCMI.Checked = false;
			}
		}

		private void checkNewVersionMI_Click(object sender, System.EventArgs e)
		{
			// The same check as at startup, including the preference test, so it does nothing
			// while CheckForNewOnStartUp is off.
			CheckForNewVersion();
		}

		private void aboutMI_Click(object sender, System.EventArgs e)
		{
			AboutForm af = new AboutForm();
			af.ShowDialog(this);
		}

		private void settingsMI_Click(object sender, System.EventArgs e)
		{
			// The settings form receives this form so it can reach its public members.
			SettingsForm sf = new SettingsForm(this);
			sf.ShowDialog();
		}

		private void exitMI_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void refreshMirrorMI_Click(object sender, System.EventArgs e)
		{
			// Runs on the UI thread, so the form waits while the mirror is fetched.
			GetMirror();
		}

		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			// Same download and open steps as downloadTorrentCMI_Click.
			if (listView1.SelectedItems.Count == 1)
			{
				string torrentFile = "";
				for (int x=0;x<listData.Rows.Count;x++)
				{
					// Here Size is compared as integers; int.Parse throws if the shown size text
					// is not a whole number.
					if (listData.Rows[x]["Name"].ToString() == listView1.SelectedItems[0].SubItems[2].Text && Convert.ToInt32(listData.Rows[x]["Size"]) == int.Parse(listView1.SelectedItems[0].SubItems[3].Text))
					{
						torrentFile = listData.Rows[x]["TorrentFile"].ToString();
					}
				}

				// download torrent
				try
				{
					// Downloads into the TorrentPath folder under the last part of the URL.
					DownloadFile(torrentFile, new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1));
				}
				catch(Exception ex)
				{
					// Ignored so the open step still runs.
					ex.ToString();
				}
				// open file in default torrent app?
				try
				{
					// Only a .torrent is handed on: the opener would run a program the link names.
					if (torrentFile.ToLower().EndsWith(".torrent"))
						OpenWithDesktop(new Preference().GetStringPreference("TorrentPath") + "\\" + torrentFile.Substring(torrentFile.LastIndexOfAny(new char[] {'/', '\\'})+1));
				}
				catch(Exception ex)
				{
					// Ignored so a failed open leaves no dialog behind.
					ex.ToString();
				}
			}
		}

		// sorter code
		private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Figure out the new sorting order.
			if (lvwColumnSorter.SortColumn == e.Column)
			{
				// Same column. Switch the sort order.
				if (lvwColumnSorter.Order == SortOrder.Ascending)
					lvwColumnSorter.Order = SortOrder.Descending;
				else lvwColumnSorter.Order = SortOrder.Ascending;
			}
			else
			{
				// New column. Sort ascending.
				lvwColumnSorter.SortColumn = e.Column;
				// A new column always starts ascending; clicking the same column again flips the
				// order.
				lvwColumnSorter.Order = SortOrder.Ascending;
			}

			// Perform the sort with these new sort options!
			listView1.Sort();
		}

		private void filterTB_TextChanged(object sender, System.EventArgs e)
		{
			// Each keystroke refilters the whole listing on the field chosen in fieldCB.
			Filter(filterTB.Text, fieldCB.SelectedItem.ToString());
		}

		private void fieldCB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Changing the field reapplies the current text to the new column; the item texts
			// match the column names in listData.
			Filter(filterTB.Text, fieldCB.SelectedItem.ToString());
		}

		private void updateButt_Click(object sender, System.EventArgs e)
		{
			// Disabled until the started thread finishes through UpdateLocalList or GetTorrents,
			// which turn them back on.
			sectionCB.Enabled = false;
			pagesCB.Enabled = false;
			updateButt.Enabled = false;

			if (sectionCB.SelectedItem.ToString() != "News")
			{
				// Start get torrents thread
				if (pagesCB.SelectedItem.ToString() == "All")
				{
					Thread myThread  = new Thread(new ThreadStart(GetTorrentsAll));
					myThread.Name = "GetTorrentsAll() Thread";
					myThread.Start();
				}
				else
				{
					Thread myThread  = new Thread(new ThreadStart(GetTorrents));
					myThread.Name = "GetTorrents() Thread";
					myThread.Start();
				}
			}
			else if (sectionCB.SelectedItem.ToString() == "News")
			{
				// For "News" the page box holds only "Both", "Page 1" and "Page 2", as filled by
				// sectionCB_SelectedIndexChanged.
				if (pagesCB.SelectedItem.ToString() == "Both")
				{
					Thread myThread  = new Thread(new ThreadStart(GetNewsBoth));
					myThread.Name = "GetNewsBoth() Thread";
					myThread.Start();
				}
				else if (pagesCB.SelectedItem.ToString() == "Page 1")
				{
					Thread myThread  = new Thread(new ThreadStart(GetNewsPage1));
					myThread.Name = "GetNewsPage1() Thread";
					myThread.Start();
				}
				else if (pagesCB.SelectedItem.ToString() == "Page 2")
				{
					Thread myThread  = new Thread(new ThreadStart(GetNewsPage2));
					myThread.Name = "GetNewsPage2() Thread";
					myThread.Start();
				}
			}

			// menu item toggles
			this.hideUnseededCMI.Text = "&Hide Un-Seeded Torrents";
			// A new fetch rebuilds the list, so the menu toggles are reset to their first state to
			// match.
			this.viewOnlyCategoryCMI.Text = "View &Only This Category";
			this.viewOnlySubCategoryCMI.Text = "View Only This &Sub-Category";
		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count == 1)
			{
				// The placeholder written by the list builders marks a row without a link; with no
				// single selection the item keeps its last visibility.
				if (listView1.SelectedItems[0].SubItems[8].Text == "No Link")
				{
					followInfoLinkCMI.Visible = false;
				}
				else
				{
					followInfoLinkCMI.Visible = true;
				}
			}
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// start up thread
			Thread myThread  = new Thread(new ThreadStart(StartUp));
			// The startup work runs on its own thread so the window can appear while the network
			// calls run.
			myThread.Name = "StartUp() Thread";
			myThread.Start();
		}

		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			// Preferences are written once the window has closed, from its final column widths and
			// bounds.
			SavePrefs();
		}

		private void sectionCB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Other sections need their page list from the network, fetched off the UI thread by
			// GetPages.
			if (sectionCB.SelectedItem.ToString() != "News")
			{
				Thread myThread  = new Thread(new ThreadStart(GetPages));
				myThread.Name = "GetPages() Thread";
				myThread.Start();
			}
			else
			{
				// populate drop with "Both" "Page 1" "Page 2"
				pagesCB.Items.Clear();
				pagesCB.Items.Add("Both");
				pagesCB.Items.Add("Page 1");
				pagesCB.Items.Add("Page 2");
				// Index 0 is "Both", so an update right after choosing "News" fetches both pages.
				pagesCB.SelectedIndex = 0;
			}
		}

	}
}

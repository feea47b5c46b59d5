/*
 * Drives each user task through MainForm's own handlers, found by reflection, against the sample
 * site served by the local host that StandIn starts. Modal dialogs are answered by OnDialog
 * timers, which are armed before the click that opens the dialog. Update selects a section and
 * page, then pumps messages until the Update button is enabled again. Downloads and the opener's
 * record (opened.txt) land in StandIn.Dir.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using SuprNovaXP;
using Xunit;

/// <summary>
/// One test for each task a user does, through MainForm's own handlers against the stand-in.
/// </summary>
public class UserTaskTests : AppTest
{
	[Fact]
	public void StartOpensAtSavedPlaceShowsMirrorAndListsNews()
	{
		// The form built by AppTest is disposed so that the new one reads the saved bounds set
		// below.
		form.Dispose();
		Preference pref = new Preference();
		pref.SetIntPreference("mainFormWidth", 800);
		pref.SetIntPreference("mainFormHeight", 500);
		pref.SetIntPreference("mainFormX", 40);
		pref.SetIntPreference("mainFormY", 30);
		// With page 2 off at start-up, only news page 1 is listed, which gives the 6 rows checked
		// below.
		pref.SetBoolPreference("GetNewsPage2OnStartUp", false);
		form = new MainForm();
		form.Show();
		// myThread is the start-up work; the test waits until it has both started and finished
		// before checking the mirror and the list.
		Wait(() => form.myThread != null && !form.myThread.IsAlive);
		Assert.Equal(new Rectangle(40, 30, 800, 500), form.Bounds);
		Assert.Equal("Using Mirror: http://mirror1.example", Field<StatusBarPanel>("usingMirrorPanel").Text);
		Assert.Equal(6, form.listView1.Items.Count);
	}

	[Fact]
	public void NewerVersionShowsChangeLogAndSavesZip()
	{
		new Preference().SetBoolPreference("CheckForNewOnStartUp", true);
		string prompt = null, zip = null;
		OnDialog(box =>
		{
			prompt = box.Text;
			// SaveAs is armed before Yes is pressed, so its timer is already running when the save
			// dialog opens from inside this message box.
			zip = SaveAs("SuprNovaXP.zip", "new.zip");
			Press(box, "Yes");
		});
		Click("checkNewVersionMI_Click");
		Assert.Equal("Newer Version Available! (v1.0.1.0)", prompt);
		Assert.Equal(SiteFile("updates.example/software/SuprNovaXP.zip"), File.ReadAllBytes(zip));
	}

	[Fact]
	public void StartUpVersionCheckSavesZipUnderANameLongerThanTheBox()
	{
		new Preference().SetBoolPreference("CheckForNewOnStartUp", true);
		string zip = null;
		OnDialog(box =>
		{
			// Sixty characters plus ".zip" is more than the name box shows, so the typed name
			// scrolls the box.
			zip = SaveAs("SuprNovaXP.zip", new string('z', 60) + ".zip");
			Press(box, "Yes");
		});
		// The program's own loop, until StartUp is through. A dialog that hangs on the StartUp thread
		// holds the display from every thread, so the deadline ends the test run.
		Timer done = new Timer();
		// Closes the form once the start-up thread has finished, which ends Application.Run below.
		done.Tick += delegate { if (form.myThread != null && !form.myThread.IsAlive) form.Close(); };
		done.Start();
		// A one-shot watchdog, since a period of -1 means no repeat. It kills the process after 30
		// 000 ms and is disposed as soon as Run returns in time.
		using (new System.Threading.Timer(state =>
		{
			Console.Error.WriteLine("The start-up version check hung.");
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}, null, 30000, -1))
		{
			Application.Run(form);
		}
		done.Stop();
		Assert.Equal(SiteFile("updates.example/software/SuprNovaXP.zip"), File.ReadAllBytes(zip));
	}

	[Fact]
	public void RefreshMirrorReadsTheIndexFrame()
	{
		Click("refreshMirrorMI_Click");
		Assert.Equal("Using Mirror: http://mirror1.example", Field<StatusBarPanel>("usingMirrorPanel").Text);
		// The menu item is expected to be enabled again once the refresh is done.
		Assert.True(form.refreshMirrorMI.Enabled);
	}

	[Fact]
	public void SectionListsPageTitlesThenAllPagesOrOne()
	{
		Click("refreshMirrorMI_Click");
		Update("Games", "All");
		Assert.Equal(new object[] { "All", "Console Games", "PC Games" }, Field<ComboBox>("pagesCB").Items.Cast<object>());
		// "All" is expected to list the rows of both pages together, four in all.
		Assert.Equal(new[] { "Nov. 14", "Jan. 01", "Mar. 05", "Dec. 28" }, Column(0));
		Update("Games", "PC Games");
		Assert.Equal(new[] { "Castle Siege", "Puzzle Box" }, Column(2));
	}

	[Fact]
	public void NewsPagesCarryTheirHeadingDate()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Page 2");
		// Each row of a news page is expected to carry its page's heading date in front of its
		// time.
		Assert.Equal(new[] { "Dec. 12 19:15", "Dec. 12 21:30" }, Column(0));
		Update("News", "Page 1");
		Assert.Equal(6, form.listView1.Items.Count);
		Assert.Equal("Dec. 13 18:20", Column(0)[0]);
		// Empty links and submitters are shown as grey placeholders.
		Assert.Equal("No Link", Column(8)[1]);
		Assert.Equal("anonymous", Column(7)[4]);
		Update("News", "Both");
		// 7 rows are expected, one fewer than page 1's 6 plus page 2's 2.
		Assert.Equal(7, form.listView1.Items.Count);
	}

	[Fact]
	public void FilterKeepsRowsWhoseFieldContainsTheText()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		Field<ComboBox>("fieldCB").SelectedItem = "Category";
		// The filter is expected to ignore case and to apply as the text changes, with no further
		// click.
		Field<TextBox>("filterTB").Text = "gAMES";
		Assert.Equal(new[] { "Games - PC", "Games - Console" }, Column(1));
		// The status text ends in three spaces, and the test matches it exactly.
		Assert.Equal("Torrents Listed: 2   ", Field<StatusBarPanel>("torrentsPanel").Text);
	}

	[Fact]
	public void ColumnClickSortsAscendingThenDescending()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		Call(form, "listView1_ColumnClick", form.listView1, new ColumnClickEventArgs(3));
		// Numeric order: as plain text, "2100" would come before "350".
		Assert.Equal(new[] { "12", "85", "175", "350", "699", "700", "2100" }, Column(3));
		Call(form, "listView1_ColumnClick", form.listView1, new ColumnClickEventArgs(3));
		Assert.Equal("2100", Column(3)[0]);
	}

	[Fact]
	public void HideUnseededThenShowAgain()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		Click("hideUnseededCMI_Click");
		Assert.Equal(5, form.listView1.Items.Count);
		// Seeds is column 4; the two rows with "0" seeds are the ones expected to go.
		Assert.DoesNotContain("0", Column(4));
		Click("hideUnseededCMI_Click");
		// A second click toggles the filter off and brings back all 7 rows.
		Assert.Equal(7, form.listView1.Items.Count);
	}

	[Fact]
	public void ViewOnlyCategoryThenSubCategoryThenAll()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		Select("Kart Racer, Deluxe");
		Click("viewOnlyCategoryCMI_Click");
		// The category is taken as the text before " - ", so "Games" keeps both the PC and Console
		// rows.
		Assert.Equal(new[] { "Games - PC", "Games - Console" }, Column(1));
		Select("Kart Racer, Deluxe");
		Click("viewOnlySubCategoryCMI_Click");
		Assert.Equal(new[] { "Games - Console" }, Column(1));
		// The row stays selected from the filtered list, so clicking the category again is
		// expected to show all rows.
		Click("viewOnlyCategoryCMI_Click");
		Assert.Equal(7, form.listView1.Items.Count);
		// Nothing selected leaves the list; a category without " - " is taken whole.
		Select(null);
		Click("viewOnlyCategoryCMI_Click");
		Click("viewOnlySubCategoryCMI_Click");
		Assert.Equal(7, form.listView1.Items.Count);
		Select("Quick Notes 2.1");
		Click("viewOnlyCategoryCMI_Click");
		Assert.Equal(new[] { "Apps" }, Column(1));
	}

	[Fact]
	public void DownloadSavesIntoTorrentPathAndOpensIt()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		// The stand-in sends no length; an error box would fail the download.
		string error = null;
		// Any modal box here would be an error, so its title is captured and the box is closed to
		// keep the test from blocking.
		OnDialog(box => { error = box.Text; Press(box, "OK"); });
		Select("Starship Tactics & Co");
		Click("downloadTorrentCMI_Click");
		Assert.Null(error);
		Select("The Long Night");
		Click("listView1_DoubleClick");
		// A link to a file that is no .torrent is saved but not handed to the opener.
		Field<DataTable>("listData").Select("Name = 'Quick Notes 2.1'")[0]["TorrentFile"] = "http://updates.example/software/snXPChangeLog.txt";
		Select("Quick Notes 2.1");
		Click("listView1_DoubleClick");
		Assert.Equal(SiteFile("updates.example/software/snXPChangeLog.txt"), File.ReadAllBytes(Path.Combine(StandIn.Dir, "snXPChangeLog.txt")));
		string torrents = "66.90.75.92/suprnova/torrents/";
		Assert.Equal(SiteFile(torrents + "starship_tactics.torrent"), File.ReadAllBytes(Path.Combine(StandIn.Dir, "starship_tactics.torrent")));
		Assert.Equal(SiteFile(torrents + "long_night.torrent"), File.ReadAllBytes(Path.Combine(StandIn.Dir, "long_night.torrent")));
		Wait(() => File.Exists(Path.Combine(StandIn.Dir, "opened.txt")) && File.ReadAllLines(Path.Combine(StandIn.Dir, "opened.txt")).Length >= 2);
		// Gives any late opener time to write, so a third line (such as the text file's) would
		// show up.
		System.Threading.Thread.Sleep(500);
		// The opener got the downloaded files themselves.
		Assert.Equal(new[] { Path.Combine(StandIn.Dir, "long_night.torrent"), Path.Combine(StandIn.Dir, "starship_tactics.torrent") }, File.ReadAllLines(Path.Combine(StandIn.Dir, "opened.txt")).OrderBy(p => p));
	}

	[Fact]
	public void SaveTorrentAsWritesWhereChosen()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		Select("Quick Notes 2.1");
		// The save dialog is expected to offer the file name from the link as its preset.
		string chosen = SaveAs("quick_notes.torrent", "chosen.torrent");
		Click("saveTorrentAsCMI_Click");
		Assert.Equal(SiteFile("66.90.75.92/suprnova/torrents/quick_notes.torrent"), File.ReadAllBytes(chosen));
	}

	[Fact]
	public void TorrentInfoShowsListingTrackerAndFilesThenDeletesTheFileUnlessDownloadedBefore()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		Select("Sky Pirates 01-12");
		string info = null;
		string[] files = null;
		OnDialog(dialog =>
		{
			info = Find<TextBox>(dialog, t => true).Text;
			files = Find<ListView>(dialog, l => true).Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
			Press(dialog, "Close");
		});
		Click("getInfoCMI_Click");
		Assert.Contains("Submitter: frank\r\nTracker: http://tracker.example:6969/announce", info);
		Assert.Contains("Category: Anime - Series", info);
		// Multi-file paths are joined with backslashes below info/name, as TorrentInfoForm builds
		// them.
		Assert.Equal(new[] { "sky_pirates\\Sky Pirates 01.avi 183500800", "sky_pirates\\Sky Pirates 02.avi 183400000", "sky_pirates\\extras\\Credits.txt 1200" }, files);
		// The .torrent fetched only to show its info is expected to be deleted after Close.
		Assert.False(File.Exists(Path.Combine(StandIn.Dir, "sky_pirates.torrent")));

		// A .torrent the user downloaded before stays after Close.
		File.WriteAllBytes(Path.Combine(StandIn.Dir, "sky_pirates.torrent"), SiteFile("66.90.75.92/suprnova/torrents/sky_pirates.torrent"));
		OnDialog(dialog => Press(dialog, "Close"));
		Click("getInfoCMI_Click");
		Assert.True(File.Exists(Path.Combine(StandIn.Dir, "sky_pirates.torrent")));
	}

	[Fact]
	public void FollowInfoLinkOpensOnlyHttpLinks()
	{
		Click("refreshMirrorMI_Click");
		Update("News", "Both");
		MenuItem follow = Field<MenuItem>("followInfoLinkCMI");
		Select("Kart Racer, Deluxe");
		Click("contextMenu1_Popup");
		// The popup is expected to hide the item when the listing has no link.
		Assert.False(follow.Visible);
		foreach (string name in new[] { "Harbour Street S01E04", "Evening Songs", "The Long Night" })
		{
			Select(name);
			Click("contextMenu1_Popup");
			Assert.True(follow.Visible);
			Click("followInfoLinkCMI_Click");
		}
		Wait(() => File.Exists(Path.Combine(StandIn.Dir, "opened.txt")));
		System.Threading.Thread.Sleep(500);
		// All three rows show the item, but only the one http link is expected to reach the
		// opener.
		Assert.Equal(new[] { "http://info.example/longnight" }, File.ReadAllLines(Path.Combine(StandIn.Dir, "opened.txt")));
	}

	[Fact]
	public void ColumnHiddenAndShownWithWidthsKeptAcrossRuns()
	{
		// Hiding a column is expected to set its width to 0, as checked after the restart below.
		Click("whenCMI_Click");
		Field<ColumnHeader>("nameCol").Width = 300;
		// The closed handler is expected to save the widths that the next MainForm reads back.
		Click("MainForm_Closed");
		form.Dispose();
		form = new MainForm();
		Assert.Equal(0, Field<ColumnHeader>("whenCol").Width);
		Assert.False(Field<MenuItem>("whenCMI").Checked);
		Assert.Equal(300, Field<ColumnHeader>("nameCol").Width);
		Click("whenCMI_Click");
		// Showing the column again is expected to give it a width of 60, not the 0 that was saved.
		Assert.Equal(60, Field<ColumnHeader>("whenCol").Width);
		Assert.True(Field<MenuItem>("whenCMI").Checked);
	}

	[Fact]
	public void SettingsOkSavesAndAppliesProxyCloseDiscards()
	{
		// The local host's port; the settings dialog points the proxy at it.
		int port = ((WebProxy)WebRequest.DefaultWebProxy).Address.Port;
		string folder = Path.Combine(StandIn.Dir, "torrents");
		SettingsForm settings = null;
		OnDialog(dialog =>
		{
			settings = (SettingsForm)dialog;
			Assert.Equal(StandIn.Dir, Find<TextBox>(dialog, t => t.Name == "torrentPathTB").Text);
			Find<TextBox>(dialog, t => t.Name == "torrentPathTB").Text = folder;
			Find<CheckBox>(dialog, c => c.Name == "retrieveNewsPage2CB").Checked = false;
			Find<TextBox>(dialog, t => t.Name == "serverTB").Text = "127.0.0.1";
			Find<TextBox>(dialog, t => t.Name == "portTB").Text = port.ToString();
			Press(dialog, "OK");
		});
		Click("settingsMI_Click");
		Assert.Equal(folder, settings.pref.GetStringPreference("TorrentPath"));
		Assert.False(settings.pref.GetBoolPreference("GetNewsPage2OnStartUp", true));
		Assert.Equal(new Uri("http://127.0.0.1:" + port), form.sna.Proxy.Address);
		WebProxy defaultProxy = (WebProxy)WebRequest.DefaultWebProxy;
		// Port 1 breaks the default proxy, so the refresh below succeeds only if form.sna.Proxy,
		// the one set by the settings dialog, is used.
		WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 1);
		try
		{
			Click("refreshMirrorMI_Click");
		}
		finally
		{
			// Restored even when the refresh throws, so later tests still reach the host.
			WebRequest.DefaultWebProxy = defaultProxy;
		}
		Assert.Equal("Using Mirror: http://mirror1.example", Field<StatusBarPanel>("usingMirrorPanel").Text);

		OnDialog(dialog =>
		{
			Find<TextBox>(dialog, t => t.Name == "torrentPathTB").Text = "elsewhere";
			Press(dialog, "Close");
		});
		Click("settingsMI_Click");
		// Close is expected to discard the changed path and keep the one saved by OK.
		Assert.Equal(folder, new Preference().GetStringPreference("TorrentPath"));

		// Both proxy fields blank: no proxy from now on.
		OnDialog(dialog =>
		{
			Find<TextBox>(dialog, t => t.Name == "serverTB").Text = "";
			Find<TextBox>(dialog, t => t.Name == "portTB").Text = "";
			Press(dialog, "OK");
		});
		Click("settingsMI_Click");
		Assert.Null(form.sna.Proxy);
		// Blank fields are expected to store an empty server name, unlike the "null" stored for a
		// skipped proxy.
		Assert.Equal("", new Preference().GetStringPreference("ProxyServer"));

		// Settings missing from the file show blank fields on every opening.
		File.Delete(Path.Combine(StandIn.Dir, "SuprNovaXP.config"));
		// The second opening checks that whatever the first opening's reads stored still shows as
		// blank fields.
		for (int opening = 0; opening < 2; opening++)
		{
			SettingsForm blank = new SettingsForm(form);
			Assert.Equal("||", Find<TextBox>(blank, t => t.Name == "torrentPathTB").Text + "|" + Find<TextBox>(blank, t => t.Name == "serverTB").Text + "|" + Find<TextBox>(blank, t => t.Name == "portTB").Text);
		}
	}

	[Fact]
	public void AboutShowsProductNameAndVersion()
	{
		string shown = null;
		OnDialog(dialog =>
		{
			shown = dialog.Text + "|" + Find<Label>(dialog, l => true).Text;
			Press(dialog, "OK");
		});
		Click("aboutMI_Click");
		Assert.Equal("About SuprNovaXP|SuprNovaXP v1.0.0.0", shown);
	}

	[Fact]
	public void DonationReminderOnFirstStartAndEveryFiftieth()
	{
		// 0 and 50 are multiples of 50, so the reminder is expected for them; for 1 and 49 it is
		// not.
		foreach (int start in new[] { 0, 1, 49, 50 })
		{
			new Preference().SetIntPreference("DonationInt", start);
			bool shown = false;
			Timer answer = OnDialog(dialog =>
			{
				shown = dialog is DonatePlease;
				Press(dialog, "Close");
			});
			Call(form, "DoDonate");
			// Stopped so that a timer left waiting when no dialog opens cannot answer a later
			// dialog.
			answer.Stop();
			Assert.Equal(start % 50 == 0, shown);
			// The count is expected to go up by one on every call, whether or not the reminder was
			// shown.
			Assert.Equal(start + 1, new Preference().GetIntPreference("DonationInt", -1));
		}
	}

	[Fact]
	public void ExitSavesWindowForTheNextStart()
	{
		form.Show();
		// Waits for the start-up thread so it cannot overwrite the bounds set next.
		Wait(() => form.myThread != null && !form.myThread.IsAlive);
		form.Bounds = new Rectangle(20, 25, 640, 480);
		Click("exitMI_Click");
		form = new MainForm();
		Assert.Equal(new Rectangle(20, 25, 640, 480), form.Bounds);
		Assert.Equal(FormWindowState.Normal, form.WindowState);
		// The window state is expected to be saved as the text "Normal".
		Assert.Equal("Normal", new Preference().GetStringPreference("WindowState"));
	}
}

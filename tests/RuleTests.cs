/*
 * Checks the rules the user-facing tests depend on, each against a fresh settings file and a new
 * MainForm from AppTest. Preference, ListViewColumnSorter, TorrentListingCollection and
 * TorrentInfoForm are called directly. Parsing goes through form.sna, with its Mirror pointed at
 * the sample site served by the local host that StandIn starts.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ListViewSorter;
using SuprNovaXP;
using Xunit;

/// <summary>
/// The rules the user tasks rest on: settings, sorting, listings, parsing and the torrent reader.
/// </summary>
public class RuleTests : AppTest
{
	[Fact]
	public void PreferenceStoresDefaultsAndRoundTripsValues()
	{
		Preference pref = new Preference();
		// Reading a missing int is expected to store its default. That is why a second Preference
		// then returns 7 and not its own default of 9.
		Assert.Equal(7, pref.GetIntPreference("Missing", 7));
		Assert.Equal(7, new Preference().GetIntPreference("Missing", 9));
		Assert.True(pref.GetBoolPreference("MissingBool", true));
		Assert.True(new Preference().GetBoolPreference("MissingBool", false));
		Assert.Null(pref.GetStringPreference("MissingText"));
		// A missing string reads as null the first time, and the text "null" is stored, so a later
		// reader gets "null".
		Assert.Equal("null", new Preference().GetStringPreference("MissingText"));

		pref.SetBoolPreference("Flag", false);
		pref.SetIntPreference("Count", -42);
		pref.SetStringPreference("Text", "a <b> & c");
		pref.SetStringPreference("Broken", "12x");
		Preference reread = new Preference();
		Assert.False(reread.GetBoolPreference("Flag", true));
		Assert.Equal(-42, reread.GetIntPreference("Count", 0));
		Assert.Equal("a <b> & c", reread.GetStringPreference("Text"));
		// Text that is not a whole number is expected to read as 0 rather than the default of 5.
		Assert.Equal(0, reread.GetIntPreference("Broken", 5));
	}

	[Fact]
	public void SorterComparesTextWithoutCaseAndNoneKeepsOrder()
	{
		ListViewColumnSorter sorter = new ListViewColumnSorter();
		ListViewItem apple = new ListViewItem(new[] { "x", "apple" });
		ListViewItem banana = new ListViewItem(new[] { "x", "BANANA" });
		ListViewItem ten = new ListViewItem(new[] { "x", "10" });
		sorter.SortColumn = 1;
		// Order starts as SortOrder.None, the enum's zero value, so Compare returns 0 before any
		// order is set.
		Assert.Equal(0, sorter.Compare(apple, banana));
		sorter.Order = SortOrder.Ascending;
		Assert.True(sorter.Compare(apple, banana) < 0);
		// "10" and "apple" are not both integers, so they are compared as text without case, and
		// the digit sorts before the letter.
		Assert.True(sorter.Compare(ten, apple) < 0);
		sorter.Order = SortOrder.Descending;
		Assert.True(sorter.Compare(apple, banana) > 0);
	}

	[Fact]
	public void CollectionContainsListingWithSameTorrentFile()
	{
		TorrentListingCollection listings = new TorrentListingCollection();
		TorrentListing first = new TorrentListing();
		first.TorrentFile = "http://host/a.torrent";
		first.Name = "A";
		listings.Add(first);
		TorrentListing again = new TorrentListing();
		again.TorrentFile = "http://host/a.torrent";
		TorrentListing other = new TorrentListing();
		other.TorrentFile = "http://host/b.torrent";
		other.Name = "A";
		// The two listings share only TorrentFile, and that is enough for a match; the other
		// listing has the same Name but a different file, so it does not match.
		Assert.True(listings.Contains(again));
		Assert.False(listings.Contains(other));
	}

	[Fact]
	public void TorrentInfoReadsSingleFileTorrent()
	{
		// Written into StandIn.Dir, which AppTest set as TorrentPath, because TorrentInfoForm
		// opens the file from that folder. The info has no files list, so it takes the single-file
		// branch.
		File.WriteAllText(Path.Combine(StandIn.Dir, "one.torrent"), "d8:announce20:http://t.example/ann4:infod6:lengthi1048576e4:name7:one.iso6:pieces0:ee");
		using (TorrentInfoForm info = new TorrentInfoForm("one.torrent", "Apps - Linux", "One", "1", "2", "3", "ISO", "ann"))
		{
			Assert.Contains("Tracker: http://t.example/ann", Find<TextBox>(info, t => true).Text);
			ListViewItem file = Find<ListView>(info, l => true).Items.Cast<ListViewItem>().Single();
			Assert.Equal(new[] { "one.iso", "1048576" }, new[] { file.Text, file.SubItems[1].Text });
		}
	}

	[Fact]
	public void JSArrayKeepsQuotedCommasAndEmptyFieldsAfterTheFirstQuote()
	{
		// A quoted comma stays inside its field, and empty fields after the first quote are kept.
		Assert.Equal(new object[] { "a,b", "", "", "3" }, form.sna.ParseJSArray("['a,b',,'',3]").Cast<object>());
		// An empty field before any quote is expected to be dropped.
		Assert.Equal(new object[] { "1" }, form.sna.ParseJSArray("[,1]").Cast<object>());
		// A final empty quoted item is expected not to be returned.
		Assert.Equal(new object[] { "x", "y" }, form.sna.ParseJSArray("['x','y','']").Cast<object>());
	}

	[Fact]
	public void NewsListingsDecodeNamesAndMarkMissingRankAndLink()
	{
		form.sna.Mirror = "http://mirror1.example";
		form.sna.GetNewTorrents("page 1");
		TorrentListing[] listings = form.sna.Torrents.Cast<TorrentListing>().ToArray();
		Assert.Equal("Starship Tactics & Co", listings[0].Name);
		Assert.Equal("http://66.90.75.92/suprnova//torrents/starship_tactics.torrent", listings[0].TorrentFile);
		Assert.Equal(700, listings[0].Size);
		Assert.Equal("http://info.example/starship", listings[0].InfoLink);
		Assert.Equal("Kart Racer, Deluxe", listings[1].Name);
		Assert.Null(listings[1].InfoLink);
		Assert.Equal("Anonymous", listings[4].UserRank);
		Assert.Equal("", listings[4].Submitter);
	}

	[Fact]
	public void PagesAreSortedByTitleAndADuplicateTitleKeepsItsFirstFile()
	{
		form.sna.Mirror = "http://mirror1.example";
		// "PC Games" is expected to map to the first file listed under that title, even though the
		// title appears more than once.
		SortedList pages = form.sna.GetPages("games");
		Assert.Equal(new object[] { "Console Games", "PC Games" }, pages.Keys.Cast<object>());
		Assert.Equal("http://mirror1.example/list_torrents/games_pc.html", pages["PC Games"]);
	}

	[Fact]
	public void SettingsSkipEmptyPathAndProxyFieldsUnderTwoCharactersOrAPortNotANumber()
	{
		// "8" is under two characters and "8o8o" is not a number. In both cases the proxy is
		// expected to be skipped.
		foreach (string port in new[] { "8", "8o8o" })
		{
			SettingsForm settings = new SettingsForm(form);
			Find<TextBox>(settings, t => t.Name == "torrentPathTB").Text = "";
			Find<TextBox>(settings, t => t.Name == "serverTB").Text = "proxy.example";
			Find<TextBox>(settings, t => t.Name == "portTB").Text = port;
			Call(settings, "okButt_Click", settings, EventArgs.Empty);
			Assert.Equal(StandIn.Dir, new Preference().GetStringPreference("TorrentPath"));
			// "null" is what reading a missing string stores, so it shows that no proxy server was
			// saved.
			Assert.Equal("null", new Preference().GetStringPreference("ProxyServer"));
			Assert.Null(form.sna.Proxy);
		}
	}
}

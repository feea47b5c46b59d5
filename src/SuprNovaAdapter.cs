using System;
using System.Drawing;
using System.Collections;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SuprNovaXP
{
	public class SuprNovaAdapter
	{
		private MainForm _baseForm;
		private string _mirror;
		private TorrentListingCollection _tlc;
		private WebProxy _proxy;

		public string Mirror
		{
			get { return _mirror; }
			set { _mirror = value; }
		}

		public TorrentListingCollection Torrents
		{
			get { return _tlc; }
			set { _tlc = value; }
		}

		public WebProxy Proxy
		{
			get { return _proxy; }
			set { _proxy = value; }
		}

		public SuprNovaAdapter(MainForm baseForm)
		{
			_baseForm = baseForm;
			_tlc = new TorrentListingCollection();
		}
		
		/// <summary>
		/// Takes the mirror from the src of the frame named 'main' on the index page. If the frame
		/// marker is not found, IndexOf gives -1 and the next IndexOf throws, which leaves the menu
		/// item disabled.
		/// </summary>
		public string GetMirror()
		{
			_baseForm.refreshMirrorMI.Enabled = false;
			string pageSource = MakeWebRequest(new Uri("http://suprnova.org/index.php"), "GET", null, null, true);
			string frameSrc = "<frame name='main' src='";
			int startIndex = pageSource.IndexOf(frameSrc);
			int f1EndIndex = pageSource.IndexOf("' border=\"0\">", startIndex);
			int f1Length = f1EndIndex - (startIndex + frameSrc.Length);
			string result = pageSource.Substring(startIndex + frameSrc.Length, f1Length);
			_mirror = result;
			_baseForm.refreshMirrorMI.Enabled = true;
			return result;
		}
		
		/// <summary>
		/// Returns page title to file name plus ".html". The list is sorted by title, and a title
		/// seen twice keeps its first file, because SortedList.Add would throw on a duplicate key.
		/// </summary>
		public SortedList GetPages(string what)
		{
			SortedList pages = new SortedList();
			_baseForm.statusPanel.Text = "Status: Getting Remote Page List...";
			string pageSource = MakeWebRequest(new Uri(_mirror + "/list_torrents/" + what + ".html"), "GET", _mirror, null, true);
			
			int startofJavascriptIndex = 0;
			int startofFileNameIndex = 0;
			int startofTitleIndex = 0;

			// Each pass restarts the search at the previous title's end, so the scan only moves
			// forward.
			while(pageSource.IndexOf("JavaScript:showTbl('", startofTitleIndex) != -1)
			{
				// 20 is the length of "JavaScript:showTbl('". The file name runs from there to
				// "','", and the title runs from 3 past that to "')\"".
				startofJavascriptIndex = pageSource.IndexOf("JavaScript:showTbl('", startofTitleIndex) + 20;
				startofFileNameIndex = pageSource.IndexOf("','", startofJavascriptIndex);
				startofTitleIndex = pageSource.IndexOf("')\"", startofFileNameIndex);
				if(!pages.Contains(pageSource.Substring(startofFileNameIndex + 3, startofTitleIndex - (startofFileNameIndex + 3))))
				{
					pages.Add(pageSource.Substring(startofFileNameIndex + 3, startofTitleIndex - (startofFileNameIndex + 3)), pageSource.Substring(startofJavascriptIndex, startofFileNameIndex - startofJavascriptIndex) + ".html");
				}
			}
			return pages;
		}
		
		public void GetNewTorrents(string what)
		{
			_tlc.Clear();
			int DateStartIndex = 0;
			int DateEndIndex = 0;
			string rawrawLastUpdate = "";
			string rawLastUpdate = "";
			string LastUpdate = "";
			string updateTitle = "";
			string updatePageSource = "";

			// "none" leaves the collection cleared and fetches nothing. Any other unknown value
			// does the same.
			if(what == "none")
			{
				return;
			}
			if(what == "page 1" || what == "page 2" || what == "both")
			{
				if(what == "page 1")
				{
					_tlc.Clear();
					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Page 1)";
					updatePageSource = MakeWebRequest(new Uri(_mirror + "/list_news.html"), "GET", _mirror, null, true);
					// 23 is the length of "<div class='seperator'>", so the index lands just after
					// that tag. The first such div holds the heading for page 1.
					DateStartIndex = updatePageSource.IndexOf("<div class='seperator'>") + 23;
					DateEndIndex = updatePageSource.IndexOf("</div>", DateStartIndex);
					rawrawLastUpdate = updatePageSource.Substring(DateStartIndex, DateEndIndex - DateStartIndex);
					updateTitle = rawrawLastUpdate.Substring(0, rawrawLastUpdate.IndexOf(". "));
					// The heading is read as "<title>. <text> 20..". The title is what comes
					// before ". ", and the text runs up to " 20". A heading "T. Abcdef 20.." gives
					// LastUpdate "Abc. T". If ". " or " 20" is missing, Substring throws.
					rawLastUpdate = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(". ") + 2, rawrawLastUpdate.IndexOf(" 20") - rawrawLastUpdate.IndexOf(". ") - 2);
					string LastUpdateYear = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(" 20") + 1, 4);
					LastUpdate = rawLastUpdate.Substring(0, 3) + ". " + updateTitle;

					//SuprNova gives us the data on one line, not very easy to parse with regex directly so we have to do some processing
					updatePageSource = updatePageSource.Replace("\n", "");
					//insert newline at the beginning of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace("at2(", "\nat2([");
					//insert newline at the end of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace(");", "]);\n");
					// The raw page keeps all at2(...) calls on one line. Real newlines are removed
					// first, so the only line breaks are the ones inserted around each call. The
					// '[' and ']' added here turn the argument list into an array literal for
					// ParseJSArray. With the Multiline option, '.+' cannot cross those breaks, so
					// each match covers exactly one call.
					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Parsing Pages)";
					
					//create a regular expression that will do the matching for us...
					Regex r = new Regex(@"at2\((?<dataItem>\[.+\])\)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
					//create a match that does the regular expression match...
					Match m = r.Match(updatePageSource);
					//do the magic...
					_tlc.Clear();
					// Items are read by fixed position: 1 time, 5 category, 6 name, 7 file, 8
					// size, 9 seeds, 10 peers, 11 kind, 13 submitter, 14 rank and 15 info link. A
					// call with fewer than 15 items throws an index error.
					while(m.Success)
					{
						ArrayList theItems = ParseJSArray(m.Groups[1].Value);
						TorrentListing tl = new TorrentListing();
						// Each listing's time is prefixed with the page heading, e.g. "Abc. T"
						// plus " " plus the item's own time.
						tl.When = LastUpdate + " " + theItems[1].ToString().Replace("'", "");

						string currentCategory = theItems[5].ToString();
						// Parse out name of category
						currentCategory = currentCategory.Replace("'", "");
						currentCategory = currentCategory.Replace("&amp;", "&");
						tl.Category = currentCategory;

						string currentTorrent = theItems[6].ToString();
						// Replace necessary stuff
						currentTorrent = currentTorrent.Replace("'", "");
						currentTorrent = currentTorrent.Replace("&#039;", "'");
						currentTorrent = currentTorrent.Replace("&amp;", "&");
						currentTorrent = currentTorrent.Replace("&quot;", "'");
						currentTorrent = currentTorrent.Replace("&quot ;", "'");
						tl.Name = currentTorrent;		

						string currentSize = theItems[8].ToString();
						// Replace necessary stuff
						currentSize = currentSize.Replace("'", "");
						// Size must be a whole number once the quotes and " Mb" are removed.
						// int.Parse throws on decimals or on any other unit, and that ends the
						// whole parse.
						currentSize = currentSize.Replace(" Mb", "");
						tl.TorrentFile = "http://66.90.75.92/suprnova//torrents/" + theItems[7].ToString();
						tl.Size = int.Parse(currentSize);
						tl.Seeds = theItems[9].ToString();
						tl.Peers = theItems[10].ToString();
						tl.Kind = theItems[11].ToString().Replace("'", "");
						tl.Submitter = theItems[13].ToString().Replace("'", "");
						if(theItems.Count >= 16) 
						{
							// The info link is optional and is set only when the call has a 16th
							// item.
							tl.InfoLink = theItems[15].ToString().Replace("'", "");
						}
						// An empty rank after removing quotes is shown as "Anonymous".
						if(theItems[14].ToString().Replace("'", "") == "" || theItems[14].ToString().Replace("'", "") == null)
						{
							tl.UserRank = "Anonymous";
						}
						else
						{
							tl.UserRank = theItems[14].ToString().Replace("'", "");
						}
						// Listings are skipped when the collection's Contains already reports
						// them, so repeated entries across pages appear once.
						if(!_tlc.Contains(tl))
						{
							_tlc.Add(tl);
						}
						//look for another match...
						m = m.NextMatch();
					}
					return;
				}
				if(what == "page 2")
				{
					// Page 2 fetches the first news page again only to read its headings. The
					// second separator div, searched after the first one's end, supplies the
					// heading used for page-2 listings.
					string mainUpdatePageSource = MakeWebRequest(new Uri(_mirror + "/list_news.html"), "GET", _mirror, null, true);
					DateStartIndex = mainUpdatePageSource.IndexOf("<div class='seperator'>") + 23;
					DateEndIndex = mainUpdatePageSource.IndexOf("</div>", DateStartIndex);
					rawrawLastUpdate = mainUpdatePageSource.Substring(DateStartIndex, DateEndIndex - DateStartIndex);
					updateTitle = rawrawLastUpdate.Substring(0, rawrawLastUpdate.IndexOf(". "));
					rawLastUpdate = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(". ") + 2, rawrawLastUpdate.IndexOf(" 20") - rawrawLastUpdate.IndexOf(". ") - 2);
					string LastUpdateYear = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(" 20") + 1, 4);
					LastUpdate = rawLastUpdate.Substring(0, 3) + ". " + updateTitle;
					
					DateStartIndex = mainUpdatePageSource.IndexOf("<div class='seperator'>", DateEndIndex) + 23;
					DateEndIndex = mainUpdatePageSource.IndexOf("</div>", DateStartIndex);
					rawrawLastUpdate = mainUpdatePageSource.Substring(DateStartIndex, DateEndIndex - DateStartIndex);
					updateTitle = rawrawLastUpdate.Substring(0, rawrawLastUpdate.IndexOf(". "));
					rawLastUpdate = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(". ") + 2, rawrawLastUpdate.IndexOf(" 20") - rawrawLastUpdate.IndexOf(". ") - 2);
					string LastUpdateYear2 = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(" 20") + 1, 4);
					string LastUpdate2 = rawLastUpdate.Substring(0, 3) + ". " + updateTitle;

					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Page 2)";
					// This mode does not clear _tlc, so page-2 listings are added to whatever is
					// already loaded.
					updatePageSource = MakeWebRequest(new Uri(_mirror + "/list_news_1.html"), "GET", _mirror + "/list_news.html", null, true);
					//SuprNova gives us the data on one line, not very easy to parse with regex directly so we have to do some processing
					updatePageSource = updatePageSource.Replace("\n", "");
					//insert newline at the beginning of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace("at2(", "\nat2([");
					//insert newline at the end of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace(");", "]);\n");
					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Parsing Pages)";
					
					//create a regular expression that will do the matching for us...
					Regex r2 = new Regex(@"at2\((?<dataItem>\[.+\])\)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
					//create a match that does the regular expression match...
					Match m2 = r2.Match(updatePageSource);
					//do the magic...
					while(m2.Success)
					{
						ArrayList theItems2 = ParseJSArray(m2.Groups[1].Value);
						TorrentListing tl2 = new TorrentListing();
						tl2.When = LastUpdate2 + " " + theItems2[1].ToString().Replace("'", "");
						
						string currentCategory = theItems2[5].ToString();
						// Parse out name of category
						currentCategory = currentCategory.Replace("'", "");
						currentCategory = currentCategory.Replace("&amp;", "&");
						tl2.Category = currentCategory;

						string currentTorrent = theItems2[6].ToString();
						// Replace necessary stuff
						currentTorrent = currentTorrent.Replace("'", "");
						currentTorrent = currentTorrent.Replace("&#039;", "'");
						currentTorrent = currentTorrent.Replace("&amp;", "&");
						currentTorrent = currentTorrent.Replace("&quot;", "'");
						currentTorrent = currentTorrent.Replace("&quot ;", "'");
						tl2.Name = currentTorrent;

						string currentSize = theItems2[8].ToString();
						// Replace necessary stuff
						currentSize = currentSize.Replace("'", "");
						currentSize = currentSize.Replace(" Mb", "");
						tl2.TorrentFile = "http://66.90.75.92/suprnova//torrents/" + theItems2[7].ToString();
						tl2.Size = int.Parse(currentSize);
						tl2.Seeds = theItems2[9].ToString();
						tl2.Peers = theItems2[10].ToString();
						tl2.Kind = theItems2[11].ToString().Replace("'", "");
						tl2.Submitter = theItems2[13].ToString().Replace("'", "");
						if(theItems2.Count >= 16) {
							tl2.InfoLink = theItems2[15].ToString().Replace("'", "");
						}
						if(theItems2[14].ToString().Replace("'", "") == "" || theItems2[14].ToString().Replace("'", "") == null)
						{
							tl2.UserRank = "Anonymous";
						}
						else
						{
							tl2.UserRank = theItems2[14].ToString().Replace("'", "");
						}
						if(!_tlc.Contains(tl2))
						{
							_tlc.Add(tl2);
						}
						//look for another match...
						m2 = m2.NextMatch();
					}
					return;
				}
				// Parses page 1 exactly as the "page 1" branch does, then fetches and appends page
				// 2 into the same collection.
				if(what == "both")
				{
					_tlc.Clear();
					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Page 1)";
					updatePageSource = MakeWebRequest(new Uri(_mirror + "/list_news.html"), "GET", _mirror, null, true);
					DateStartIndex = updatePageSource.IndexOf("<div class='seperator'>") + 23;
					DateEndIndex = updatePageSource.IndexOf("</div>", DateStartIndex);
					rawrawLastUpdate = updatePageSource.Substring(DateStartIndex, DateEndIndex - DateStartIndex);
					updateTitle = rawrawLastUpdate.Substring(0, rawrawLastUpdate.IndexOf(". "));
					rawLastUpdate = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(". ") + 2, rawrawLastUpdate.IndexOf(" 20") - rawrawLastUpdate.IndexOf(". ") - 2);
					string LastUpdateYear = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(" 20") + 1, 4);
					LastUpdate = rawLastUpdate.Substring(0, 3) + ". " + updateTitle;

					//SuprNova gives us the data on one line, not very easy to parse with regex directly so we have to do some processing
					updatePageSource = updatePageSource.Replace("\n", "");
					//insert newline at the beginning of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace("at2(", "\nat2([");
					//insert newline at the end of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace(");", "]);\n");
					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Parsing Pages)";
					
					//create a regular expression that will do the matching for us...
					Regex r = new Regex(@"at2\((?<dataItem>\[.+\])\)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
					//create a match that does the regular expression match...
					Match m = r.Match(updatePageSource);
					//do the magic...
					_tlc.Clear();
					while(m.Success)
					{
						ArrayList theItems = ParseJSArray(m.Groups[1].Value);
						TorrentListing tl = new TorrentListing();
						tl.When = LastUpdate + " " + theItems[1].ToString().Replace("'", "");
						
						string currentCategory = theItems[5].ToString();
						// Parse out name of category
						currentCategory = currentCategory.Replace("'", "");
						currentCategory = currentCategory.Replace("&amp;", "&");
						tl.Category = currentCategory;

						string currentTorrent = theItems[6].ToString();
						// Replace necessary stuff
						currentTorrent = currentTorrent.Replace("'", "");
						currentTorrent = currentTorrent.Replace("&#039;", "'");
						currentTorrent = currentTorrent.Replace("&amp;", "&");
						currentTorrent = currentTorrent.Replace("&quot;", "'");
						currentTorrent = currentTorrent.Replace("&quot ;", "'");
						tl.Name = currentTorrent;

						string currentSize = theItems[8].ToString();
						// Replace necessary stuff
						currentSize = currentSize.Replace("'", "");
						currentSize = currentSize.Replace(" Mb", "");
						tl.TorrentFile = "http://66.90.75.92/suprnova//torrents/" + theItems[7].ToString();
						tl.Size = int.Parse(currentSize);
						tl.Seeds = theItems[9].ToString();
						tl.Peers = theItems[10].ToString();
						tl.Kind = theItems[11].ToString().Replace("'", "");
						tl.Submitter = theItems[13].ToString().Replace("'", "");
						if(theItems.Count >= 16) 
						{
							tl.InfoLink = theItems[15].ToString().Replace("'", "");
						}
						if(theItems[14].ToString().Replace("'", "") == "" || theItems[14].ToString().Replace("'", "") == null)
						{
							tl.UserRank = "Anonymous";
						}
						else
						{
							tl.UserRank = theItems[14].ToString().Replace("'", "");
						}
						if(!_tlc.Contains(tl))
						{
							_tlc.Add(tl);
						}
						//look for another match...
						m = m.NextMatch();
					}

					// Reads a second heading from the reformatted page-1 source, starting after
					// the first heading, for use on page-2 listings.
					DateStartIndex = updatePageSource.IndexOf("<div class='seperator'>", DateEndIndex) + 23;
					DateEndIndex = updatePageSource.IndexOf("</div>", DateStartIndex);
					rawrawLastUpdate = updatePageSource.Substring(DateStartIndex, DateEndIndex - DateStartIndex);
					updateTitle = rawrawLastUpdate.Substring(0, rawrawLastUpdate.IndexOf(". "));
					rawLastUpdate = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(". ") + 2, rawrawLastUpdate.IndexOf(" 20") - rawrawLastUpdate.IndexOf(". ") - 2);
					string LastUpdateYear22 = rawrawLastUpdate.Substring(rawrawLastUpdate.IndexOf(" 20") + 1, 4);
					string LastUpdate22 = rawLastUpdate.Substring(0, 3) + ". " + updateTitle;

					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Page 2)";
					updatePageSource = MakeWebRequest(new Uri(_mirror + "/list_news_1.html"), "GET", _mirror + "/list_news.html", null, true);
					//SuprNova gives us the data on one line, not very easy to parse with regex directly so we have to do some processing
					updatePageSource = updatePageSource.Replace("\n", "");
					//insert newline at the beginning of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace("at2(", "\nat2([");
					//insert newline at the end of each at2 line so we have more managable datums...
					updatePageSource = updatePageSource.Replace(");", "]);\n");
					_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Parsing Pages)";
					
					//create a regular expression that will do the matching for us...
					Regex r2 = new Regex(@"at2\((?<dataItem>\[.+\])\)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
					//create a match that does the regular expression match...
					Match m2 = r2.Match(updatePageSource);
					//do the magic...
					while(m2.Success)
					{
						ArrayList theItems2 = ParseJSArray(m2.Groups[1].Value);
						TorrentListing tl2 = new TorrentListing();
						tl2.When = LastUpdate22 + " " + theItems2[1].ToString().Replace("'", "");
						
						string currentCategory = theItems2[5].ToString();
						// Parse out name of category
						currentCategory = currentCategory.Replace("'", "");
						currentCategory = currentCategory.Replace("&amp;", "&");
						tl2.Category = currentCategory;

						string currentTorrent = theItems2[6].ToString();
						// Replace necessary stuff
						currentTorrent = currentTorrent.Replace("'", "");
						currentTorrent = currentTorrent.Replace("&#039;", "'");
						currentTorrent = currentTorrent.Replace("&amp;", "&");
						currentTorrent = currentTorrent.Replace("&quot;", "'");
						currentTorrent = currentTorrent.Replace("&quot ;", "'");
						tl2.Name = currentTorrent;

						string currentSize = theItems2[8].ToString();
						// Replace necessary stuff
						currentSize = currentSize.Replace("'", "");
						currentSize = currentSize.Replace(" Mb", "");
						tl2.TorrentFile = "http://66.90.75.92/suprnova//torrents/" + theItems2[7].ToString();
						tl2.Size = int.Parse(currentSize);
						tl2.Seeds = theItems2[9].ToString();
						tl2.Peers = theItems2[10].ToString();
						tl2.Kind = theItems2[11].ToString().Replace("'", "");
						tl2.Submitter = theItems2[13].ToString().Replace("'", "");
						if(theItems2.Count >= 16) {
							tl2.InfoLink = theItems2[15].ToString().Replace("'", "");
						}
						if(theItems2[14].ToString().Replace("'", "") == "" || theItems2[14].ToString().Replace("'", "") == null)
						{
							tl2.UserRank = "Anonymous";
						}
						else
						{
							tl2.UserRank = theItems2[14].ToString().Replace("'", "");
						}
						if(!_tlc.Contains(tl2))
						{
							_tlc.Add(tl2);
						}
						//look for another match...
						m2 = m2.NextMatch();
					}
				}
			}
		}

		/// <summary>
		/// Downloads every page in list order into one string, then parses it once. Each value in
		/// pages must be an absolute URL.
		/// </summary>
		public void GetTorrents(SortedList pages)
		{
			_tlc.Clear();
			string updatePageSource = "";
			for(int i = 0; i < pages.Count; i++)
			{
				_baseForm.statusPanel.Text = "Status: Getting Remote Page... (" + pages.GetKey(i).ToString().Replace("&amp;", "&").Replace("&#039;", "'") + ") (" + (i + 1) + " of " + pages.Count + ")";
				updatePageSource += MakeWebRequest(new Uri(pages.GetByIndex(i).ToString()), "GET", _mirror, null, true);
			}
			//SuprNova gives us the data on one line, not very easy to parse with regex directly so we have to do some processing
			updatePageSource = updatePageSource.Replace("\n", "");
			//insert newline at the beginning of each at2 line so we have more managable datums...
			updatePageSource = updatePageSource.Replace("at2(", "\nat2([");
			//insert newline at the end of each at2 line so we have more managable datums...
			updatePageSource = updatePageSource.Replace(");", "]);\n");
			_baseForm.statusPanel.Text = "Status: Getting Remote Torrent List... (Parsing Pages)";
					
			//create a regular expression that will do the matching for us...
			Regex r = new Regex(@"at2\((?<dataItem>\[.+\])\)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			//create a match that does the regular expression match...
			Match m = r.Match(updatePageSource);
			//do the magic...
			while(m.Success)
			{
				ArrayList theItems = ParseJSArray(m.Groups[1].Value);
				TorrentListing tl = new TorrentListing();
				string currentDate = theItems[1].ToString();
				//format date
				string currentDate1 = currentDate.Replace("'", "");
				// The item date is read as two-digit day, one separator, two-digit month. "05/03"
				// becomes "Mar. 05". A month outside 1 to 12 keeps its digits, and non-digits make
				// int.Parse throw.
				string currentDateDay = currentDate1.Substring(0, 2); //dd
				string currentDateMonth = currentDate1.Substring(3, 2); //MM
				switch(int.Parse(currentDateMonth))
				{
					case 1:
						currentDateMonth = "Jan. ";
						break;
					case 2:
						currentDateMonth = "Feb. ";
						break;
					case 3:
						currentDateMonth = "Mar. ";
						break;
					case 4:
						currentDateMonth = "Apr. ";
						break;
					case 5:
						currentDateMonth = "May ";
						break;
					case 6:
						currentDateMonth = "Jun. ";
						break;
					case 7:
						currentDateMonth = "Jul. ";
						break;
					case 8:
						currentDateMonth = "Aug. ";
						break;
					case 9:
						currentDateMonth = "Sep. ";
						break;
					case 10:
						currentDateMonth = "Oct. ";
						break;
					case 11:
						currentDateMonth = "Nov. ";
						break;
					case 12:
						currentDateMonth = "Dec. ";
						break;
				}
				currentDate = currentDateMonth + currentDateDay;
				tl.When = currentDate;
						
				string currentCategory = theItems[5].ToString();
				// Parse out name of category
				currentCategory = currentCategory.Replace("'", "");
				currentCategory = currentCategory.Replace("&amp;", "&");
				tl.Category = currentCategory;

				string currentTorrent = theItems[6].ToString();
				// Replace necessary stuff
				currentTorrent = currentTorrent.Replace("'", "");
				currentTorrent = currentTorrent.Replace("&#039;", "'");
				currentTorrent = currentTorrent.Replace("&amp;", "&");
				currentTorrent = currentTorrent.Replace("&quot;", "'");
				tl.Name = currentTorrent;

				string currentSize = theItems[8].ToString();
				// Replace necessary stuff
				currentSize = currentSize.Replace("'", "");
				currentSize = currentSize.Replace(" Mb", "");
				tl.TorrentFile = "http://66.90.75.92/suprnova//torrents/" + theItems[7].ToString();
				tl.Size = int.Parse(currentSize);
				tl.Seeds = theItems[9].ToString();
				tl.Peers = theItems[10].ToString();
				tl.Kind = theItems[11].ToString().Replace("'", "");
				tl.Submitter = theItems[13].ToString().Replace("'", "");
				if(theItems.Count >= 16) {
					tl.InfoLink = theItems[15].ToString().Replace("'", "");
				}
				if(theItems[14].ToString().Replace("'", "") == "" || theItems[14].ToString().Replace("'", "") == null)
				{
					tl.UserRank = "Anonymous";
				}
				else
				{
					tl.UserRank = theItems[14].ToString().Replace("'", "");
				}
				if(!_tlc.Contains(tl))
				{
					_tlc.Add(tl);
				}
				//look for another match...
				m = m.NextMatch();
			}
		}
		
		/// <summary>
		/// Any exception is swallowed and an empty string is returned, so callers see failure only
		/// as "". The menu item is disabled for the duration of the call.
		/// </summary>
		public string MakeWebRequest(Uri location, string method, string referrer, string postData, bool allowAutoRedirect)
		{
			_baseForm.refreshMirrorMI.Enabled = false;
			string ReturnedData = "";
			StringWriter sw = null;
			Stream objStream = null;
			StreamReader srResponse = null;
			WebResponse myWebResponse = null;
			string indexSource = "";
			try
			{
				WebRequest webReq = WebRequest.Create(location);
				// Add specific proxy info if needed
				if(_proxy != null) {
					webReq.Proxy = _proxy;
				}
				WebHeaderCollection newHeaders = new WebHeaderCollection();
				newHeaders.Add("User-Agent: Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US; rv:1.7) Gecko/20040614 Firefox/0.8");
				if(webReq != null)
				{
					myWebResponse = webReq.GetResponse();
					// The list shrinks by 24 pixels to make room for progress. The finally block
					// grows it back only when a response exists, which keeps the two changes
					// paired.
					_baseForm.listView1.Size = new Size(_baseForm.listView1.Size.Width, _baseForm.listView1.Size.Height - 24);
					if(myWebResponse != null)
					{
						objStream = myWebResponse.GetResponseStream();
						srResponse = new StreamReader(objStream);
						sw = new StringWriter();
						_baseForm.progressBar1.Minimum = 0;
						// Is this main index?
						if(location.ToString().IndexOf("suprnova.org/index.php") != -1) {
							indexSource = srResponse.ReadToEnd();
							_baseForm.progressBar1.Maximum = 100;
							return indexSource;
						}
						else
						{
							long contentLength = myWebResponse.ContentLength;
							// An unknown length (-1) clamps to 0, and a huge one clamps to
							// int.MaxValue, so the value can always be used as a progress maximum.
							int expectedLength = (int)Math.Max(0L, Math.Min(int.MaxValue, contentLength));
							_baseForm.progressBar1.Maximum = expectedLength;
							_baseForm.progressBar1.Value = 0;
							// The division is done in integers before rounding, so 5000 bytes
							// shows as 4K.
							double tSize = Math.Round((double)(expectedLength / 1024));
							_baseForm.whatOfWhatLabel.Text = " ( 0 of " + tSize + "K)";
							char[] chars = new char[4096];
							while(true)
							{
								// Read counts characters, not bytes, so progress is approximate.
								// The clamp keeps Value within Maximum. The final read of 0 writes
								// nothing and ends the loop.
								int i = srResponse.Read(chars, 0, chars.Length);
								sw.Write(chars, 0, i);
								_baseForm.progressBar1.Value = (int)Math.Min(_baseForm.progressBar1.Maximum, (long)_baseForm.progressBar1.Value + i);
								_baseForm.whatOfWhatLabel.Text = " ( " + Math.Round((double)(_baseForm.progressBar1.Value / 1024)) + "K of " + tSize + "K)";
								if(i <= 0)
								{
									break;
								}
							}
						}
						ReturnedData = sw.ToString();
						srResponse.Close();
						objStream.Close();
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				if(myWebResponse != null)
				{
					_baseForm.whatOfWhatLabel.Text = "";
					_baseForm.listView1.Size = new Size(_baseForm.listView1.Size.Width, _baseForm.listView1.Size.Height + 24);
					myWebResponse.Close();
				}
			}
			_baseForm.refreshMirrorMI.Enabled = true;
			return ReturnedData;
		}

		// Parse javascript arrays into C# ArrayLists
		// outReturnOffset receives the position where parsing stopped
		public ArrayList ParseJSArrayRecurse(string input, ref int outReturnOffset)
		{
			// Set up expandable array to add/append
			ArrayList returnValue = new ArrayList();
			// Are we inside a quoted value?
			bool quoted = false;
			// Store temporary array values
			string arrayValue = "";
			char quoteType = ' ';
			// Iterate input
			for(int pos = 1; pos < input.Length; pos++) 
			{
				// Only single quotes delimit strings. While inside one, brackets and commas are
				// kept as text, so "['x,y']" gives the single value "x,y".
				switch(input[pos])
				{
					case '[':
						// are we doing a quoted value?
						if(!quoted) 
						{
							// An unquoted '[' adds the current outReturnOffset to pos. From
							// ParseJSArray that offset is 0, so the bracket is only skipped.
							pos += outReturnOffset;
							quoteType = ']';
						}
						else
						{
							arrayValue += "[";
						}
						break;
						
					// An unquoted ']' ends the array. A pending value is added only if non-empty,
					// so a trailing "" is dropped. The stop position goes back through
					// outReturnOffset.
					case ']':
						// are we doing a quoted value?
						if(!quoted) 
						{
							// No, lets finish up and return
							if(arrayValue != "") 
							{
								returnValue.Add(arrayValue);
							}
							outReturnOffset = pos;
							return returnValue;
						}
						else
						{
							arrayValue += "]";
						}
						break;
						
					// Quotes are never copied into a value. After the first opening quote
					// quoteType becomes '"', and from then on empty fields count as values.
					case '\'':
						// Delineating quote start/finish?
						if(quoted)
						{
							quoted = false;
						}
						else
						{
							quoted = true;
							quoteType = '"';
						}
						// do not add
						break;

					// An empty unquoted field adds "" only once a quote has been seen. So "[,1]"
					// gives just "1", while "['a',,1]" gives "a", "", "1". Later index positions
					// depend on this.
					case ',': // split on this character
						// are we doing a quoted value?
						if(!quoted) 
						{
							// Add final array value
							if(arrayValue != "") 
							{
								returnValue.Add(arrayValue);
								arrayValue = "";
							}
							else
							{
								if(quoteType == '"') 
								{
									returnValue.Add("");
								}
							}
						}
						else
						{
							// no, add it
							arrayValue += ",";
						}
						break;

					// A backslash is kept only when it is followed by another, and then only one
					// is appended. A lone backslash is dropped and the next character is read
					// normally.
					case '\\':
						// Make sure we're not escaped in ourselves
						if (pos < (input.Length - 1) && input[pos + 1] == '\\')
						{
							// Ok were escaped. Append whatever though so it gets skipped over
							arrayValue += '\\';
							quoteType = '\\';
						}
						break;

					default:
						// append everything else
						arrayValue += input[pos];
						break;
				}
			}
			// This is reached only if no unquoted ']' was found. Whatever is left in arrayValue is
			// then discarded.
			return returnValue;
		}

		/// <summary>
		/// Entry point for a bracketed item list such as the dataItem group, which includes its own
		/// '[' and ']'.
		/// </summary>
		public ArrayList ParseJSArray(string input)
		{
			int notImportant = 0;
			return ParseJSArrayRecurse(input, ref notImportant);
		}
	}
}

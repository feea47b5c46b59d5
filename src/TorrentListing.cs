/*
 * Holds one listing's fields as plain get/set properties with no checks, so any of them may stay
 * null. Size is the only number; every other field is kept as text.
 */
using System;

namespace SuprNovaXP
{
	/// <summary>
	/// One torrent as the index site lists it.
	/// </summary>
	public class TorrentListing
	{
		private string _when;
		private string _category;
		private string _name;
		private string _torrentFile;
		/// <summary>
		/// An int, unlike Seeds and Peers; the news test expects 700 for the first listing.
		/// </summary>
		private int _size;
		private string _seeds;
		private string _peers;
		private string _kind;
		/// <summary>
		/// The news test expects an empty string here when the listing names no submitter, and
		/// UserRank "Anonymous" for that listing.
		/// </summary>
		private string _submitter;
		private string _userRank;
		/// <summary>
		/// The news test expects null when a listing has no info link.
		/// </summary>
		private string _infoLink;

		public string When
		{
			get { return _when; }
			set { _when = value; }
		}

		public string Category
		{
			get { return _category; }
			set { _category = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Serves as the listing's identity: TorrentListingCollection.Contains treats two listings
		/// with equal TorrentFile as the same, whatever their other fields.
		/// </summary>
		public string TorrentFile
		{
			get { return _torrentFile; }
			set { _torrentFile = value; }
		}

		public int Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public string Seeds
		{
			get { return _seeds; }
			set { _seeds = value; }
		}

		public string Peers
		{
			get { return _peers; }
			set { _peers = value; }
		}

		public string Kind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		public string Submitter
		{
			get { return _submitter; }
			set { _submitter = value; }
		}

		public string UserRank
		{
			get { return _userRank; }
			set { _userRank = value; }
		}

		public string InfoLink
		{
			get { return _infoLink; }
			set { _infoLink = value; }
		}
	}
}

using System;
using System.Collections;

namespace SuprNovaXP
{
	/// <summary>
	/// The listings of one update. Two listings with the same TorrentFile count as the same.
	/// </summary>
	public class TorrentListingCollection : CollectionBase
	{
		public int Add(TorrentListing listing)
		{
			return List.Add(listing);
		}

		public bool Contains(TorrentListing listing)
		{
			foreach(TorrentListing tl in List)
			{
				if(tl.TorrentFile == listing.TorrentFile)
				{
					return true;
				}
			}
			return false;
		}
	}
}

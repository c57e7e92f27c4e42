namespace Telerik.Rss.Data
{
	using Nolics.ORMapper.Base;
	
	/// <summary>
	/// Query over feeds; it adds no filters of its own.
	/// </summary>
	public class RssFeeds : Query<RssFeed>
	{

		public RssFeeds()
		{
		}
	}
}

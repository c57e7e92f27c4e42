/*
 * Query over RssChannelSettings rows; adds nothing to the base Query.
 */
namespace Telerik.Rss.Data
{
	using Nolics.ORMapper.Base;
	using Telerik.DataAccess.CustomTypes;
	using Telerik.Utilities;
	
	public class SettingsQuery : Query<RssChannelSettings>
	{

		public SettingsQuery()
		{
		}
	}
}

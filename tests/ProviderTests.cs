/*
 * Exercises the SQLite-backed RSS provider end to end, as the host would drive it. Each test makes
 * its own Database folder, starts providers on it, acts through one and reads back through another
 * instance started on the same file. Small helpers build unsaved channels from "key=value"
 * strings, save feeds with URLs derived from their names, and flatten settings or item lists into
 * plain arrays so that results compare with Assert.Equal. Database.Count checks what actually
 * reached the tables. That is how the tests see that settings rows go with their channels and that
 * failed or cancelled writes leave nothing behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Nolics.ORMapper.Base;
using Telerik;
using Telerik.Caching;
using Telerik.Rss;
using Telerik.Rss.Data;
using Xunit;

public class ProviderTests
{
    /// <summary>
    /// Passed as the list of new or removed channels when a save should add or drop none.
    /// </summary>
    private static readonly IRssChannel[] None = new IRssChannel[0];

    /// <summary>
    /// The channel is only created, not saved; the caller saves it or hands it to SaveFeed. Each
    /// setting is split at '=' into a key and a value, so "ItemUrl=~/item" sets Settings["ItemUrl"]
    /// to "~/item", and a repeated key keeps the last value.
    /// </summary>
    private static RssChannel Channel(DefaultServiceProvider provider, string name, params string[] settings)
    {
        RssChannel channel = (RssChannel)provider.CreateRssChannel();
        channel.Name = name;
        foreach (string setting in settings)
        {
            channel.Settings[setting.Split('=')[0]] = setting.Split('=')[1];
        }
        return channel;
    }

    /// <summary>
    /// Url and ChannelUrl come from the name: "News" gives "~/News" and "~/News/rss". The
    /// description stays null, and all the given channels are saved as new ones.
    /// </summary>
    private static RssFeed SaveFeed(DefaultServiceProvider provider, string name, params IRssChannel[] channels)
    {
        RssFeed feed = (RssFeed)provider.CreateRssFeed(name, null, "~/" + name, "~/" + name + "/rss");
        provider.SaveRssFeed(feed, channels, None);
        return feed;
    }

    /// <summary>
    /// Orders the settings by key so that dictionary order never matters; {ItemUrl: ~/item,
    /// ItemCount: 9} becomes ["ItemCount=9", "ItemUrl=~/item"].
    /// </summary>
    private static string[] Sorted(IDictionary<string, string> settings)
    {
        return settings.OrderBy(s => s.Key).Select(s => s.Key + "=" + s.Value).ToArray();
    }

    /// <summary>
    /// Anything that is not an RssFeed is cast to RssChannel, so this takes feed lists or channel
    /// lists but throws on any other item.
    /// </summary>
    private static string[] Names(IEnumerable items)
    {
        return items.Cast<object>().Select(i => i is RssFeed ? ((RssFeed)i).Name : ((RssChannel)i).Name).ToArray();
    }

    [Fact]
    public void Start_CreatesTheSchemaStoresTheVersionGloballyAndTakesTheDefaults()
    {
        Database db = new Database();
        // Database.Start replaces only a null name with its generated "RssN" name, so an empty
        // name reaches Initialize as it is, and the provider is expected to take its default name.
        DefaultServiceProvider provider = db.Start(name: "");

        Assert.Equal("DefaultRssServiceProvider", provider.Name);
        Assert.Equal("RSS data provider implementation.", provider.Description);
        Assert.Equal("/", provider.Application);
        // Count appends its argument after "from ", so this runs "select count(*) from
        // sqlite_master where type = 'table'" and expects four tables after the first start.
        Assert.Equal(4, db.Count("sqlite_master where type = 'table'"));
        DefaultServiceProvider other = db.Start("/news");
        Assert.Equal("/news", other.Application);
        // Read with global set, through a provider of another application, so the version written
        // by the first start must sit in the global scope.
        Assert.Equal("1850", other.GetVariable("SchemaVersion", true));
    }

    [Fact]
    public void Start_OnAnOlderSchema_Runs1850UpgradeOnce()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssChannel channel = Channel(provider, "Blogs Channel", "NewsProvider=News", "SingleNewsUrl=~/item", "SelectedCategories=a", "Other=o");
        channel.SettingsControl = "Telerik.Blogs.WebControls.RssSettingsControl, Telerik.Blogs";
        provider.SaveRssChannel(channel);
        // Setting the stored version back makes the next start treat the file as an older schema
        // and upgrade it.
        provider.SetVariable("SchemaVersion", "1800", true);

        DefaultServiceProvider upgraded = db.Start();
        RssChannel read = (RssChannel)upgraded.GetRssChannel(channel.ID);
        // Expected renames are NewsProvider to ProviderName, SingleNewsUrl to ItemUrl and
        // SelectedCategories to FilterExpr. A key the upgrade does not know, such as Other, is
        // kept as it is, and the settings control type gains a ".Rss" segment.
        Assert.Equal(new[] { "FilterExpr=a", "ItemUrl=~/item", "Other=o", "ProviderName=News" }, Sorted(read.Settings));
        Assert.Equal("Telerik.Blogs.WebControls.Rss.RssSettingsControl, Telerik.Blogs", read.SettingsControl);
        Assert.Equal("1850", upgraded.GetVariable("SchemaVersion", true));

        // Saved after the upgrade and read by yet another start. Its old-style key must survive,
        // which shows the upgrade does not run again once the version reads 1850.
        RssChannel later = Channel(upgraded, "Blogs Channel", "NewsProvider=News");
        upgraded.SaveRssChannel(later);
        Assert.Equal(new[] { "NewsProvider=News" }, Sorted(db.Start().GetRssChannel(later.ID).Settings));
    }

    [Fact]
    public void Start_UntilBlKeysUpdated_MigratesTheLegacyKeys()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssChannel channel = Channel(provider, "Blogs", "1_BlogProvider=Blogs", "2_SelectedBlogs=b1", "3_Other=o", "4_PostUrl=~/post",
            "5_ItemCount=5", "6_SyndicationType=Rss", "7_SummaryLength=100");
        provider.SaveRssChannel(channel);
        // Set without global, so the flag belongs to this provider's application; "False" makes
        // the next start migrate.
        provider.SetVariable("BlKeysUpdated", "False");

        DefaultServiceProvider migrated = db.Start();
        Assert.Equal("True", migrated.GetVariable("BlKeysUpdated"));
        // Only the known numbered keys lose their prefix or get new names. 1_BlogProvider becomes
        // ProviderName, 2_SelectedBlogs becomes ParentIDs and 4_PostUrl becomes ItemUrl.
        // 5_ItemCount and 6_SyndicationType keep their bare names, and 7_SummaryLength=100 becomes
        // SummarySettings=None. 3_Other stays unchanged.
        Assert.Equal(new[] { "3_Other=o", "ItemCount=5", "ItemUrl=~/post", "ParentIDs=b1", "ProviderName=Blogs", "SummarySettings=None", "SyndicationType=Rss" },
            Sorted(migrated.GetRssChannel(channel.ID).Settings));

        // With the flag now "True", a later start must leave a new numbered key alone.
        RssChannel later = Channel(migrated, "Blogs", "1_BlogProvider=Blogs");
        migrated.SaveRssChannel(later);
        Assert.Equal(new[] { "1_BlogProvider=Blogs" }, Sorted(db.Start().GetRssChannel(later.ID).Settings));
    }

    [Fact]
    public void Variables_AreKeptPerApplicationAndGlobally()
    {
        Database db = new Database();
        DefaultServiceProvider blog = db.Start("/blog");
        DefaultServiceProvider news = db.Start("/news");
        blog.SetVariable("Color", "red");
        news.SetVariable("Color", "blue");
        blog.SetVariable("Color", "green");
        news.SetVariable("Shared", "yes", true);

        // Fresh providers on the same applications read the values through the database. The last
        // write per application wins (red, then green, gives green), and /news keeps its own blue.
        DefaultServiceProvider reader = db.Start("/blog");
        Assert.Equal("green", reader.GetVariable("Color"));
        Assert.Equal("blue", db.Start("/news").GetVariable("Color"));
        Assert.Equal("yes", reader.GetVariable("Shared", true));
        // A variable missing from the scope asked for reads as an empty string, not null. Shared
        // exists only globally, and Color only per application.
        Assert.Equal("", reader.GetVariable("Shared"));
        Assert.Equal("", reader.GetVariable("Color", true));
    }

    [Fact]
    public void CreateRssFeed_GivesAnRss20FeedOfTheApplicationOwnedByTheCurrentUser()
    {
        // The owner is expected to be the name of the thread's current principal identity at the
        // time the feed is created.
        Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("alice"), null);
        Database db = new Database();
        DefaultServiceProvider provider = db.Start("/blog");
        IRssFeed feed = provider.CreateRssFeed("News", "All news", "~/news", "~/news/rss");
        provider.SaveRssFeed(feed, None, None);

        RssFeed read = (RssFeed)db.Start("/blog").GetFeed(((RssFeed)feed).ID);
        Assert.Equal(new object[] { "News", "All news", "~/news", "~/news/rss", RssVersion.V20, "/blog", "alice" },
            new object[] { read.Name, read.Description, read.Url, read.ChannelUrl, read.RssVersion, read.Application, read.Owner });
    }

    [Fact]
    public void SaveRssFeed_CreatesANewFeedWithItsChannels_AndUpdatesALoadedOne()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssFeed feed = (RssFeed)provider.CreateRssFeed("News", null, "~/news", "~/news/rss");
        feed.CacheSettings = new CacheSettings(60, true);
        // Sets a lower bound one second before the save; DateCreated and DateModified must fall
        // between it and the moment of the read.
        DateTime before = DateTime.Now.AddSeconds(-1);
        provider.SaveRssFeed(feed, new IRssChannel[] { Channel(provider, "Posts", "ItemCount=5") }, None);

        DefaultServiceProvider second = db.Start();
        RssFeed read = (RssFeed)second.GetFeed(feed.ID);
        Assert.Equal(60, read.CacheSettings.Duration);
        Assert.True(read.CacheSettings.SlidingExpiration);
        Assert.InRange(read.DateCreated, before, DateTime.Now);
        Assert.InRange(read.DateModified, before, DateTime.Now);
        Assert.Equal(new[] { "ItemCount=5" }, Sorted(Assert.Single(read.Channels).Settings));

        read.Name = "World";
        // Changes the loaded feed and saves it through the provider that loaded it, with no
        // channel lists. The name must change, DateCreated must be kept and the existing channel
        // must not be dropped.
        second.SaveRssFeed(read, None, None);
        RssFeed updated = (RssFeed)db.Start().GetFeed(feed.ID);
        Assert.Equal("World", updated.Name);
        Assert.Equal(read.DateCreated, updated.DateCreated);
        Assert.Single(updated.Channels);
    }

    [Fact]
    public void SaveRssFeed_DeletesTheRemovedChannelsWithTheirSettings()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssFeed feed = SaveFeed(provider, "News", Channel(provider, "A", "ItemCount=1"), Channel(provider, "B", "ItemCount=2"));

        DefaultServiceProvider second = db.Start();
        RssFeed loaded = (RssFeed)second.GetFeed(feed.ID);
        IRssChannel removed = loaded.Channels.Single(c => c.Name == "A");
        // Of A and B, each with one setting, A is removed and C, which has no settings, is added,
        // so exactly one settings row, B's, is left.
        second.SaveRssFeed(loaded, new IRssChannel[] { Channel(second, "C") }, new[] { removed });

        Assert.Equal(new[] { "B", "C" }, Names(db.Start().GetFeed(feed.ID).Channels).OrderBy(n => n));
        Assert.Equal(1, db.Count("sf_RssChannelsSettings"));
    }

    /// <summary>
    /// An IRssFeed that is not the provider's RssFeed type; the expected error message names its
    /// short type name.
    /// </summary>
    private class PlainFeed : IRssFeed
    {
        public IList Channels
        {
            get { return null; }
        }
    }

    [Fact]
    public void SaveRssFeed_RefusesNullUnmappedForeignAndOverlongFeeds()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        Assert.Throws<ArgumentNullException>(() => provider.SaveRssFeed(null, None, None));
        Assert.Equal("Type PlainFeed is not supported!", Assert.Throws<NotSupportedException>(() => provider.SaveRssFeed(new PlainFeed(), None, None)).Message);

        DefaultServiceProvider other = db.Start();
        RssFeed foreign = SaveFeed(other, "Foreign");
        // The feed was saved by another provider instance on the same file and application, and
        // saving it through this one is refused.
        Assert.Equal("Item belongs to another provider!", Assert.Throws<InvalidOperationException>(() => provider.SaveRssFeed(foreign, None, None)).Message);

        IRssFeed overlong = provider.CreateRssFeed(new string('n', 101), null, "~/n", "~/n/rss");
        // A 101-character name is expected to be too long. Its channel must not be written either,
        // so the counts show only the Foreign feed and no channel or settings rows.
        Assert.Throws<LengthException>(() => provider.SaveRssFeed(overlong, new IRssChannel[] { Channel(provider, "A", "ItemCount=1") }, None));
        Assert.Equal(new long[] { 1, 0, 0 }, new[] { db.Count("sf_RssFeeds"), db.Count("sf_RssChannels"), db.Count("sf_RssChannelsSettings") });
        // The provider still saves after the failed save, which gives two feeds.
        SaveFeed(provider, "Valid");
        Assert.Equal(2, db.Count("sf_RssFeeds"));
    }

    [Fact]
    public void GetAllFeeds_ListsTheApplicationsFeedsByNameOrBySortExpression()
    {
        Database db = new Database();
        DefaultServiceProvider blog = db.Start("/blog");
        SaveFeed(blog, "b");
        SaveFeed(blog, "c");
        SaveFeed(blog, "a");
        // The /news feed z must not show up for /blog. Without a sort expression the feeds come
        // back ordered by name, not in save order (b, c, a).
        SaveFeed(db.Start("/news"), "z");

        DefaultServiceProvider reader = db.Start("/blog");
        Assert.Equal(new[] { "a", "b", "c" }, Names(reader.GetAllFeeds()));
        // The sort expression is passed as given; "Name DESC" reverses the order.
        Assert.Equal(new[] { "c", "b", "a" }, Names(reader.GetAllFeeds("Name DESC")));
    }

    [Fact]
    public void GetFeed_GivesTheFeedWithItsChannels()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssFeed feed = SaveFeed(provider, "News", Channel(provider, "A"), Channel(provider, "B"));

        DefaultServiceProvider reader = db.Start();
        Assert.Equal(new[] { "A", "B" }, Names(reader.GetFeed(feed.ID).Channels).OrderBy(n => n));
        // An empty ID and an unknown ID both give null rather than an exception.
        Assert.Null(reader.GetFeed(Guid.Empty));
        Assert.Null(reader.GetFeed(Guid.NewGuid()));

        // A request on another thread commits its own changes only, not a feed this one has loaded and changed.
        ((RssFeed)reader.GetFeed(feed.ID)).Name = "Draft";
        Thread request = new Thread(() => reader.SetVariable("Seen", "yes"));
        request.Start();
        request.Join();
        // Counts the rows still named News; a count of one means the other thread's SetVariable
        // did not write the Draft name set on this thread.
        Assert.Equal(1, db.Count("sf_RssFeeds where Name = 'News'"));
    }

    [Fact]
    public void DeleteFeed_DeletesTheFeedItsChannelsAndTheirSettings()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        // A has two settings and B has one. Kept's channel C has one setting, which after the
        // delete must be the only channel and settings row left.
        RssFeed feed = SaveFeed(provider, "News", Channel(provider, "A", "ItemCount=1", "ItemUrl=~/a"), Channel(provider, "B", "ItemCount=2"));
        SaveFeed(provider, "Kept", Channel(provider, "C", "ItemCount=3"));

        db.Start().DeleteFeed(feed.ID);
        // Deleting an ID that does not exist is expected to pass without an error.
        db.Start().DeleteFeed(Guid.NewGuid());

        Assert.Null(db.Start().GetFeed(feed.ID));
        Assert.Equal(new long[] { 1, 1, 1 }, new[] { db.Count("sf_RssFeeds"), db.Count("sf_RssChannels"), db.Count("sf_RssChannelsSettings") });
        ArgumentException empty = Assert.Throws<ArgumentException>(() => provider.DeleteFeed(Guid.Empty));
        // StartsWith leaves room for the parameter name that ArgumentException adds to its message
        // when one is given.
        Assert.StartsWith("Item cannot be empty!", empty.Message);
    }

    [Fact]
    public void Channels_AreSavedReadBackUpdatedAndDeletedWithTheirSettings()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssChannel channel = Channel(provider, "Posts", "ItemCount=5");
        // ClientType is stored and read back as a Type, so the read must give typeof(RssFeed)
        // again.
        channel.ClientType = typeof(RssFeed);
        provider.SaveRssChannel(channel);

        DefaultServiceProvider editor = db.Start();
        RssChannel read = (RssChannel)editor.GetRssChannel(channel.ID);
        Assert.Equal("Posts", read.Name);
        Assert.Equal(typeof(RssFeed), read.ClientType);
        // Changes one existing setting and adds one, so the save must both update and insert
        // settings rows.
        read.Settings["ItemCount"] = "9";
        read.Settings["ItemUrl"] = "~/item";
        editor.SaveRssChannel(read);
        Assert.Equal(new[] { "ItemCount=9", "ItemUrl=~/item" }, Sorted(db.Start().GetRssChannel(channel.ID).Settings));

        editor.DeleteRssChannel(read);
        Assert.Null(db.Start().GetRssChannel(channel.ID));
        // Deleting the channel must also remove its settings rows, here the two written above.
        Assert.Equal(0, db.Count("sf_RssChannelsSettings"));
        Assert.Throws<ArgumentNullException>(() => provider.SaveRssChannel(null));
        Assert.Throws<ArgumentNullException>(() => provider.DeleteRssChannel(null));
    }

    [Fact]
    public void BulkUpdate_ChangesTheListedOrChosenFeeds()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        SaveFeed(provider, "a");
        SaveFeed(provider, "b");

        IList feeds = provider.GetAllFeeds();
        // This overload takes one delegate and applies it to every listed feed, so both a and b
        // get "all".
        provider.BulkUpdate<RssFeed>(feeds, f => { f.Description = "all"; return true; });
        // Here the first delegate (the IsForUpdate one) picks the feeds with f.Name == "a", and
        // the second changes them, so only a becomes "chosen". GetAllFeeds orders by name, which
        // gives ["chosen", "all"].
        provider.BulkUpdate<RssFeed>(feeds, f => f.Name == "a", f => { f.Description = "chosen"; return true; });

        Assert.Equal(new[] { "chosen", "all" }, db.Start().GetAllFeeds().Cast<RssFeed>().Select(f => f.Description));
    }

    [Fact]
    public void BulkDelete_DeletesTheListedOrChosenFeeds()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        SaveFeed(provider, "a", Channel(provider, "A", "ItemCount=1"));
        SaveFeed(provider, "b");
        SaveFeed(provider, "c");

        // Only the feed the delegate picks is deleted, and with it its channel A and that
        // channel's one setting.
        provider.BulkDelete<RssFeed>(provider.GetAllFeeds(), f => f.Name == "a");
        Assert.Equal(new[] { "b", "c" }, Names(db.Start().GetAllFeeds()));
        Assert.Equal(0, db.Count("sf_RssChannelsSettings"));

        // The list is fetched again, so it holds only b and c, and this overload deletes every
        // listed feed.
        provider.BulkDelete(provider.GetAllFeeds());
        Assert.Empty(db.Start().GetAllFeeds());
    }

    [Fact]
    public void Events_ExecutingComesBeforeEachWriteAndExecutedAfterTheCommit()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        List<string> log = new List<string>();
        // Database.Count opens its own connection, so each log entry records how many feed rows
        // that connection sees when the event is raised.
        provider.Executing += (s, e) => log.Add(e.CommandName + " before: " + db.Count("sf_RssFeeds"));
        provider.Executed += (s, e) => log.Add(e.CommandName + " after: " + db.Count("sf_RssFeeds"));

        RssFeed feed = SaveFeed(provider, "News");
        feed.Name = "World";
        provider.SaveRssFeed(feed, None, None);
        provider.DeleteFeed(feed.ID);

        // The figures show that Executing comes before each write and Executed after its commit. A
        // second save of the same feed object reports UpdateRssFeed, not CreateRssFeed.
        Assert.Equal(new[] { "CreateRssFeed before: 0", "CreateRssFeed after: 1", "UpdateRssFeed before: 1", "UpdateRssFeed after: 1",
            "DeleteRssFeed before: 1", "DeleteRssFeed after: 0" }, log);
    }

    [Fact]
    public void Events_ACancelledExecutingKeepsTheFeedFromBeingWritten()
    {
        Database db = new Database();
        DefaultServiceProvider provider = db.Start();
        RssFeed feed = SaveFeed(provider, "News", Channel(provider, "A", "ItemCount=1"));
        bool executed = false;
        // Added after the first feed was saved, so it cancels every later command.
        provider.Executing += (s, e) => e.Cancel = true;
        provider.Executed += (s, e) => executed = true;

        SaveFeed(provider, "Cancelled");
        feed.Name = "World";
        provider.SaveRssFeed(feed, None, None);
        provider.DeleteFeed(feed.ID);

        // A cancelled command raises no Executed event. The create, the rename and the delete are
        // all skipped, so the one feed keeps its name, its channel and its setting.
        Assert.False(executed);
        RssFeed read = (RssFeed)Assert.Single(db.Start().GetAllFeeds());
        Assert.Equal("News", read.Name);
        Assert.Equal(new long[] { 1, 1 }, new[] { db.Count("sf_RssChannels"), db.Count("sf_RssChannelsSettings") });
    }

    [Fact]
    public void CreateRssFeed_RefusesAnEmptyNameUrlOrChannelUrl()
    {
        DefaultServiceProvider provider = new Database().Start();
        // An empty string is refused like null, and ParamName names the argument. A null
        // description is accepted, as in the other tests.
        Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => provider.CreateRssFeed("", null, "~/u", "~/c")).ParamName);
        Assert.Equal("url", Assert.Throws<ArgumentNullException>(() => provider.CreateRssFeed("n", null, null, "~/c")).ParamName);
        Assert.Equal("channelUrl", Assert.Throws<ArgumentNullException>(() => provider.CreateRssFeed("n", null, "~/u", "")).ParamName);
    }
}

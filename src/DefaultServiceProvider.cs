/*
 * Stores and loads RSS feeds, channels, channel settings and named string variables through an
 * object-relational mapper, scoped to one application name. Initialize must run first. It resolves
 * the application name and data provider, and upgrades the database when the stored schema build
 * differs from the assembly build. It then renames legacy setting keys once per application. Save,
 * delete and variable writes enlist objects in a per-thread shared transaction from
 * CurrentTransaction and commit it. Get methods join what they load to that transaction, so a
 * later save on the same thread commits the caller's edits, while bulk methods use a transaction
 * of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Security;
using System.Security.Permissions;
using System.Reflection;
using System.Threading;
using Nolics.ORMapper.Base;
using Nolics.ORMapper.DataProviders;
using Telerik.Security;
using Telerik.Rss;
using Telerik.DataAccess;
using Telerik.Utilities;

namespace Telerik.Rss.Data
{
    ///<summary>
    /// SQL server Rss service provider.
    ///</summary>
    ///<exclude/>
    public class DefaultServiceProvider : RssDataProvider, IEventExecute
    {
        /// <summary>
        /// One slot per instance and thread; the slot is never cleared, so the same Transaction
        /// object keeps serving that thread after each commit.
        /// </summary>
        private ThreadLocal<Transaction> tran = new ThreadLocal<Transaction>();
        /// <summary>
        /// Application name taken from the config in Initialize; it scopes feeds, channels and
        /// non-global variables, and stays empty until Initialize runs.
        /// </summary>
        private string app = String.Empty;
        /// <summary>
        /// Set in Initialize from the connection string name; loads, creates and the ownership
        /// checks in the save methods all go through it.
        /// </summary>
        private OdbDataProvider odbProvider = null;

        /// <summary>
        /// Gets the transaction.
        /// </summary>
        /// <value>The transaction.</value>
        public Transaction CurrentTransaction
        {
            // The shared transaction is created lazily and reused across the calls that one thread
            // makes on this provider instance, so concurrent requests each keep their own.
            get
            {
                if (tran.Value == null)
                {
                    tran.Value = new Transaction();
                }

                return tran.Value;
            }
        }

        /// <summary>
        /// Initializes the settings.
        /// </summary>
        public override void Initialize(string name, NameValueCollection config)
        {
            // Serializes Initialize calls on this instance so the upgrade and key migration below
            // don't run twice at the same time.
            lock (this)
            {
                if (String.IsNullOrEmpty(name))
                {
                    name = "DefaultRssServiceProvider";
                }

                // config must be non-null, since it is indexed here; a missing description gets
                // the default message.
                if (String.IsNullOrEmpty(config["description"]))
                {
                    config.Add("description", Resources.Messages.DefaultProviderDescription);
                }

                // Unrestricted permission, checked below so that a schema upgrade runs only for
                // callers granted full trust.
                SecurityPermission adminPerm = new SecurityPermission(System.Security.Permissions.PermissionState.Unrestricted);
                this.app = ApplicationHelper.GetApplication(config);

                Assembly ass = Assembly.GetExecutingAssembly();
                // The mapper is set up with this assembly before the provider is created, and the
                // provider must exist before GetVariable, which loads through it.
                DataConnection.Initialize(false, ass);
                this.odbProvider = NolicsHelper.SetConnection(config["connectionStringName"], name);

                int oldVersion = 0;
                bool needDbUpgrade = false;
                // Build part of the assembly version, e.g. version 2.1.1900.0 gives 1900; it is
                // compared with, and later written to, SchemaVersion.
                int curVersion = ass.GetName().Version.Build;
                try
                {
                    // Reads the global SchemaVersion. If none is stored or it isn't numeric,
                    // int.Parse throws and the catch forces an upgrade with oldVersion left at 0,
                    // so every version-gated step below runs.
                    oldVersion = int.Parse(this.GetVariable("SchemaVersion", true));
                    // Any difference triggers an upgrade, including a stored build newer than this
                    // assembly.
                    if (oldVersion != curVersion)
                    {
                        needDbUpgrade = true;
                    }
                }
                catch
                {
                    needDbUpgrade = true;
                }

                if (needDbUpgrade)
                {
                    // Without full trust a stale schema stops initialization with an exception
                    // instead of being upgraded.
                    if (!System.Security.SecurityManager.IsGranted(adminPerm))
                    {
                        throw new InvalidOperationException("Database needs to be upgraded");
                    }

                    // The mapper's own upgrade runs first, then data fixes that only the SQL
                    // provider gets; with any other provider the upgrade counts as done after this
                    // call.
                    this.odbProvider.Upgrade();
                    // Stays true unless a data fix throws; it decides whether the new version is
                    // recorded.
                    bool upgraded = true;

                    if (this.odbProvider is SQLDataProvider)
                    {
                        SQLDataProvider prov = this.odbProvider as SQLDataProvider;
                        // Borrowed connection; the finally block hands it back even when a command
                        // fails.
                        Connection conn = prov.GetConnection();
                        try
                        {
                            // 1.8.50
                            if (oldVersion < 1850)
                            {
                                // The count comes back as an object and is converted to int; zero
                                // rows skip the renames.
                                int rows = 0;
                                IDbCommand comm = conn.CreateCommand();
                                comm.CommandText = "select count(*) from sf_RssChannelsSettings";
                                rows = Convert.ToInt32(comm.ExecuteScalar());

                                // if no records at all the schema will be created
                                if (rows > 0)
                                {
                                    // Each update matches the whole key, so REPLACE turns e.g.
                                    // 'NewsProvider' into 'ProviderName' and leaves other rows
                                    // alone; running it again changes nothing because renamed keys
                                    // no longer match.
                                    comm.CommandText = "update sf_RssChannelsSettings set [Key] = REPLACE([Key], 'NewsProvider', 'ProviderName') where [Key] = 'NewsProvider'";
                                    comm.ExecuteNonQuery();
                                    comm.CommandText = "update sf_RssChannelsSettings set [Key] = REPLACE([Key], 'SingleNewsUrl', 'ItemUrl') where [Key] = 'SingleNewsUrl'";
                                    comm.ExecuteNonQuery();
                                    comm.CommandText = "update sf_RssChannelsSettings set [Key] = REPLACE([Key], 'SelectedCategories', 'FilterExpr') where [Key] = 'SelectedCategories'";
                                    comm.ExecuteNonQuery();
                                }

                                // Only the channel named 'Blogs Channel' has its settings control
                                // type moved to the nested namespace.
                                comm.CommandText = "select count(*) from sf_RssChannels where [Name] = 'Blogs Channel'";
                                rows = Convert.ToInt32(comm.ExecuteScalar());

                                if (rows > 0)
                                {
                                    // The like test skips rows already holding
                                    // 'WebControls.Rss.RssSettingsControl', which does not contain
                                    // the old substring, so the update can't apply twice.
                                    comm.CommandText = "update sf_RssChannels set [SettingsControl] = REPLACE([SettingsControl], 'WebControls.RssSettingsControl', 'WebControls.Rss.RssSettingsControl') where [Name] = 'Blogs Channel' and ([SettingsControl] like '%WebControls.RssSettingsControl%')";
                                    comm.ExecuteNonQuery();
                                }
                            }
                            
                        }
                        catch (Exception exf)
                        {
                            // A failed fix is logged, not rethrown: initialization goes on, but
                            // the version below is not stored.
                            Log.Exception(this.Name, "Error on upgrading RSS provider", exf);
                            upgraded = false;
                        }
                        finally
                        {
                            prov.ReleaseConnection(conn);
                        }
                    }

                    // The version is stored globally under the "_" application, so it is shared by
                    // every application using the same database; after a failed update it is not
                    // stored, so the next start runs the upgrade again.
                    if (upgraded)
                    {
                        this.SetVariable("SchemaVersion", Assembly.GetExecutingAssembly().GetName().Version.Build.ToString(), true);
                    }
                }

                // Base initialization runs after the upgrade and before the key migration.
                base.Initialize(name, config);

                // Non-global flag, so the migration runs once per application name; a missing or
                // unparsable value counts as not done.
                string upd = this.GetVariable("BlKeysUpdated");
                bool updated;

                if (bool.TryParse(upd, out updated))
                {
                    if (updated)
                    {
                        return;
                    }
                }

                // A transaction of its own, so the migration commits apart from the per-thread
                // shared one.
                Transaction trans = new Transaction();

                SettingsQuery setQ = new SettingsQuery();
                setQ.Provider = this.odbProvider;
                // No condition is added before LoadAll, so every row the query returns is
                // examined.
                setQ.LoadAll();

                foreach (RssChannelSettings set in setQ) 
                {
                    string newKey = null;

                    // Old keys carry a numeric order prefix, e.g. '2_SelectedBlogs' maps to
                    // 'ParentIDs'; keys not listed leave newKey null and their rows untouched.
                    switch (set.Key)
                    {
                        case "1_BlogProvider":
                            newKey = "ProviderName";
                            break;
                        case "2_SelectedBlogs":
                            newKey = "ParentIDs";
                            break;
                        case "4_PostUrl":
                            newKey = "ItemUrl";
                            break;
                        case "5_ItemCount":
                            newKey = "ItemCount";
                            break;
                        case "6_SyndicationType":
                            newKey = "SyndicationType";
                            break;
                        case "7_SummaryLength":
                            newKey = "SummarySettings";
                            break;
                    }

                    if (newKey != null)
                    {
                        // The renamed row is a new object with the same application and parent;
                        // the old row is deleted and the new one created in the same transaction.
                        RssChannelSettings setNew = new RssChannelSettings();
                        setNew.Application = set.Application;
                        setNew.ParentID = set.ParentID;
                        setNew.Key = newKey;
                        
                        // The old summary length value is dropped, so every migrated channel gets
                        // 'None'.
                        if (newKey == "SummarySettings")
                        {
                            setNew.Value = "None"; // full story is default
                        }
                        else
                        {
                            setNew.Value = set.Value;
                        }

                        trans.Delete(set);
                        trans.Create(setNew, this.odbProvider);
                    }
                }

                // All replacements are committed together, and the flag below is written only
                // after this call returns.
                trans.Commit();

                // Written through the shared transaction; bool.TryParse reads the stored "True"
                // back on later starts and skips the migration.
                this.SetVariable("BlKeysUpdated", true.ToString());
            }
        }

        public override string Application
        {
            get
            {
                return this.app;
            }
        }

        /// <summary>
        /// Sets the variable.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public override void SetVariable(string name, string value)
        {
            // Non-global overload, stored under this application's name.
            this.SetVariable(name, value, false);
        }

        /// <summary>
        /// Sets the variable.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public override void SetVariable(string name, string value, bool global)
        {
            Variable var = new Variable();
            // Global variables use the fixed application key "_", so every application on the same
            // database sees the same value.
            var.Application = global ? "_" : this.app;
            var.Name = name;

            // Upsert: a missing row is created from the lookup object and an existing one is
            // joined. The value is set after enlisting, and the commit saves it along with
            // anything else pending in this thread's transaction.
            Variable res = (Variable)OdbClass.LoadByPrimaryKey(var, this.odbProvider, ObDataCache.Current);
            if (res == null)
            {
                this.CurrentTransaction.Create(res = var, this.odbProvider);
            }
            else
            {
                this.CurrentTransaction.Join(res);
            }

            res.Value = value;
            this.CurrentTransaction.Commit();
        }

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <param name="name">The name.</param>
        public override string GetVariable(string name)
        {
            return this.GetVariable(name, false);
        }

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <param name="name">The name.</param>
        public override string GetVariable(string name, bool global)
        {
            Variable var = new Variable();
            var.Application = global ? "_" : this.app;
            var.Name = name;

            // A missing variable reads as an empty string, not null, so a caller can't tell it
            // apart from a stored empty value.
            Variable res = (Variable)OdbClass.LoadByPrimaryKey(var, this.odbProvider, ObDataCache.Current);
            if (res != null)
            {
                return res.Value;
            }

            return String.Empty;
        }

        /// <summary>
        /// Bulk updates the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="predicate">The predicate to invoke on every item before commit.</param>
        public override void BulkUpdate<T>(IList list, Predicate<T> predicate)
        {
            // Each item leaves whatever transaction holds it and joins this one, so one commit at
            // the end saves every change the predicate made.
            Transaction tran = new Transaction();

            foreach (IOdbClass item in list)
            {
                if (item.CurrentTransaction != null)
                {
                    item.CurrentTransaction.Leave(item);
                }

                tran.Join(item);

                // The predicate's result is ignored; it is used only for its changes to the item,
                // and an item that isn't a T throws InvalidCastException.
                predicate((T)item);
            }

            tran.Commit();
        }

        /// <summary>
        /// Bulk updates the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="update">The method to invoke to evaluate wheter an object should be affected. Return false to abort this object's update.</param>
        /// <param name="predicate">The predicate to invoke on every item before commit.</param>
        public override void BulkUpdate<T>(IList list, IsForUpdate<T> update, Predicate<T> predicate)
        {
            Transaction tran = new Transaction();

            foreach (IOdbClass item in list)
            {
                // The filter runs before the item leaves its old transaction, so rejected items
                // stay where they were and are not saved here.
                if (update((T)item))
                {
                    if (item.CurrentTransaction != null)
                    {
                        item.CurrentTransaction.Leave(item);
                    }

                    tran.Join(item);

                    predicate((T)item);
                }
            }

            tran.Commit();
        }

        /// <summary>
        /// Bulk deletes the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        public override void BulkDelete(IList list)
        {
            // Delete only enlists each item for removal; nothing is removed until the commit.
            Transaction tran = new Transaction();

            foreach (IOdbClass item in list)
            {
                if (item.CurrentTransaction != null)
                {
                    item.CurrentTransaction.Leave(item);
                }

                tran.Delete(item);
            }

            tran.Commit();
        }

        /// <summary>
        /// Bulk deletes the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="update">The method to invoke to evaluate wheter an object should be deleted. Return false to abort this object's delete.</param>
        public override void BulkDelete<T>(IList list, IsForUpdate<T> update)
        {
            Transaction tran = new Transaction();

            foreach (IOdbClass item in list)
            {
                // Items the filter rejects are neither moved nor deleted.
                if (update((T)item))
                {
                    if (item.CurrentTransaction != null)
                    {
                        item.CurrentTransaction.Leave(item);
                    }

                    tran.Delete(item);
                }
            }

            tran.Commit();
        }

        /// <summary>
        /// Creates a new RSS feed.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="url">The url.</param>
        /// <param name="channelUrl">The channel url.</param>
        public override IRssFeed CreateRssFeed(string name, string description, string url, string channelUrl)
        {
            // Description may be null or empty; the other three are required, and an empty string
            // also raises ArgumentNullException.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            
            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            if (String.IsNullOrEmpty(channelUrl))
            {
                throw new ArgumentNullException("channelUrl");
            }

            // The feed is only built, not enlisted or saved, and SaveRssFeed persists it; the
            // version is fixed at 2.0 and the owner is the current user.
            RssFeed feed = new RssFeed();
            feed.Name = name;
            feed.Description = description;
            feed.Url = url;
            feed.ChannelUrl = channelUrl;
            feed.RssVersion = RssVersion.V20;
            feed.Application = this.app;
            feed.Owner = UserManager.GetCurrentUserName();

            return feed;
        }

        /// <summary>
        /// Saves the RSS feed.
        /// </summary>
        /// <param name="feed">The RSS feed.</param>
        /// <param name="newChannels">The new channels.</param>
        /// <param name="removedChannels">The removed channels.</param>
        public override void SaveRssFeed(IRssFeed feed, IList<IRssChannel> newChannels, IList<IRssChannel> removedChannels)
        {
            if (feed == null)
            {
                throw new ArgumentNullException("feed");
            }

            // Only mapper-backed feeds are accepted; a loaded one must belong to this data
            // provider, while a new one (state None) is not checked.
            IOdbClass obj = feed as IOdbClass;
            if (obj == null)
            {
                throw new NotSupportedException(String.Format(Resources.Messages.NotSupportedType, feed.GetType().Name));
            }
            else if (obj.CurrentState != OdbObjectStates.None && obj.Provider != this.odbProvider)
            {
                throw new InvalidOperationException(Resources.Messages.ItemBelongsToOtherProvider);
            }

            // New objects are created and loaded ones joined; an object already in some
            // transaction is left where it is.
            if (obj.CurrentTransaction == null)
            {
                if (obj.CurrentState == OdbObjectStates.None)
                {
                    this.CurrentTransaction.Create(obj, this.odbProvider);
                }
                else
                {
                    this.CurrentTransaction.Join(obj);
                }
            }

            // Each DeleteRssChannel call commits the shared transaction, so a feed enlisted there
            // has its pending changes committed with the first removed channel.
            foreach (RssChannel ch in feed.Channels)
            {
                if (removedChannels.Contains(ch))
                {
                    this.DeleteRssChannel(ch);
                }
            }

            // The loop below sets Parent only on channels that are new and not yet in a
            // transaction; loaded channels keep the parent they have.
            feed.Channels.Clear();

            foreach (RssChannel ch in newChannels)
            {
                obj = ch;
                if (obj == null)
                {
                    throw new NotSupportedException(String.Format(Resources.Messages.NotSupportedType, ch.GetType().Name));
                }
                else if (obj.CurrentState != OdbObjectStates.None && obj.Provider != this.odbProvider)
                {
                    throw new InvalidOperationException(Resources.Messages.ItemBelongsToOtherProvider);
                }

                if (obj.CurrentTransaction == null)
                {
                    if (obj.CurrentState == OdbObjectStates.None)
                    {
                        ch.Parent = feed as RssFeed;
                        // Parent is set before Create so the new channel is created under this
                        // feed.
                        this.CurrentTransaction.Create(obj, this.odbProvider);
                    }
                    else
                    {
                        this.CurrentTransaction.Join(obj);
                    }
                }
            }

            // One commit saves the feed and all enlisted new channels together.
            this.CurrentTransaction.Commit();
        }

        /// <summary>
        /// Gets the feeds as a collection of RssFeed objects.
        /// </summary>
        public override IList GetAllFeeds()
        {
            RssFeeds feeds = new RssFeeds();
            feeds.Provider = this.odbProvider;
            // Limited to this application and sorted by name; the other overload lets the caller
            // choose the order.
            feeds.AndCondition("Application", QueryCondition.EqualTo, this.app);
            feeds.OrderBy = "Name ASC";
            feeds.LoadAll();

            return feeds;
        }

        /// <summary>
        /// Gets the feed as a collection of RssFeed objects.
        /// </summary>
        public override IList GetAllFeeds(string sortExp)
        {
            RssFeeds feeds = new RssFeeds();
            feeds.Provider = this.odbProvider;
            feeds.AndCondition("Application", QueryCondition.EqualTo, this.app);

            if (!String.IsNullOrEmpty(sortExp))
            {
                // sortExp is passed to the query's OrderBy as given; null or empty falls back to
                // name order.
                feeds.OrderBy = sortExp;
            }
            else
            {
                feeds.OrderBy = "Name ASC";
            }

            feeds.LoadAll();

            return feeds;
        }

        /// <summary>
        /// Gets the RSS feed by id.
        /// </summary>
        /// <param name="id">The id.</param>
        public override IRssFeed GetFeed(Guid id)
        {
            // An empty id returns null without a load.
            if (id == Guid.Empty)
            {
                return null;
            }

            RssFeed rssFeed = new RssFeed();
            rssFeed.ID = id;
            // The lookup object carries both the id and this application's name.
            rssFeed.Application = this.app;

            rssFeed = (RssFeed)OdbClass.LoadByPrimaryKey(rssFeed, this.odbProvider, ObDataCache.Current);

            // A loaded object already in the shared transaction leaves it and, now having no
            // transaction, is joined again below. The caller's edits to the returned feed are then
            // saved by the next commit on this thread, e.g. in SaveRssFeed.
            if (this.CurrentTransaction.Contains(rssFeed))
            {
                this.CurrentTransaction.Leave(rssFeed);
            }

            if (rssFeed != null)
            {
                IOdbClass item = rssFeed;
                if (item.CurrentTransaction == null)
                {
                    this.CurrentTransaction.Join(item);
                }
            }

            return rssFeed;
        }

        /// <summary>
        /// Deletes the RSS feed.
        /// </summary>
        /// <param name="feedId">The id.</param>
        public override void DeleteFeed(Guid feedId)
        {
            // Unlike GetFeed, an empty id is an error here.
            if (feedId == Guid.Empty)
            {
                throw new ArgumentException(Resources.Messages.ItemCannotBeEmpty, "feedId");
            }

            RssFeed rssFeed = (RssFeed)this.GetFeed(feedId);

            if (rssFeed != null)
            {
                IOdbClass item = rssFeed;
                if (item.CurrentTransaction == null)
                {
                    this.CurrentTransaction.Join(item);
                }

                // GetFeed has already joined the feed to the shared transaction, so the commit
                // below performs the delete; an id with no feed deletes nothing.
                rssFeed.Delete();
            }

            // Commits even when no feed was found, which saves anything else pending on this
            // thread.
            this.CurrentTransaction.Commit();
        }

        /// <summary>
        /// Gets the RSS channel by id.
        /// </summary>
        /// <param name="id">The id.</param>
        public override IRssChannel GetRssChannel(Guid id)
        {
            if (id == Guid.Empty)
            {
                return null;
            }

            RssChannel channel = new RssChannel();
            channel.Application = this.app;
            channel.ID = id;

            // Loaded the same way as in GetFeed: the lookup object carries the id and this
            // application's name.
            channel = (RssChannel)OdbClass.LoadByPrimaryKey(channel, this.odbProvider, ObDataCache.Current);

            if (this.CurrentTransaction.Contains(channel))
            {
                this.CurrentTransaction.Leave(channel);
            }

            // A channel enlisted elsewhere is left in its own transaction; otherwise it joins this
            // thread's transaction.
            if (channel != null && ((IOdbClass)channel).CurrentTransaction == null)
            {
                this.CurrentTransaction.Join(channel);
            }

            return channel;
        }

        /// <summary>
        /// Creates a new IRssChannel.
        /// </summary>
        public override IRssChannel CreateRssChannel()
        {
            // Only builds the channel; SaveRssChannel or SaveRssFeed persists it.
            RssChannel channel = new RssChannel();
            channel.Application = this.app;
            channel.Owner = UserManager.GetCurrentUserName();

            return channel;
        }

        /// <summary>
        /// Saves the IRssChannel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public override void SaveRssChannel(IRssChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // Same checks as SaveRssFeed: a new channel is created, a loaded one from this data
            // provider is joined, and one in another transaction is left there.
            IOdbClass obj = channel as IOdbClass;
            if (obj == null)
            {
                throw new NotSupportedException(String.Format(Resources.Messages.NotSupportedType, channel.GetType().Name));
            }
            else if (obj.CurrentState != OdbObjectStates.None && obj.Provider != this.odbProvider)
            {
                throw new InvalidOperationException(Resources.Messages.ItemBelongsToOtherProvider);
            }

            if (obj.CurrentTransaction == null)
            {
                if (obj.CurrentState == OdbObjectStates.None)
                {
                    this.CurrentTransaction.Create(obj, this.odbProvider);
                }
                else
                {
                    this.CurrentTransaction.Join(obj);
                }
            }

            this.CurrentTransaction.Commit();
        }

        /// <summary>
        /// Deletes the RSS channel.
        /// </summary>
        /// <param name="channel">The RSS channel.</param>
        public override void DeleteRssChannel(IRssChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // Direct cast, so a channel not backed by the mapper throws InvalidCastException here
            // rather than the NotSupportedException of SaveRssChannel.
            IOdbClass obj = (IOdbClass)channel;

            if (obj.CurrentTransaction == null)
            {
                this.CurrentTransaction.Join(obj);
            }

            // Marks the channel for deletion; the commit below removes it together with any other
            // pending work on this thread's transaction.
            obj.Delete();

            this.CurrentTransaction.Commit();
        }

        #region IEventExecute Members
        /// <summary>
        /// This event is fired when the requests to the server occurs. In the event handler, to get the parameters from the querystring, use GetClientParameter() function.
        /// </summary>
        public event EventHandler<ExecutingEventArgs> Executing = null;

        /// <summary>
        /// Raises the <see cref="E:Executing"/> event. Actually calls all registered listeners.
        /// </summary>
        /// <param name="args">The parameter.</param>
        protected internal void OnExecuting(Telerik.ExecutingEventArgs args)
        {
            // Listeners are called in order with this provider as the sender.
            if (this.Executing != null)
            {
                this.Executing(this, args);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Executed"/> event. Actually calls all registered listeners.
        /// </summary>
        /// <param name="args">The parameter.</param>
        protected internal void OnExecuted(Telerik.ExecutedEventArgs args)
        {
            // Listeners are called only when at least one is registered.
            if (this.Executed != null)
            {
                this.Executed(this, args);
            }
        }

        /// <summary>
        /// This event is fired when execution of the requests finishes, before they are sent to the client.
        /// </summary>
        public event EventHandler<ExecutedEventArgs> Executed = null;
        #endregion IEventExecute Members
    }
}

// Stand-in for the CMS host's RSS contracts (namespace Telerik.Rss). The host program is not rebuilt here:
// these are the types that the RSS data provider plug-in is written against, with only the members it uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Provider;

namespace Telerik.Rss
{
    public delegate bool IsForUpdate<T>(T item);

    public enum RssVersion
    {
        V20
    }

    public interface IRssFeed
    {
        IList Channels { get; }
    }

    public interface IRssChannel
    {
        IDictionary<string, string> Settings { get; }
    }

    /// <summary>The provider model base that the host loads an RSS data provider through.</summary>
    public abstract class RssDataProvider : ProviderBase
    {
        public abstract string Application { get; }
        public abstract void SetVariable(string name, string value);
        public abstract void SetVariable(string name, string value, bool global);
        public abstract string GetVariable(string name);
        public abstract string GetVariable(string name, bool global);
        public abstract void BulkUpdate<T>(IList list, Predicate<T> predicate);
        public abstract void BulkUpdate<T>(IList list, IsForUpdate<T> update, Predicate<T> predicate);
        public abstract void BulkDelete(IList list);
        public abstract void BulkDelete<T>(IList list, IsForUpdate<T> update);
        public abstract IRssFeed CreateRssFeed(string name, string description, string url, string channelUrl);
        public abstract void SaveRssFeed(IRssFeed feed, IList<IRssChannel> newChannels, IList<IRssChannel> removedChannels);
        public abstract IList GetAllFeeds();
        public abstract IList GetAllFeeds(string sortExp);
        public abstract IRssFeed GetFeed(Guid id);
        public abstract void DeleteFeed(Guid feedId);
        public abstract IRssChannel GetRssChannel(Guid id);
        public abstract IRssChannel CreateRssChannel();
        public abstract void SaveRssChannel(IRssChannel channel);
        public abstract void DeleteRssChannel(IRssChannel channel);
    }

    public class RssProviderCollection : ProviderCollection
    {
        public new RssDataProvider this[string name]
        {
            get { return (RssDataProvider)base[name]; }
        }
    }

    /// <summary>The host's registry of the initialized RSS providers, looked up by name.</summary>
    public static class RssDataManager
    {
        private static readonly RssProviderCollection providers = new RssProviderCollection();

        public static RssProviderCollection Providers
        {
            get { return providers; }
        }
    }
}

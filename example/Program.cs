// The start: does the host's part (the web CMS loads the provider through the .NET provider model) and no more.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telerik.Rss;
using Telerik.Rss.Data;

public static class Program
{
    public static int Main(string[] args)
    {
        // Three positional arguments are required: feed name, feed URL and channel URL. Each
        // argument after them becomes one channel setting.
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: Example.exe <feed name> <feed url> <channel url> [KEY=VALUE ...]");
            return 1;
        }

        // The provider is initialized with a config naming the connection string "Rss" before it
        // is added to RssDataManager.Providers and before any other call on it.
        DefaultServiceProvider provider = new DefaultServiceProvider();
        NameValueCollection config = new NameValueCollection();
        config.Add("connectionStringName", "Rss");
        provider.Initialize("Rss", config);
        RssDataManager.Providers.Add(provider);

        IRssFeed feed = provider.CreateRssFeed(args[0], null, args[1], args[2]);
        IRssChannel channel = provider.CreateRssChannel();
        for (int i = 3; i < args.Length; i++)
        {
            // Splitting into at most two parts keeps later '=' signs in the value: "a=b=c" sets
            // key "a" to "b=c", and "flag" with no '=' sets "flag" to an empty value.
            string[] setting = args[i].Split(new char[] { '=' }, 2);
            channel.Settings[setting[0]] = setting.Length > 1 ? setting[1] : String.Empty;
        }
        provider.SaveRssFeed(feed, new List<IRssChannel> { channel }, new List<IRssChannel>());

        // Reads the feeds back, printing each with its channels and their settings.
        foreach (RssFeed saved in provider.GetAllFeeds())
        {
            Console.WriteLine("{0}  {1}  {2}", saved.Name, saved.Url, saved.ChannelUrl);
            foreach (RssChannel savedChannel in saved.Channels)
            {
                Console.WriteLine("  channel {0}", savedChannel.ID);
                foreach (KeyValuePair<string, string> setting in savedChannel.Settings)
                {
                    Console.WriteLine("    {0} = {1}", setting.Key, setting.Value);
                }
            }
        }
        return 0;
    }
}

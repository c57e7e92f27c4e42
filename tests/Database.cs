// Does the host's part for the tests: a SQLite database of a test's own, and providers started on it as the
// web CMS starts them (Initialize, then RssDataManager.Providers).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;
using Telerik.Rss;
using Telerik.Rss.Data;

// The connection string names |DataDirectory|, which each test points at its own folder.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

internal sealed class Database
{
    private static int started;
    private readonly string folder = Path.Combine(Path.GetTempPath(), "rss-tests", Guid.NewGuid().ToString("N")) + "/";

    public Database()
    {
        Directory.CreateDirectory(this.folder);
    }

    /// <summary>A new provider on this database; a second start on the same file uses a second instance.</summary>
    public DefaultServiceProvider Start(string application = null, string name = null)
    {
        AppDomain.CurrentDomain.SetData("DataDirectory", this.folder);
        NameValueCollection config = new NameValueCollection { { "connectionStringName", "Rss" } };
        if (application != null)
        {
            config.Add("applicationName", application);
        }
        DefaultServiceProvider provider = new DefaultServiceProvider();
        provider.Initialize(name ?? "Rss" + Interlocked.Increment(ref started), config);
        RssDataManager.Providers.Add(provider);
        return provider;
    }

    public long Count(string table)
    {
        using (SqliteConnection conn = new SqliteConnection("Data Source=" + this.folder + "rss.db"))
        {
            conn.Open();
            SqliteCommand command = conn.CreateCommand();
            command.CommandText = "select count(*) from " + table;
            return Convert.ToInt64(command.ExecuteScalar());
        }
    }
}

// Stand-ins for the CMS host's services (namespaces Telerik.Security, Telerik.Caching, Telerik.Utilities).
// The host program and its sign-in service are not rebuilt here: these are plain versions of what the plug-in calls.
using System;
using System.Collections.Specialized;
using System.Threading;

namespace Telerik.Security
{
    public static class UserManager
    {
        /// <summary>The name of the current thread principal's identity.</summary>
        public static string GetCurrentUserName()
        {
            return Thread.CurrentPrincipal.Identity.Name;
        }
    }
}

namespace Telerik.Caching
{
    public interface ICacheSettings
    {
        int Duration { get; }
        bool SlidingExpiration { get; }
    }

    public class CacheSettings : ICacheSettings
    {
        public CacheSettings(int duration, bool slidingExpiration)
        {
            this.Duration = duration;
            this.SlidingExpiration = slidingExpiration;
        }

        public int Duration { get; private set; }
        public bool SlidingExpiration { get; private set; }
    }
}

namespace Telerik.Utilities
{
    public static class ApplicationHelper
    {
        /// <summary>The config's applicationName, else the root application "/".</summary>
        public static string GetApplication(NameValueCollection config)
        {
            string app = config["applicationName"];
            return String.IsNullOrEmpty(app) ? "/" : app;
        }
    }

    public static class Log
    {
        public static void Exception(string source, string message, Exception exception)
        {
            Console.Error.WriteLine("{0}: {1}: {2}", source, message, exception);
        }
    }

    public static class TypeResolutionService
    {
        public static Type ResolveType(string typeName)
        {
            return Type.GetType(typeName);
        }
    }
}

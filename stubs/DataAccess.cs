// Stand-in for the CMS host's data access layer (namespaces Telerik.DataAccess and .CustomTypes). The host program
// is not rebuilt here: this joins the provider's mapped classes and its connection string to the object mapper's
// stand-in (Nolics.ORMapper in this folder).
using System;
using System.Configuration;
using System.Reflection;
using Nolics.ORMapper.Base;
using Nolics.ORMapper.DataProviders;

namespace Telerik.DataAccess
{
    public static class DataConnection
    {
        /// <summary>Registers the assembly's mapped classes (those with [NObject]) for the mapper's Upgrade().
        /// The flag is the host's own and not used here.</summary>
        public static void Initialize(bool flag, Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsDefined(typeof(NObjectAttribute), false))
                {
                    ClassMap.Register(type);
                }
            }
        }
    }

    public static class NolicsHelper
    {
        /// <summary>The mapper's provider named providerName, on the program's connection string of that name.</summary>
        public static OdbDataProvider SetConnection(string connectionStringName, string providerName)
        {
            return new SQLDataProvider(providerName, ConfigurationManager.ConnectionStrings[connectionStringName].ConnectionString);
        }
    }
}

namespace Telerik.DataAccess.CustomTypes
{
    /// <summary>A date stored as UTC and given back as local time.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UtcDateTimeValueAttribute : Attribute
    {
        public static object ValueToDS(DateTime value)
        {
            return value.ToUniversalTime();
        }

        public static DateTime ValueFromDS(object value)
        {
            return value == null ? DateTime.MinValue : DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc).ToLocalTime();
        }
    }
}

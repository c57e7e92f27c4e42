// Stand-in for the object mapper (Nolics.ORMapper), which no registry serves: its data providers. The mapper's
// SQLDataProvider was written for SQL Server; this one stores in SQLite through Mono.Data.Sqlite, which takes the
// T-SQL bracket quoting of the provider's upgrade SQL as it is.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using Nolics.ORMapper.Base;

namespace Nolics.ORMapper.Base
{
    public abstract class OdbDataProvider
    {
        protected OdbDataProvider(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        /// <summary>Creates the missing table of each registered mapped class.</summary>
        public abstract void Upgrade();

        /// <summary>Loads the objects of a class whose fields hold the values, through the identity map.</summary>
        internal abstract IList<IOdbClass> Load(Type type, string[] fields, object[] values, string orderBy, ObDataCache cache);

        /// <summary>Inserts the created objects, updates the changed columns of the saved ones and deletes the
        /// deleted ones, all or none.</summary>
        internal abstract void Write(IList<IOdbClass> objects);
    }

    /// <summary>An open database connection, handed out by a data provider.</summary>
    public class Connection
    {
        internal Connection(IDbConnection connection)
        {
            this.Db = connection;
        }

        internal IDbConnection Db { get; private set; }

        public IDbCommand CreateCommand()
        {
            return this.Db.CreateCommand();
        }
    }
}

namespace Nolics.ORMapper.DataProviders
{
    public class SQLDataProvider : OdbDataProvider
    {
        private static readonly Dictionary<Type, string> sqlTypes = new Dictionary<Type, string>
        {
            { typeof(string), "nvarchar" },
            { typeof(Guid), "uniqueidentifier" },
            { typeof(DateTime), "datetime" },
            { typeof(bool), "bit" },
            { typeof(int), "int" }
        };

        private readonly string connectionString;

        public SQLDataProvider(string name, string connectionString)
            : base(name)
        {
            this.connectionString = connectionString;
        }

        public Connection GetConnection()
        {
            return new Connection(this.Open());
        }

        public void ReleaseConnection(Connection conn)
        {
            conn.Db.Dispose();
        }

        public override void Upgrade()
        {
            using (IDbConnection conn = this.Open())
            {
                foreach (ClassMap map in ClassMap.Registered)
                {
                    IDbCommand command = conn.CreateCommand();
                    command.CommandText = String.Format("CREATE TABLE IF NOT EXISTS [{0}] ({1}, PRIMARY KEY ([{2}]))", map.Table,
                        String.Join(", ", map.Columns.Select(c => "[" + c.Name + "] " + sqlTypes[c.Type])), String.Join("], [", map.Keys));
                    command.ExecuteNonQuery();
                }
            }
        }

        internal override IList<IOdbClass> Load(Type type, string[] fields, object[] values, string orderBy, ObDataCache cache)
        {
            List<IOdbClass> result = new List<IOdbClass>();
            GroupLoader loader = new GroupLoader();
            using (IDbConnection conn = this.Open())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT * FROM [" + ClassMap.Get(type).Table + "]";
                if (fields.Length > 0)
                {
                    command.CommandText += " WHERE " + Where(command, fields, values);
                }
                if (!String.IsNullOrEmpty(orderBy))
                {
                    command.CommandText += " ORDER BY " + orderBy;
                }
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[reader.GetName(i)] = reader.GetValue(i);
                        }
                        IOdbView loaded = (IOdbView)Activator.CreateInstance(type);
                        IOdbClass obj = (IOdbClass)loaded.LoadDSData(new OdbSerializationLoad(row, this, cache));
                        if (obj == loaded)
                        {
                            loader.Objects.Add(obj);
                        }
                        result.Add(obj);
                    }
                }
            }
            // Objects that the identity map held already keep their state; only the new ones finish loading.
            foreach (IOdbClass obj in loader.Objects)
            {
                obj.LoadedDSData(loader);
            }
            return result;
        }

        internal override void Write(IList<IOdbClass> objects)
        {
            using (IDbConnection conn = this.Open())
            using (IDbTransaction tran = conn.BeginTransaction())
            {
                foreach (IOdbClass obj in objects)
                {
                    ClassMap map = ClassMap.Get(obj.GetType());
                    List<OdbSerializationSave.Column> columns = ClassMap.Save(obj).Columns;
                    object[] originalKeys = map.Keys.Select(k => columns.Find(c => c.Name == k).Original).ToArray();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = tran;
                    switch (obj.CurrentState)
                    {
                        case OdbObjectStates.Created:
                            command.CommandText = String.Format("INSERT INTO [{0}] ([{1}]) VALUES ({2})", map.Table,
                                String.Join("], [", columns.Select(c => c.Name)), String.Join(", ", columns.Select(c => Param(command, c.Value)).ToArray()));
                            break;
                        case OdbObjectStates.Saved:
                            List<OdbSerializationSave.Column> changed = columns.FindAll(c => !Equals(c.Value, c.Original));
                            if (changed.Count == 0)
                            {
                                continue;
                            }
                            command.CommandText = String.Format("UPDATE [{0}] SET {1}", map.Table,
                                String.Join(", ", changed.Select(c => "[" + c.Name + "] = " + Param(command, c.Value)).ToArray()));
                            command.CommandText += " WHERE " + Where(command, map.Keys, originalKeys);
                            break;
                        case OdbObjectStates.Deleted:
                            command.CommandText = "DELETE FROM [" + map.Table + "] WHERE " + Where(command, map.Keys, originalKeys);
                            break;
                        default:
                            continue;
                    }
                    command.ExecuteNonQuery();
                }
                tran.Commit();
            }
        }

        private IDbConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(this.connectionString);
            conn.Open();
            return conn;
        }

        private static string Where(IDbCommand command, string[] fields, object[] values)
        {
            return String.Join(" AND ", fields.Select((f, i) => "[" + f + "] = " + Param(command, values[i])).ToArray());
        }

        private static string Param(IDbCommand command, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@p" + command.Parameters.Count;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter.ParameterName;
        }
    }
}

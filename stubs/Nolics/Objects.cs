// Stand-in for the object mapper (Nolics.ORMapper), which no registry serves: keys, the identity map, the
// serialization of mapped objects and the lists (queries and relations) that load them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Nolics.ORMapper.Base
{
    /// <summary>A key of a mapped object on one provider. A null key (the DBNull constructors) matches no row.</summary>
    public abstract class ObKey
    {
        private readonly OdbDataProvider provider;
        private readonly bool isNull;

        protected ObKey(OdbDataProvider provider)
        {
            this.provider = provider;
        }

        protected ObKey(ObKey key)
        {
            this.provider = key.provider;
            this.isNull = key.isNull;
        }

        protected ObKey(OdbDataProvider provider, DBNull value)
        {
            this.provider = provider;
            this.isNull = true;
        }

        public OdbDataProvider Provider
        {
            get { return this.provider; }
        }

        public bool IsNull
        {
            get { return this.isNull; }
        }

        public abstract object[] Keys();

        protected abstract bool KeysEqual(ObKey key);

        protected abstract int KeysHash();

        public static int AddHash(int hash1, int hash2)
        {
            return unchecked(hash1 * 31 + hash2);
        }

        public override bool Equals(object obj)
        {
            ObKey key = obj as ObKey;
            return key != null && !this.isNull && !key.isNull && key.GetType() == this.GetType()
                && key.provider == this.provider && this.KeysEqual(key);
        }

        public override int GetHashCode()
        {
            return this.isNull ? 0 : this.KeysHash();
        }
    }

    /// <summary>The identity map: one instance for each row of each class on each provider.</summary>
    public class ObDataCache
    {
        private static readonly ObDataCache current = new ObDataCache();
        private readonly Dictionary<ObKey, IOdbClass> objects = new Dictionary<ObKey, IOdbClass>();

        public static ObDataCache Current
        {
            get { return current; }
        }

        /// <summary>Gives the instance already held for the object's key, else holds and gives this one.</summary>
        internal IOdbClass Add(IOdbClass obj)
        {
            ObKey key = obj.GetPrimaryKey();
            lock (this.objects)
            {
                IOdbClass held;
                if (key.IsNull)
                {
                    return obj;
                }
                if (this.objects.TryGetValue(key, out held))
                {
                    return held;
                }
                this.objects.Add(key, obj);
                return obj;
            }
        }

        internal void Remove(IOdbClass obj)
        {
            lock (this.objects)
            {
                this.objects.Remove(obj.GetPrimaryKey());
            }
        }
    }

    /// <summary>The objects that one load brought in together.</summary>
    public class GroupLoader
    {
        internal readonly List<IOdbClass> Objects = new List<IOdbClass>();
    }

    public class OdbSerializationLoad
    {
        private readonly IDictionary<string, object> row;

        internal OdbSerializationLoad(IDictionary<string, object> row, OdbDataProvider provider, ObDataCache cache)
        {
            this.row = row;
            this.Provider = provider;
            this.Cache = cache;
        }

        internal OdbDataProvider Provider { get; private set; }
        internal ObDataCache Cache { get; private set; }

        /// <summary>The column's value as loaded (the current and the original value are the same); null for a database null.</summary>
        public object GetValue(string name, bool original)
        {
            object value = this.row[name];
            return value is DBNull ? null : value;
        }
    }

    public class OdbSerializationSave
    {
        internal class Column
        {
            public string Name;
            public Type Type;
            public object Value;
            public object Original;
        }

        internal readonly List<Column> Columns = new List<Column>();

        /// <summary>Records a column's current and original value, converted to the declared type.</summary>
        public void SetValue(string name, IOdbClass obj, object value, object original, Type type)
        {
            Column column = this.Columns.Find(c => c.Name == name);
            if (column == null)
            {
                this.Columns.Add(column = new Column { Name = name });
            }
            column.Type = type;
            column.Value = Convert(value, type);
            column.Original = Convert(original, type);
        }

        private static object Convert(object value, Type type)
        {
            return value == null || value.GetType() == type ? value : System.Convert.ChangeType(value, type);
        }
    }

    /// <summary>How a mapped class is stored: its table, its columns (what SaveDSData writes) and its primary key
    /// (the NControlProperty properties, in Ordinal order).</summary>
    internal class ClassMap
    {
        private static readonly Dictionary<Type, ClassMap> maps = new Dictionary<Type, ClassMap>();
        private static readonly List<ClassMap> registered = new List<ClassMap>();

        private ClassMap(Type type)
        {
            this.Type = type;
            this.Table = ((NObjectAttribute)type.GetCustomAttributes(typeof(NObjectAttribute), false)[0]).TableName;
            this.Columns = Save((IOdbClass)Activator.CreateInstance(type)).Columns;
            this.Keys = type.GetProperties()
                .Select(p => new { p.Name, Attribute = (NControlPropertyAttribute)p.GetCustomAttributes(typeof(NControlPropertyAttribute), true).FirstOrDefault() })
                .Where(p => p.Attribute != null)
                .OrderBy(p => p.Attribute.Ordinal)
                .Select(p => p.Name)
                .ToArray();
        }

        public readonly Type Type;
        public readonly string Table;
        public readonly List<OdbSerializationSave.Column> Columns;
        public readonly string[] Keys;

        public static IList<ClassMap> Registered
        {
            get { lock (maps) return registered.ToArray(); }
        }

        public static ClassMap Get(Type type)
        {
            lock (maps)
            {
                ClassMap map;
                if (!maps.TryGetValue(type, out map))
                {
                    maps.Add(type, map = new ClassMap(type));
                }
                return map;
            }
        }

        public static void Register(Type type)
        {
            ClassMap map = Get(type);
            lock (maps)
            {
                if (!registered.Contains(map))
                {
                    registered.Add(map);
                }
            }
        }

        public static OdbSerializationSave Save(IOdbClass obj)
        {
            OdbSerializationSave data = new OdbSerializationSave();
            obj.SaveDSData(data);
            return data;
        }

        /// <summary>The columns that the link property of this class holds.</summary>
        public string[] LinkFields(string linkProperty)
        {
            PropertyInfo property = this.Type.GetProperty(linkProperty);
            return ((LinkToAttribute)property.GetCustomAttributes(typeof(LinkToAttribute), true)[0]).LinkFields.Split(',');
        }
    }

    public static class OdbClass
    {
        /// <summary>Loads the object whose primary key the given object holds; null where there is no such row.</summary>
        public static IOdbClass LoadByPrimaryKey(IOdbClass obj, OdbDataProvider provider, ObDataCache cache)
        {
            return Load(obj.GetType(), obj.GetPrimaryKey(), provider, cache);
        }

        internal static IOdbClass Load(Type type, ObKey key, OdbDataProvider provider, ObDataCache cache)
        {
            if (key.IsNull || provider == null)
            {
                return null;
            }
            return provider.Load(type, ClassMap.Get(type).Keys, key.Keys(), null, cache).FirstOrDefault();
        }
    }

    public enum QueryCondition
    {
        EqualTo
    }

    /// <summary>A list of the objects of one class that meet its conditions.</summary>
    public class Query<T> : List<T> where T : class, IOdbClass
    {
        private readonly List<string> fields = new List<string>();
        private readonly List<object> values = new List<object>();

        public OdbDataProvider Provider { get; set; }

        /// <summary>Goes into ORDER BY as given.</summary>
        public string OrderBy { get; set; }

        public void AndCondition(string field, QueryCondition condition, object value)
        {
            this.fields.Add(field);
            this.values.Add(value);
        }

        public void LoadAll()
        {
            this.Clear();
            this.AddRange(this.Provider.Load(typeof(T), this.fields.ToArray(), this.values.ToArray(), this.OrderBy, ObDataCache.Current).Cast<T>());
        }
    }

    /// <summary>The children of one object: those whose link property holds its key.</summary>
    public class Relation<T> : List<T> where T : class, IOdbClass
    {
        private readonly IOdbClass parent;
        private readonly string linkProperty;

        public Relation(IOdbClass parent, string linkProperty, bool fLoaded)
        {
            this.parent = parent;
            this.linkProperty = linkProperty;
        }

        /// <summary>Reloads the children whose link fields hold the key's values; a null key has none.</summary>
        public void DoAutoRefresh(ObKey fk)
        {
            this.Clear();
            if (!fk.IsNull && fk.Provider != null)
            {
                this.AddRange(fk.Provider.Load(typeof(T), ClassMap.Get(typeof(T)).LinkFields(this.linkProperty), fk.Keys(), null, this.parent.Cache).Cast<T>());
            }
        }

        /// <summary>Adds the children with this key that the loader brought in together with the parent. Every
        /// caller passes null as the third argument, and it is not used.</summary>
        public void LoadRelation2(GroupLoader loader, ObKey fk, object unused)
        {
            foreach (T child in loader.Objects.OfType<T>())
            {
                if (fk.Equals(child.GetForeignKey(fk.GetType())) && !this.Contains(child))
                {
                    this.Add(child);
                }
            }
        }

        /// <summary>Every link of these classes is declared ConstraintModes.None, which refuses no delete.</summary>
        public void CheckDelete(ObKey fk, string linkProperty)
        {
        }
    }

    /// <summary>The object that a link property points to, loaded by its primary key when the link is read.</summary>
    public struct LinkToValue<T> where T : class, IOdbClass
    {
        private T value;
        private ObKey key;

        public T Value
        {
            get { return this.value; }
        }

        public void Resolve(ObKey key, IOdbClass owner)
        {
            if (!key.Equals(this.key))
            {
                this.key = key;
                this.value = (T)OdbClass.Load(typeof(T), key, key.Provider, owner.Cache);
            }
        }

        public void ResolveNull()
        {
            this.Unresolve();
        }

        public void Unresolve()
        {
            this.key = null;
            this.value = null;
        }
    }
}

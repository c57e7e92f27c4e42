// Stand-in for the object mapper (Nolics.ORMapper), which no registry serves: the contracts and attributes that the
// provider's generated mapped classes are written against. The stand-in stores in SQLite (SQLDataProvider.cs).
using System;

namespace Nolics.ORMapper.Base
{
    /// <summary>A new object is None (Transient is the same state); Create makes it Created, a load or a commit
    /// Saved, Delete Deleted.</summary>
    public enum OdbObjectStates
    {
        None,
        Transient = None,
        Created,
        Saved,
        Deleted
    }

    public interface IOdbView
    {
        OdbDataProvider Provider { get; }
        ObDataCache Cache { get; }
        IOdbView LoadDSData(OdbSerializationLoad serInfo);
        void LoadedDSData(GroupLoader loader);
        void SaveDSData(OdbSerializationSave serInfo);
        void Attach(OdbDataProvider provider, ObDataCache cache);
    }

    public interface IOdbClass : IOdbView
    {
        OdbObjectStates CurrentState { get; }
        Transaction CurrentTransaction { get; }
        ObKey GetPrimaryKey();
        ObKey GetForeignKey(int index);
        ObKey GetForeignKey(Type keyType);
        void Create(Transaction tran, OdbDataProvider provider, ObDataCache cache);
        void Delete();
        void Undelete();
        void BeginCommit();
        void Join(Transaction tran);
        void Leave(Transaction tran, bool undo);
    }

    public interface IOdbEventCreate
    {
        void CreateObject(OdbDataProvider provider);
    }

    public interface IOdbEventVerify
    {
        void VerifyObject();
    }

    public interface IOdbEventDelete
    {
        void DeleteObject();
    }

    public class LengthException : Exception
    {
        public LengthException(string field, int length)
            : base(String.Format("{0} is longer than {1} characters.", field, length))
        {
        }
    }

    /// <summary>A mapped class is the table of this name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NObjectAttribute : Attribute
    {
        public string TableName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DataSourceAttribute : Attribute
    {
    }

    public class StringValueAttribute : Attribute
    {
        public int Length { get; set; }
    }

    public class GuidValueAttribute : Attribute
    {
        public bool AutoGenGUID { get; set; }

        public static object ValueToDS(Guid value)
        {
            return value;
        }

        public static Guid ValueFromDS(object value)
        {
            return value == null ? Guid.Empty : (Guid)value;
        }
    }

    public class EnumValueAttribute : Attribute
    {
        public static int ValueFromDS(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value);
        }
    }

    public class BooleanValueAttribute : Attribute
    {
        public static object SaveAsBool(bool value)
        {
            return value;
        }

        public static bool ValueFromDS(object value)
        {
            return value != null && Convert.ToBoolean(value);
        }
    }

    public class IntegerValueAttribute : Attribute
    {
        public static object ValueToDS(int value)
        {
            return value;
        }

        public static int ValueFromDS(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value);
        }
    }

    /// <summary>Key and PrimaryKey are one meaning: the property is part of the primary key.</summary>
    public enum NControlPropertyTypes
    {
        Key,
        PrimaryKey = Key
    }

    /// <summary>Marks a primary key property; Ordinal gives its place in the key.</summary>
    public class NControlPropertyAttribute : Attribute
    {
        public NControlPropertyAttribute(NControlPropertyTypes type)
        {
            this.Type = type;
        }

        public NControlPropertyTypes Type { get; private set; }
        public int Ordinal { get; set; }
    }

    public enum ConstraintModes
    {
        None
    }

    /// <summary>A link to the object whose primary key is held in LinkFields, comma separated.</summary>
    public class LinkToAttribute : Attribute
    {
        public string LinkFields { get; set; }
        public bool Indexed { get; set; }
        public ConstraintModes Constraint { get; set; }

        /// <summary>Whether objects of the linked class were loaded in the same group.</summary>
        public static bool LoadedInGroup(GroupLoader loader, Type linkedClass)
        {
            return loader.Objects.Exists(o => o.GetType() == linkedClass);
        }

        /// <summary>Reading the link has resolved it already; nothing is left to load.</summary>
        public static void PreloadLink(object value)
        {
        }
    }

    public class RelationToAttribute : Attribute
    {
        public string ChildLinkProperty { get; set; }
        public bool Transient { get; set; }
    }
}

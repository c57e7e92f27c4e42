// Stand-in for the object mapper (Nolics.ORMapper), which no registry serves: the transaction that writes mapped
// objects, and the helpers that the generated mapped classes call.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Nolics.ORMapper.Base
{
    /// <summary>The objects to write together. It can be used again after Commit.</summary>
    public class Transaction
    {
        private readonly List<IOdbClass> members = new List<IOdbClass>();

        /// <summary>Raised once after a successful commit; its handlers are then cleared.</summary>
        public event EventHandler EndCommit;

        public void Create(IOdbClass obj, OdbDataProvider provider)
        {
            obj.Create(this, provider, ObDataCache.Current);
        }

        /// <summary>Creates the object on the provider of the transaction's objects.</summary>
        public void Create(IOdbClass obj)
        {
            this.Create(obj, this.members[0].Provider);
        }

        public void Join(IOdbClass obj)
        {
            if (!this.members.Contains(obj))
            {
                obj.Join(this);
                this.members.Add(obj);
            }
        }

        public void Delete(IOdbClass obj)
        {
            this.Join(obj);
            obj.Delete();
        }

        public bool Contains(IOdbClass obj)
        {
            return obj != null && this.members.Contains(obj);
        }

        /// <summary>Takes the object out and undoes its uncommitted changes.</summary>
        public void Leave(IOdbClass obj)
        {
            this.members.Remove(obj);
            obj.Leave(this, true);
        }

        /// <summary>
        /// Runs each object's VerifyObject and then, while it is still in, its CreateObject or DeleteObject, also for
        /// the objects that these handlers add; then BeginCommit; then writes all in one database transaction.
        /// </summary>
        public void Commit()
        {
            List<IOdbClass> handled = new List<IOdbClass>();
            try
            {
                IOdbClass obj;
                while ((obj = this.members.Find(o => !handled.Contains(o))) != null)
                {
                    handled.Add(obj);
                    if (obj is IOdbEventVerify)
                    {
                        ((IOdbEventVerify)obj).VerifyObject();
                    }
                    if (!this.members.Contains(obj))
                    {
                        continue;
                    }
                    if (obj.CurrentState == OdbObjectStates.Created && obj is IOdbEventCreate)
                    {
                        ((IOdbEventCreate)obj).CreateObject(obj.Provider);
                    }
                    else if (obj.CurrentState == OdbObjectStates.Deleted && obj is IOdbEventDelete)
                    {
                        ((IOdbEventDelete)obj).DeleteObject();
                    }
                }

                foreach (IOdbClass member in this.members)
                {
                    member.BeginCommit();
                }
                if (this.members.Count > 0)
                {
                    this.members[0].Provider.Write(this.members);
                }
            }
            catch
            {
                this.EndCommit = null;
                this.LeaveAll(true);
                throw;
            }

            this.LeaveAll(false);
            EventHandler endCommit = this.EndCommit;
            this.EndCommit = null;
            if (endCommit != null)
            {
                endCommit(this, EventArgs.Empty);
            }
        }

        private void LeaveAll(bool undo)
        {
            foreach (IOdbClass member in this.members)
            {
                member.Leave(this, undo);
            }
            this.members.Clear();
        }
    }

    /// <summary>What the generated mapped classes call to keep their state.</summary>
    public static class OdbClassHelper
    {
        /// <summary>The stand-in keeps no per-instance state beside the class's own fields.</summary>
        public static void ContructClass(IOdbClass obj)
        {
        }

        /// <summary>A key property of a saved object cannot change.</summary>
        public static void CheckCPAssign(IOdbClass obj, string property, object oldValue, object newValue)
        {
            CheckAssign(obj, property, oldValue, newValue);
            if (obj.CurrentState == OdbObjectStates.Saved && !Equals(oldValue, newValue))
            {
                throw new InvalidOperationException(String.Format("Key property {0} of a saved object cannot change.", property));
            }
        }

        /// <summary>A deleted object cannot change.</summary>
        public static void CheckAssign(IOdbClass obj, string property, object oldValue, object newValue)
        {
            if (obj.CurrentState == OdbObjectStates.Deleted)
            {
                throw new InvalidOperationException(String.Format("Property {0} of a deleted object cannot change.", property));
            }
        }

        public static void CheckLinkAssign<T>(IOdbClass obj, string property, LinkToValue<T> link, T value) where T : class, IOdbClass
        {
            CheckAssign(obj, property, link.Value, value);
        }

        public static void PropertyChanged(PropertyChangedEventHandler handler, object sender, string property)
        {
            if (handler != null)
            {
                handler(sender, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>Foreign keys are built when they are asked for, so there is nothing to rebuild.</summary>
        public static void UpdateFK(IOdbClass obj, Type keyType)
        {
        }

        public static void BeginLoadClass(IOdbView obj, OdbSerializationLoad serInfo)
        {
        }

        /// <summary>Makes the loaded object saved, and gives the instance that the identity map holds for its row.</summary>
        public static IOdbView EndLoadClass(IOdbClass obj, OdbSerializationLoad serInfo, ref OdbObjectStates state, ref Transaction tran, ref OdbDataProvider provider, ref ObDataCache cache)
        {
            state = OdbObjectStates.Saved;
            tran = null;
            provider = serInfo.Provider;
            cache = serInfo.Cache;
            return cache.Add(obj);
        }

        public static void SaveClass(IOdbView obj, OdbSerializationSave serInfo)
        {
        }

        /// <summary>Makes the object created on the provider and joins it to the transaction.</summary>
        public static void CreateClass(IOdbClass obj, Transaction tran, OdbDataProvider provider, ObDataCache cache, ref OdbObjectStates state, ref OdbDataProvider objProvider, ref ObDataCache objCache)
        {
            state = OdbObjectStates.Created;
            objProvider = provider;
            objCache = cache;
            tran.Join(obj);
        }

        public static void UndeleteClass(IOdbClass obj, ref OdbObjectStates state)
        {
            if (state == OdbObjectStates.Deleted)
            {
                state = OdbObjectStates.Saved;
            }
        }

        public static void AttachProvider(IOdbView obj, OdbDataProvider provider, ObDataCache cache, ref OdbObjectStates state, ref OdbDataProvider objProvider, ref ObDataCache objCache)
        {
            objProvider = provider;
            objCache = cache;
        }

        public static void DeleteClass(IOdbClass obj, ref OdbObjectStates state)
        {
            state = OdbObjectStates.Deleted;
        }

        /// <summary>The stand-in has no checks beside the class's own (its nn_verifyData).</summary>
        public static void VerifyClass(IOdbClass obj)
        {
        }

        /// <summary>An object is in one transaction at a time.</summary>
        public static void JoinTransaction(IOdbClass obj, Transaction tran, ref Transaction objTran, ref OdbObjectStates state)
        {
            if (objTran != null && objTran != tran)
            {
                throw new InvalidOperationException("The object is in another transaction.");
            }
            objTran = tran;
        }

        /// <summary>After a commit a created object is saved and held by the identity map, and a deleted one leaves it;
        /// an undo takes a created object back to None and a deleted one back to saved.</summary>
        public static void LeaveTransaction(IOdbClass obj, Transaction tran, bool undo, ref Transaction objTran, ref OdbObjectStates state)
        {
            objTran = null;
            if (state == OdbObjectStates.Created)
            {
                state = undo ? OdbObjectStates.None : OdbObjectStates.Saved;
                if (!undo)
                {
                    obj.Cache.Add(obj);
                }
            }
            else if (state == OdbObjectStates.Deleted)
            {
                if (undo)
                {
                    state = OdbObjectStates.Saved;
                }
                else
                {
                    obj.Cache.Remove(obj);
                }
            }
        }
    }
}

/*
 * Holds one RSS feed record that an object-relational mapper stores in the sf_RssFeeds table,
 * keyed by Application plus ID. Each mapped value sits in a pair of fields: a current value
 * (_fld__) and the last committed value (_org__). Loading fills both fields of every pair and
 * saving writes both. Leaving a transaction either rolls the current values back or makes them the
 * new baseline. During commit, VerifyObject raises a cancellable "executing" event on the RSS
 * provider, then hooks the transaction's EndCommit so the matching "executed" event fires
 * afterwards. Deleting a feed also deletes its child channels in the same transaction.
 */
using System;
using System.Collections.Generic;
using Nolics.ORMapper;
using Nolics.ORMapper.Base;
using System.ComponentModel;
using System.Collections;
using Telerik;
using System.Runtime.CompilerServices;
using Telerik.Security;
using Telerik.Caching;

namespace Telerik.Rss.Data
{
    /// <summary>
    /// The composite primary key comes from the two properties marked NControlProperty Key:
    /// Application and then ID (Ordinal=1).
    /// </summary>
    [NObject(TableName="sf_RssFeeds"), DataSource]
    public class RssFeed : IRssFeed, IOdbEventCreate, IOdbEventVerify, IOdbEventDelete, IOdbClass, IOdbView, INotifyPropertyChanged
    {
        #region Non-generated Code

        /// <summary>
        /// Caches the result of the Provider property, which looks it up on first use and reuses it
        /// afterwards.
        /// </summary>
        private RssDataProvider provider;
        /// <summary>
        /// Gives IRssFeed callers the channel relation as a non-generic IList. Because it goes
        /// through Channels, every access refreshes the relation from the database.
        /// </summary>
        System.Collections.IList IRssFeed.Channels
        {
            get
            {
                return Channels;
            }
        }
        /// <summary>
        /// Delete hook called by the mapper. The feed's channels are deleted explicitly in the
        /// feed's own current transaction, so they are removed together with the feed.
        /// </summary>
        public void DeleteObject()
        {
            if (Channels.Count > 0)
            {
                Transaction transaction = ((IOdbClass)this).CurrentTransaction;
                // Takes a snapshot of the relation into a separate list, so the loop does not walk
                // the live relation while each channel is deleted. Channels_static is used here to
                // avoid a second refresh.
                List<RssChannel> channels = new List<RssChannel>(Channels_static);
                foreach (RssChannel channel in channels)
                {
                    transaction.Delete(channel);
                }
            }
        }

        /// <summary>
        /// Create hook. It stamps the creation time with local DateTime.Now and the owner with the
        /// signed-in user name from UserManager.
        /// </summary>
        public void CreateObject(OdbDataProvider provider)
        {
            DateCreated = DateTime.Now;
            Owner = UserManager.GetCurrentUserName();
        }

        /// <summary>
        /// Name of the mapper provider this object is attached to. It needs an attached object,
        /// because the underlying nn_provider is null until Create, Attach or a load sets it.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return ((IOdbView)this).Provider.Name;
            }
        }

        /// <summary>
        /// Finds the RSS data provider registered under the same name as the mapper provider, once
        /// per instance. A later provider change is not picked up.
        /// </summary>
        public RssDataProvider Provider
        {
            get
            {
                if (provider == null)
                {
                    provider = RssDataManager.Providers[ProviderName];
                }
                return provider;
            }
        }
        /// <summary>
        /// Holds the object state captured in VerifyObject. transaction_EndCommit runs after the
        /// commit, when the live state may already differ, and this field lets it report the same
        /// operation.
        /// </summary>
        OdbObjectStates executeState;
        /// <summary>
        /// Verify hook run during commit. State Created maps to "CreateRssFeed", Deleted maps to
        /// "DeleteRssFeed", and every other state maps to "UpdateRssFeed". Provider handlers
        /// receive the args before the data is written and may set Cancel.
        /// </summary>
        public void VerifyObject()
        {
            IOdbClass obj = this;
            ExecutingEventArgs args = null;
            this.executeState = obj.CurrentState;
            switch (this.executeState)
            {
                case OdbObjectStates.Created:
                    {
                        args = new ExecutingEventArgs("CreateRssFeed", this);
                        break;
                    }

                case OdbObjectStates.Deleted:
                    {
                        args = new ExecutingEventArgs("DeleteRssFeed", this);
                        break;
                    }

                default:
                    {
                        args = new ExecutingEventArgs("UpdateRssFeed", this);
                        break;
                    }
            }
            Transaction transaction = ((IOdbClass)this).CurrentTransaction;
            ((DefaultServiceProvider)Provider).OnExecuting(args);
            // A cancelled operation makes the object leave its current transaction, and no
            // EndCommit handler is attached.
            if (args.Cancel)
            {
                obj.CurrentTransaction.Leave(obj);
            }
            else
            {
                // Each verification that is not cancelled adds one EndCommit handler, so the
                // executed event follows a finished commit.
                transaction.EndCommit += new EventHandler(this.transaction_EndCommit);
                // A deleted row keeps its old modification time. Created and updated rows get
                // local DateTime.Now.
                if (obj.CurrentState != OdbObjectStates.Deleted)
                {
                    DateModified = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Runs once the transaction has committed. It uses the same state-to-name mapping as
        /// VerifyObject and adds the feed ID and IRssFeed as the type for OnExecuted listeners.
        /// </summary>
        private void transaction_EndCommit(object sender, EventArgs e)
        {
            ExecutedEventArgs args = null;
            switch (this.executeState)
            {
                case OdbObjectStates.Created:
                    {
                        args = new ExecutedEventArgs("CreateRssFeed", this.ID, typeof(IRssFeed), this);
                        break;
                    }
                case OdbObjectStates.Deleted:
                    {
                        args = new ExecutedEventArgs("DeleteRssFeed", this.ID, typeof(IRssFeed), this);
                        break;
                    }
                default:
                    {
                        args = new ExecutedEventArgs("UpdateRssFeed", this.ID, typeof(IRssFeed), this);
                        break;
                    }
            }
            ((DefaultServiceProvider)Provider).OnExecuted(args);
        }

        /// <summary>
        /// Bundles CacheDuration and CacheSlidingExpiration. A duration of zero or less reads back
        /// as null. For example, duration 30 with sliding true returns CacheSettings(30, true).
        /// Setting null sets the duration to 0 and leaves the sliding flag as it was.
        /// RequireCaching is not consulted here.
        /// </summary>
        public ICacheSettings CacheSettings
        {
            get
            {
                if (this.CacheDuration > 0)
                {
                    return new CacheSettings(this.CacheDuration, this.CacheSlidingExpiration);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    this.CacheDuration = value.Duration;
                    this.CacheSlidingExpiration = value.SlidingExpiration;
                }
                else
                {
                    this.CacheDuration = 0;
                }
            }
        }

        #endregion

        #region Code Generated by Telerik.DataAccess.OpenAccessMapping - DO NOT MODIFY BELOW

		/// <summary>Default constructor</summary>
		public RssFeed()
		{
			// The state starts as Transient from its field initializer. Provider, cache and
			// transaction stay null until Create, Attach, Join or a load sets them.
			OdbClassHelper.ContructClass(this);
		}



		/// <summary>
		/// These explicit interface members expose the mapper bookkeeping fields, which the
		/// OdbClassHelper methods update by ref.
		/// </summary>
		OdbDataProvider IOdbView.Provider
		{
			get
			{
				return this.nn_provider;
			}
		}

		ObDataCache IOdbView.Cache
		{
			get
			{
				return this.nn_cache;
			}
		}

		OdbObjectStates IOdbClass.CurrentState
		{
			get
			{
				return this.nn_state;
			}
		}

		Transaction IOdbClass.CurrentTransaction
		{
			get
			{
				return this.nn_transaction;
			}
		}

		#region Application (public virtual)

        /// <summary>
        /// First part of the key, up to 50 characters, checked in nn_verifyData. Key setters use
        /// CheckCPAssign instead of the CheckAssign used by the other properties.
        /// </summary>
        [StringValue(Length=50), NControlProperty(NControlPropertyTypes.Key)]
		public virtual System.String Application
		{
			get
			{
				return this._fld__Application;
			}
			set
			{
				OdbClassHelper.CheckCPAssign(this, "Application", this._fld__Application, value);
				this._fld__Application = value;
			    FirePropertyChanged("Application");
			}
		}

		#endregion Application

		#region ID (public virtual)

        /// <summary>
        /// Second part of the key. If it is still Guid.Empty when Create runs, Create assigns a new
        /// GUID.
        /// </summary>
        [GuidValue(AutoGenGUID=true), NControlProperty(NControlPropertyTypes.Key, Ordinal=1)]
		public virtual System.Guid ID
		{
			get
			{
				return this._fld__ID;
			}
			set
			{
				OdbClassHelper.CheckCPAssign(this, "ID", this._fld__ID, value);
				this._fld__ID = value;
			    FirePropertyChanged("ID");
			}
		}

		#endregion ID

		#region Name (public virtual)

        /// <summary>
        /// The StringValue lengths here match the limits enforced in nn_verifyData: Name 100, Url,
        /// ChannelUrl and Description 256, Owner 50.
        /// </summary>
        [StringValue(Length = 100)]
        public virtual System.String Name
		{
			get
			{
				return this._fld__Name;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "Name", this._fld__Name, value);
				this._fld__Name = value;
			    FirePropertyChanged("Name");
			}
		}

		#endregion Name

		#region Url (public virtual)

        [StringValue(Length = 256)]
        public virtual System.String Url
		{
			get
			{
				return this._fld__Url;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "Url", this._fld__Url, value);
				this._fld__Url = value;
			    FirePropertyChanged("Url");
			}
		}

		#endregion Url

		#region RssVersion (public virtual)

        /// <summary>
        /// Stored as an int: nn_SaveDSData casts the enum, and nn_LoadDSData converts the column
        /// back through EnumValueAttribute.
        /// </summary>
        [EnumValue]
		public virtual RssVersion RssVersion
		{
			get
			{
				return this._fld__RssVersion;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "RssVersion", this._fld__RssVersion, value);
				this._fld__RssVersion = value;
			    FirePropertyChanged("RssVersion");
			}
		}

		#endregion RssVersion

		#region ChannelUrl (public virtual)

        [StringValue(Length = 256)]
        public virtual System.String ChannelUrl
		{
			get
			{
				return this._fld__ChannelUrl;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "ChannelUrl", this._fld__ChannelUrl, value);
				this._fld__ChannelUrl = value;
			    FirePropertyChanged("ChannelUrl");
			}
		}

		#endregion ChannelUrl

		#region Description (public virtual)

        [StringValue(Length = 256)]
        public virtual System.String Description
		{
			get
			{
				return this._fld__Description;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "Description", this._fld__Description, value);
				this._fld__Description = value;
			    FirePropertyChanged("Description");
			}
		}

		#endregion Description

		#region DateCreated (public virtual)

        /// <summary>
        /// Converted by UtcDateTimeValueAttribute on both load and save. CreateObject fills it with
        /// local DateTime.Now.
        /// </summary>
        [Telerik.DataAccess.CustomTypes.UtcDateTimeValue]
		public virtual System.DateTime DateCreated
		{
			get
			{
				return this._fld__DateCreated;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "DateCreated", this._fld__DateCreated, value);
				this._fld__DateCreated = value;
			    FirePropertyChanged("DateCreated");
			}
		}

		#endregion DateCreated

		#region DateModified (public virtual)

        [Telerik.DataAccess.CustomTypes.UtcDateTimeValue]
		public virtual System.DateTime DateModified
		{
			get
			{
				return this._fld__DateModified;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "DateModified", this._fld__DateModified, value);
				this._fld__DateModified = value;
			    FirePropertyChanged("DateModified");
			}
		}

		#endregion DateModified

		#region Owner (public virtual)

        [StringValue(Length = 50)]
        public virtual System.String Owner
		{
			get
			{
				return this._fld__Owner;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "Owner", this._fld__Owner, value);
				this._fld__Owner = value;
			    FirePropertyChanged("Owner");
			}
		}

		#endregion Owner

		#region RequireCaching (public virtual)

        [BooleanValue]
        public virtual System.Boolean RequireCaching
		{
			get
			{
				return this._fld__RequireCaching;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "RequireCaching", this._fld__RequireCaching, value);
				this._fld__RequireCaching = value;
			    FirePropertyChanged("RequireCaching");
			}
		}

		#endregion RequireCaching

		#region CacheDuration (public virtual)

        /// <summary>
        /// Any value above zero makes CacheSettings return a settings object. Zero or a negative
        /// value means no cache settings.
        /// </summary>
        [IntegerValue]
        public virtual System.Int32 CacheDuration
		{
			get
			{
				return this._fld__CacheDuration;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "CacheDuration", this._fld__CacheDuration, value);
				this._fld__CacheDuration = value;
			    FirePropertyChanged("CacheDuration");
			}
		}

		#endregion CacheDuration

		#region CacheSlidingExpiration (public virtual)

        [BooleanValue]
        public virtual System.Boolean CacheSlidingExpiration
		{
			get
			{
				return this._fld__CacheSlidingExpiration;
			}
			set
			{
				OdbClassHelper.CheckAssign(this, "CacheSlidingExpiration", this._fld__CacheSlidingExpiration, value);
				this._fld__CacheSlidingExpiration = value;
			    FirePropertyChanged("CacheSlidingExpiration");
			}
		}

		#endregion CacheSlidingExpiration

		#region Channels (public virtual)

		/// <summary>
		/// Typed relation of RssChannel children that point back to their feed through the
		/// channel's Parent property.
		/// </summary>
		public class Relation__Channels : Relation<RssChannel>
		{
			public Relation__Channels(Nolics.ORMapper.Base.IOdbClass parent, string linkProperty, bool fLoaded) : base(parent, linkProperty, fLoaded) { }
		}


        /// <summary>
        /// Creates the relation on first use and then, on every read, asks it to auto-refresh with
        /// a Parent foreign key built from this feed's primary key. A feed without a complete key
        /// passes a DBNull-valued key.
        /// </summary>
        [RelationTo(ChildLinkProperty = "Parent", Transient = true)]
		public virtual RssFeed.Relation__Channels Channels
		{
			get
			{
			    if (this._fld__Channels == null)
			    {
					this._fld__Channels = new RssFeed.Relation__Channels(this, "Parent", false);
			    }
			    this._fld__Channels.DoAutoRefresh(new RssChannel.FK__Parent(((IOdbClass)this).GetPrimaryKey()));
			    return this._fld__Channels;
			}
		}

		/// <summary>
		/// Same relation object as Channels but with no refresh. DeleteObject and nn_LoadedDSData
		/// use it where a database round trip is not wanted.
		/// </summary>
		public virtual RssFeed.Relation__Channels Channels_static
		{
			get
			{
			    if (this._fld__Channels == null)
			    {
					this._fld__Channels = new RssFeed.Relation__Channels(this, "Parent", false);
			    }
			    return this._fld__Channels;
			}
		}

		#endregion Channels







		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;



		#region Event firing methods and overrides (public virtual)

		/// <summary>
		/// Passes the event delegate, which is null when nobody subscribed, to the helper that
		/// raises PropertyChanged.
		/// </summary>
		public virtual void FirePropertyChanged(System.String propertyName)
		{
            OdbClassHelper.PropertyChanged(this.PropertyChanged, this, propertyName);
		}


		#endregion

		#region Key helper (public)

		/// <summary>
		/// Returns a DBNull key while either part is unset. For example, Application "x" with ID
		/// Guid.Empty yields the null key. Only when both parts are present does it build the
		/// composite PrimaryKey.
		/// </summary>
		Nolics.ORMapper.Base.ObKey IOdbClass.GetPrimaryKey()
		{
			if (( this._fld__Application == null || this._fld__ID == default(System.Guid)))
			{
				return new PrimaryKey(this.nn_provider, System.DBNull.Value);
			}
			return new PrimaryKey(this.nn_provider, this._fld__Application, this._fld__ID);
		}

		#endregion

		#region IODBSerializable Members

		/// <summary>
		/// The order matters: BeginLoadClass, then the field fill, then EndLoadClass, which sets
		/// state, transaction, provider and cache by ref and returns the view that callers should
		/// use.
		/// </summary>
		IOdbView IOdbView.LoadDSData(OdbSerializationLoad serInfo)
		{
			OdbClassHelper.BeginLoadClass(this, serInfo);
							this.nn_LoadDSData(serInfo);
			return OdbClassHelper.EndLoadClass(this, serInfo, ref this.nn_state, ref this.nn_transaction, ref this.nn_provider, ref this.nn_cache);
		}

		/// <summary>
		/// Reads each column twice. The false flag gives the current value and the true flag gives
		/// the original one, so change tracking survives a reload. The channel relation is replaced
		/// by a fresh, not-yet-loaded one.
		/// </summary>
		protected virtual void nn_LoadDSData(OdbSerializationLoad serInfo)
		{
			this._fld__Application = (System.String)serInfo.GetValue("Application", false);
			this._org__Application = (System.String)serInfo.GetValue("Application", true);
			this._fld__ID = GuidValueAttribute.ValueFromDS(serInfo.GetValue("ID", false));
			this._org__ID = GuidValueAttribute.ValueFromDS(serInfo.GetValue("ID", true));
			this._fld__Name = (System.String)serInfo.GetValue("Name", false);
			this._org__Name = (System.String)serInfo.GetValue("Name", true);
			this._fld__Url = (System.String)serInfo.GetValue("Url", false);
			this._org__Url = (System.String)serInfo.GetValue("Url", true);
			this._fld__RssVersion = (RssVersion)EnumValueAttribute.ValueFromDS(serInfo.GetValue("RssVersion", false));
			this._org__RssVersion = (RssVersion)EnumValueAttribute.ValueFromDS(serInfo.GetValue("RssVersion", true));
			this._fld__ChannelUrl = (System.String)serInfo.GetValue("ChannelUrl", false);
			this._org__ChannelUrl = (System.String)serInfo.GetValue("ChannelUrl", true);
			this._fld__Description = (System.String)serInfo.GetValue("Description", false);
			this._org__Description = (System.String)serInfo.GetValue("Description", true);
			this._fld__DateCreated = Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateCreated", false));
			this._org__DateCreated = Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateCreated", true));
			this._fld__DateModified = Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateModified", false));
			this._org__DateModified = Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateModified", true));
			this._fld__Owner = (System.String)serInfo.GetValue("Owner", false);
			this._org__Owner = (System.String)serInfo.GetValue("Owner", true);
			this._fld__RequireCaching = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("RequireCaching", false));
			this._org__RequireCaching = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("RequireCaching", true));
			this._fld__CacheDuration = IntegerValueAttribute.ValueFromDS(serInfo.GetValue("CacheDuration", false));
			this._org__CacheDuration = IntegerValueAttribute.ValueFromDS(serInfo.GetValue("CacheDuration", true));
			this._fld__CacheSlidingExpiration = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("CacheSlidingExpiration", false));
			this._org__CacheSlidingExpiration = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("CacheSlidingExpiration", true));
			this._fld__Channels = new RssFeed.Relation__Channels(this, "Parent", false);
		}


        void IOdbView.LoadedDSData(GroupLoader loader)
        {
            this.nn_LoadedDSData(loader);
        }

        /// <summary>
        /// After a group load, fills the channel relation from the shared loader with the Parent
        /// key. This avoids a separate query per feed.
        /// </summary>
        protected virtual void nn_LoadedDSData(GroupLoader loader)
        {
            this.Channels_static.LoadRelation2(loader, new RssChannel.FK__Parent(((IOdbClass)this).GetPrimaryKey()), null);
        }


		/// <summary>
		/// The helper saves the base data first, and then the column pairs are written.
		/// </summary>
		void IOdbView.SaveDSData(Nolics.ORMapper.Base.OdbSerializationSave serInfo)
		{
			OdbClassHelper.SaveClass(this, serInfo);
							this.nn_SaveDSData(serInfo);
		}

		/// <summary>
		/// Writes current and original values side by side for every column. The enum goes out as
		/// int and the booleans go through SaveAsBool. The Channels relation is not written here.
		/// </summary>
		protected virtual void nn_SaveDSData(Nolics.ORMapper.Base.OdbSerializationSave serInfo)
		{
			serInfo.SetValue("Application", this, this._fld__Application, this._org__Application, typeof(System.String));
			serInfo.SetValue("ID", this, GuidValueAttribute.ValueToDS(this._fld__ID), GuidValueAttribute.ValueToDS(this._org__ID), typeof(System.Guid));
			serInfo.SetValue("Name", this, this._fld__Name, this._org__Name, typeof(System.String));
			serInfo.SetValue("Url", this, this._fld__Url, this._org__Url, typeof(System.String));
			serInfo.SetValue("RssVersion", this, (int)this._fld__RssVersion, (int)this._org__RssVersion, typeof(int));
			serInfo.SetValue("ChannelUrl", this, this._fld__ChannelUrl, this._org__ChannelUrl, typeof(System.String));
			serInfo.SetValue("Description", this, this._fld__Description, this._org__Description, typeof(System.String));
			serInfo.SetValue("DateCreated", this, Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueToDS(this._fld__DateCreated), Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueToDS(this._org__DateCreated), typeof(System.DateTime));
			serInfo.SetValue("DateModified", this, Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueToDS(this._fld__DateModified), Telerik.DataAccess.CustomTypes.UtcDateTimeValueAttribute.ValueToDS(this._org__DateModified), typeof(System.DateTime));
			serInfo.SetValue("Owner", this, this._fld__Owner, this._org__Owner, typeof(System.String));
			serInfo.SetValue("RequireCaching", this, BooleanValueAttribute.SaveAsBool(this._fld__RequireCaching), BooleanValueAttribute.SaveAsBool(this._org__RequireCaching), typeof(System.Boolean));
			serInfo.SetValue("CacheDuration", this, IntegerValueAttribute.ValueToDS(this._fld__CacheDuration), IntegerValueAttribute.ValueToDS(this._org__CacheDuration), typeof(System.Int32));
			serInfo.SetValue("CacheSlidingExpiration", this, BooleanValueAttribute.SaveAsBool(this._fld__CacheSlidingExpiration), BooleanValueAttribute.SaveAsBool(this._org__CacheSlidingExpiration), typeof(System.Boolean));
		}

		#endregion

		#region Membership NObjectHelper methods (public) 

		/// <summary>
		/// Create a new persistent instance of this class in the specified <see cref="Transaction"/>.
		/// And operations on this class within this transaction block can join this object.
		/// The class will committed to the specified data provider in that <see cref="Transaction"/>.
		/// This persistent class will be referenced by the specified <see cref="ObDataCache"/> until the transaction completes.
		/// </summary>
		/// <param name="tran">the new persistent object transaction</param>
		/// <param name="provider">the new persistent object data provider</param>
		/// <param name="cache">the new persistent object data cache</param>
		public virtual void Create(Transaction tran, OdbDataProvider provider, ObDataCache cache)
		{
			// The ID is filled before nn_committed, so the baseline copy already contains the
			// final key when the helper registers the object with the transaction, provider and
			// cache.
			if (this._fld__ID == default(System.Guid))
			{
				this._fld__ID = System.Guid.NewGuid();
			}
			nn_committed();
			OdbClassHelper.CreateClass(this, tran, provider, cache, ref this.nn_state, ref this.nn_provider, ref this.nn_cache);
		}

		void IOdbClass.Undelete()
		{
			OdbClassHelper.UndeleteClass(this, ref this.nn_state);
		}

		/// <summary>
		/// Attach this preresistent persistent object to the specified provider and cache.
		/// The attached object will operate independently until its Commit method is called.
		/// The committed object will be referenced by the special cache until the transaction completes.
		/// </summary>
		/// <param name="provider">the attached persistent object data provider</param>
		/// <param name="cache">the attached persistent object data cache</param>
		void IOdbView.Attach(OdbDataProvider provider, ObDataCache cache)
		{
			OdbClassHelper.AttachProvider(this, provider, cache, ref this.nn_state, ref this.nn_provider, ref this.nn_cache);
		}
		/// <summary>
		/// Delete the specified persistent object.
		/// The specified object must be transient when this method was called.
		/// After the transaction completes, the specified object will become a transient object with deleted state.
		/// </summary>
		public virtual void Delete()
		{
			// Channel checks run first, through nn_DeleteObject, and only then does DeleteClass
			// mark the object as deleted.
			nn_DeleteObject();
			OdbClassHelper.DeleteClass(this, ref this.nn_state);
		}

		/// <summary>
		/// Override this method to perform any operation when the object will be delete.
		/// </summary>
		protected virtual void nn_DeleteObject()
		{
            // Gives the relation a chance to check or handle children linked through Parent before
            // the feed is marked deleted.
            Channels.CheckDelete(new RssChannel.FK__Parent(((IOdbClass)this).GetPrimaryKey()), "Parent");
		}

		void IOdbClass.BeginCommit()
		{
			// Generic class verification runs before the length checks. Either one can stop the
			// commit by throwing.
			OdbClassHelper.VerifyClass(this);
			this.nn_verifyData();
		}

		/// <summary>
		/// Call this method to verify the value of all fields in this object.
		/// </summary>
		protected virtual void nn_verifyData()
		{
			// A null string passes. Only an over-long value throws LengthException with the field
			// name and limit, for example a 101-character Name raises LengthException("Name",
			// 100).
			if (this.Application != null && this.Application.Length > 50)
			{
				throw new LengthException("Application", 50);
			}
			if (this.Name != null && this.Name.Length > 100)
			{
				throw new LengthException("Name", 100);
			}
			if (this.Url != null && this.Url.Length > 256)
			{
				throw new LengthException("Url", 256);
			}
			if (this.ChannelUrl != null && this.ChannelUrl.Length > 256)
			{
				throw new LengthException("ChannelUrl", 256);
			}
			if (this.Description != null && this.Description.Length > 256)
			{
				throw new LengthException("Description", 256);
			}
			if (this.Owner != null && this.Owner.Length > 50)
			{
				throw new LengthException("Owner", 50);
			}
		}

		/// <summary>
		/// Let this object join an existing transation.
		/// You don't have to call this method.
		/// </summary>
		/// <param name="tran">join the Transaction</param>
		void IOdbClass.Join(Transaction tran)
		{
				OdbClassHelper.JoinTransaction(this, tran, ref this.nn_transaction, ref this.nn_state);
		}

		/// <summary>
		/// End participating in this transaction. This method should be
        /// called only by the transaction that this object is joined with.
		/// </summary>
		/// <param name="tran">the leaving transaction</param>
		/// <param name="undo">true to undo all changes to this instance that were made, in the specified transaction</param>
		void IOdbClass.Leave(Transaction tran, bool undo)
		{
			OdbClassHelper.LeaveTransaction(this, tran, undo, ref this.nn_transaction, ref this.nn_state);
			// After the helper detaches the object, an undo restores every current value from its
			// original. Otherwise the current values become the new originals.
			if (undo) nn_undo(); else nn_committed();
		}

		/// <summary>
		/// Override this method to undo any change of this object when the current transaction did a rollback.
		/// </summary>
		protected virtual void nn_undo()
		{
			// Restores the scalar fields only. The Channels relation is left as it is.
			this._fld__Application = _org__Application;
			this._fld__ID = _org__ID;
			this._fld__Name = _org__Name;
			this._fld__Url = _org__Url;
			this._fld__RssVersion = _org__RssVersion;
			this._fld__ChannelUrl = _org__ChannelUrl;
			this._fld__Description = _org__Description;
			this._fld__DateCreated = _org__DateCreated;
			this._fld__DateModified = _org__DateModified;
			this._fld__Owner = _org__Owner;
			this._fld__RequireCaching = _org__RequireCaching;
			this._fld__CacheDuration = _org__CacheDuration;
			this._fld__CacheSlidingExpiration = _org__CacheSlidingExpiration;
		}

		/// <summary>
		/// Override this method to commit any change of this object when the current transaction did a commit.
		/// </summary>
		protected virtual void nn_committed()
		{
			// Copies current into original, so a later rollback returns to this point.
			this._org__Application = this._fld__Application;
			this._org__ID = this._fld__ID;
			this._org__Name = this._fld__Name;
			this._org__Url = this._fld__Url;
			this._org__RssVersion = this._fld__RssVersion;
			this._org__ChannelUrl = this._fld__ChannelUrl;
			this._org__Description = this._fld__Description;
			this._org__DateCreated = this._fld__DateCreated;
			this._org__DateModified = this._fld__DateModified;
			this._org__Owner = this._fld__Owner;
			this._org__RequireCaching = this._fld__RequireCaching;
			this._org__CacheDuration = this._fld__CacheDuration;
			this._org__CacheSlidingExpiration = this._fld__CacheSlidingExpiration;
		}





		#endregion

		#region IODBStorable methods

		Nolics.ORMapper.Base.ObKey IOdbClass.GetForeignKey(int index)
		{
			return this.nn_GetForeignKey(index);
		}

		Nolics.ORMapper.Base.ObKey IOdbClass.GetForeignKey(System.Type keyType)
		{
			return this.nn_GetForeignKey(keyType);
		}

		/// <summary>
		/// The feed has no foreign keys of its own. Both overloads return null for every index and
		/// every type.
		/// </summary>
		protected virtual Nolics.ORMapper.Base.ObKey nn_GetForeignKey(int index)
		{
			return null;
		}

		protected virtual Nolics.ORMapper.Base.ObKey nn_GetForeignKey(Type keyType)
		{
			return null;
		}


        #endregion

        #region Variable Declarations

		private Nolics.ORMapper.Base.OdbObjectStates nn_state = Nolics.ORMapper.Base.OdbObjectStates.Transient;
		private Nolics.ORMapper.Base.OdbDataProvider nn_provider = null;
		private Nolics.ORMapper.Base.ObDataCache nn_cache = null;
		private Nolics.ORMapper.Base.Transaction nn_transaction = null;
		/// <summary>
		/// Each mapped column has a pair: _fld__ is the value being edited and _org__ is the last
		/// committed or loaded value used for undo and for saving originals.
		/// </summary>
		private System.String _fld__Application;
		private System.String _org__Application;
		private System.Guid _fld__ID;
		private System.Guid _org__ID;
		private System.String _fld__Name;
		private System.String _org__Name;
		private System.String _fld__Url;
		private System.String _org__Url;
		private RssVersion _fld__RssVersion;
		private RssVersion _org__RssVersion;
		private System.String _fld__ChannelUrl;
		private System.String _org__ChannelUrl;
		private System.String _fld__Description;
		private System.String _org__Description;
		private System.DateTime _fld__DateCreated;
		private System.DateTime _org__DateCreated;
		private System.DateTime _fld__DateModified;
		private System.DateTime _org__DateModified;
		private System.String _fld__Owner;
		private System.String _org__Owner;
		private System.Boolean _fld__RequireCaching;
		private System.Boolean _org__RequireCaching;
		private System.Int32 _fld__CacheDuration;
		private System.Int32 _org__CacheDuration;
		private System.Boolean _fld__CacheSlidingExpiration;
		private System.Boolean _org__CacheSlidingExpiration;
		/// <summary>
		/// Created lazily by Channels or Channels_static, and replaced on every load.
		/// </summary>
		private RssFeed.Relation__Channels _fld__Channels;

		#endregion Variable Declarations

		#region NFW Primary Key 'PK_RssFeeds'
		/// <summary>
		/// Composite key object holding Application and ID. Equality and hashing use both parts.
		/// </summary>
		public class PrimaryKey : ObKey
		{
			private System.String f__Application;private System.Guid f__ID;

            public PrimaryKey(OdbDataProvider _provider, System.String p__Application, System.Guid p__ID) :
                    base(_provider)
			{
				this.f__Application = p__Application;
				this.f__ID = p__ID;
			}

			/// <summary>
			/// Rebuilds a key from another key whose Keys() returns Application at index 0 and ID
			/// at index 1, the same order used by Keys below.
			/// </summary>
			public PrimaryKey(ObKey key)
				: base(key)
			{
				object[] keys = key.Keys();
				this.f__Application = (System.String)keys[0];
				this.f__ID = (System.Guid)keys[1];
			}

            /// <summary>
            /// Null key, used when the feed's key is incomplete.
            /// </summary>
            public PrimaryKey(OdbDataProvider _provider, System.DBNull _null) :
                    base(_provider, _null)
			{
			}

			/// <summary>
			/// Casts the other key to PrimaryKey and compares both parts. Application uses string
			/// value equality.
			/// </summary>
			protected override bool KeysEqual(ObKey key)
			{
				return this.f__Application == ((PrimaryKey)key).f__Application &&
					this.f__ID == ((PrimaryKey)key).f__ID;
			}

			/// <summary>
			/// Combines the hashes of both parts through ObKey.AddHash, so keys that compare equal
			/// also hash equally.
			/// </summary>
			protected override int KeysHash()
			{
				return ObKey.AddHash(this.f__Application.GetHashCode(), this.f__ID.GetHashCode());
			}

			public override object[] Keys()
			{
                return new object[] { this.f__Application, this.f__ID };
			}
		}

		#endregion NFW Primary Key 'PK_RssFeeds'
    }
    #endregion Code Generated by Telerik.DataAccess.OpenAccessMapping - DO NOT MODIFY
}

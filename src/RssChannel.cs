/*
 * Maps an RSS channel to a row of table sf_RssChannels through the ORMapper base. Each of the ten
 * columns has a current field and an original copy, so a transaction can roll edits back or make
 * them the new baseline. Key-value settings are stored as child RssChannelSettings rows linked by
 * their Parent property: the Settings dictionary is built from them on first read, and
 * VerifyObject writes changes back. The link to the owning RssFeed is formed from Application and
 * ParentID, so changing either part drops the resolved link and refreshes the foreign key. The
 * mapper drives loading, saving, creating, joining, leaving and deleting through the IOdbView and
 * IOdbClass members.
 */
namespace Telerik.Rss.Data
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Runtime.CompilerServices;
	using Nolics.ORMapper.Base;
	using Telerik.DataAccess.CustomTypes;
	using Telerik.Utilities;
	using Telerik.Security;
	
	[NObjectAttribute(TableName="sf_RssChannels")]
	[DataSourceAttribute()]
	public class RssChannel : IRssChannel, IOdbEventCreate, IOdbEventVerify, IOdbEventDelete, IOdbClass, IOdbView, INotifyPropertyChanged
	{
		/// <summary>
		/// Built from the child rows on first read of Settings; edits made to it reach the database
		/// only when VerifyObject copies them into rows.
		/// </summary>
		private System.Collections.Generic.IDictionary< string, string > settings;

		/// <summary>
		/// Provider, cache, transaction and state are assigned in this class only by passing them
		/// by ref to OdbClassHelper during load, create, attach, join, leave, delete and undelete.
		/// </summary>
		private OdbDataProvider               nn_provider;
		
		private ObDataCache                   nn_cache;
		
		private Transaction                   nn_transaction;
		
		private OdbObjectStates               nn_state;
		
		/// <summary>
		/// The _fld__ fields hold current values and the _org__ fields hold the values from the
		/// last load or commit; both go to SaveDSData, nn_undo copies _org__ to _fld__, and
		/// nn_committed copies the other way.
		/// </summary>
		private string _fld__Application;
		private string _org__Application;
		private Guid _fld__ID;
		private Guid _org__ID;
		private string _fld__Name;
		private string _org__Name;
		private string _fld__Description;
		private string _org__Description;
		private string _fld__TypeName;
		private string _org__TypeName;
		private string _fld__Owner;
		private string _org__Owner;
		private string _fld__SettingsControl;
		private string _org__SettingsControl;
		private DateTime _fld__DateCreated;
		private DateTime _org__DateCreated;
		private DateTime _fld__DateModified;
		private DateTime _org__DateModified;
		private Guid _fld__ParentID;
		private Guid _org__ParentID;
		/// <summary>
		/// Caches the resolved RssFeed; Unresolve is called whenever Application or ParentID
		/// changes so the next Parent read looks it up again.
		/// </summary>
		private LinkToValue<RssFeed> _fld__Parent;
		private Relation__SettingsImpl _fld__SettingsImpl;
		
		/// <summary>
		/// Stored in TypeName as the type's full name, a comma and its assembly's full name; a null
		/// or empty TypeName reads back as null, and assigning null stores an empty string.
		/// </summary>
		public Type ClientType
		{
			get 
			{ 
				if(string.IsNullOrEmpty(this.TypeName))
				{
					return null;						
				}
				return TypeResolutionService.ResolveType(this.TypeName);
			}
			set 
			{
				if(value == null)
				{
					this.TypeName = string.Empty;
				}
				else
				{
					// The combined name must fit within 256 characters, or nn_verifyData throws a
					// LengthException at commit.
					this.TypeName = value.FullName + ", " + value.Assembly.FullName;
				}
			}
		}

		public IDictionary< string, string > Settings
		{
			get
			{
				if (settings == null)
				{
					// Reading SettingsImpl.Count refreshes the relation once; the loop then uses
					// SettingsImpl_static so it does not refresh again. Two rows with the same Key
					// would make Dictionary.Add throw.
					settings = new Dictionary< string, string >(SettingsImpl.Count);

					foreach (RssChannelSettings s in SettingsImpl_static)
						settings.Add(s.Key, s.Value);
				}

				return settings;
			}
		}

		/// <summary>
		/// Deletes every settings row in the current transaction, so it needs the object to be
		/// joined. The condition counts the cached dictionary, whose first read loads the rows.
		/// </summary>
		public void DeleteObject()
		{
			if (this.Settings.Count > 0)
			{
				Transaction transaction = ((IOdbClass)this).CurrentTransaction;
				// The relation is copied into a list first, so the deletions are not made while
				// the relation itself is being enumerated.
				List< RssChannelSettings > settingsForDeletion = new List< RssChannelSettings >(this.SettingsImpl_static);
				foreach (RssChannelSettings rcs in settingsForDeletion)
					transaction.Delete(rcs);
			}
			return;
		}
		
		/// <summary>
		/// Writes the Settings dictionary back to child rows, unless the object is marked deleted.
		/// For each pair it searches the rows linearly by key. With the dictionary {a:1, b:2} and
		/// rows {a:1}, row a is left untouched and a new row b with value 2 is created.
		/// </summary>
		public void VerifyObject()
		{
			IOdbClass obj = this;

			if (obj.CurrentState == OdbObjectStates.Deleted)
				return;
			
			RssChannelSettings setting;
			int count, i;

			foreach(KeyValuePair< string, string > pair in this.Settings)
			{
				setting = null;
				// The count comes through SettingsImpl, which refreshes the relation; indexing
				// goes through SettingsImpl_static, which does not refresh.
				count = this.SettingsImpl.Count;
				for (i = 0; i < count; i++)
				{
					if ( this.SettingsImpl_static[i].Key == pair.Key )
					{
						setting = this.SettingsImpl_static[i];
						if( setting.Value == pair.Value )
							break;

						// The existing row is joined to this object's transaction before its value
						// changes, so the change becomes part of that transaction.
						obj.CurrentTransaction.Join( setting );
						setting.Value = pair.Value;
						break;
					}
				}
				if (setting == null)
				{
					// The new row gets its Key and its Parent link before Create, so it enters the
					// transaction already tied to this channel.
					setting = new RssChannelSettings();
					setting.Key	= pair.Key;
					setting.Parent = this;
					obj.CurrentTransaction.Create( setting );
					setting.Value = pair.Value;
				}
			}
		}
		
		/// <summary>
		/// Sets the creation time from DateTime.Now and the owner from the current user's name.
		/// </summary>
		public void CreateObject( OdbDataProvider provider )
		{
			this.DateCreated = DateTime.Now;

			this.Owner = UserManager.GetCurrentUserName();
		}

		public RssChannel()
		{
			OdbClassHelper.ContructClass( this );
		}
		
		
		OdbDataProvider IOdbView.Provider
		{
			get { return nn_provider; } 
		}
		
		ObDataCache IOdbView.Cache
		{
			get { return nn_cache; } 
		}

		OdbObjectStates IOdbClass.CurrentState
		{
			get { return nn_state; }
		}
		
		Transaction IOdbClass.CurrentTransaction
		{
			get { return nn_transaction; }
		}
		
		/// <summary>
		/// First part of the primary key and also part of the Parent link, so a change drops the
		/// resolved Parent and recomputes its foreign key. Key properties are checked with
		/// CheckCPAssign instead of CheckAssign.
		/// </summary>
		[ NControlPropertyAttribute(NControlPropertyTypes.PrimaryKey) ]
		[ StringValueAttribute(Length=50) ]
		public virtual string Application
		{
			get { return _fld__Application; }
			set
			{
				OdbClassHelper.CheckCPAssign( this, "Application", _fld__Application, value );
				_fld__Application = value;
				FirePropertyChanged( "Application" );
				_fld__Parent.Unresolve();
				OdbClassHelper.UpdateFK( this, typeof(FK__Parent) );
			}
		}
		
		/// <summary>
		/// Second part of the primary key. If it is still empty when Create runs, Create assigns a
		/// new GUID.
		/// </summary>
		[ GuidValueAttribute(AutoGenGUID=true) ]
		[ NControlPropertyAttribute(NControlPropertyTypes.PrimaryKey, Ordinal=1) ]
		public virtual Guid ID
		{
			get { return _fld__ID; }
			set
			{
				OdbClassHelper.CheckCPAssign( this, "ID", _fld__ID, value );
				_fld__ID = value;
				FirePropertyChanged( "ID" );
			}
		}
		
		[ StringValueAttribute(Length=50) ]
		public virtual string Name
		{
			get { return _fld__Name; }
			set
			{
				OdbClassHelper.CheckAssign( this, "Name", _fld__Name, value );
				_fld__Name = value;
				FirePropertyChanged( "Name" );
			}
		}
		
		[ StringValueAttribute(Length=256) ]
		public virtual string Description
		{
			get { return _fld__Description; }
			set
			{
				OdbClassHelper.CheckAssign( this, "Description", _fld__Description, value );
				_fld__Description = value;
				FirePropertyChanged( "Description" );
			}
		}
		
		[ StringValueAttribute(Length=256) ]
		public virtual string TypeName
		{
			get { return _fld__TypeName; }
			set
			{
				OdbClassHelper.CheckAssign( this, "TypeName", _fld__TypeName, value );
				_fld__TypeName = value;
				FirePropertyChanged( "TypeName" );
			}
		}
		
		[ StringValueAttribute(Length=50) ]
		public virtual string Owner
		{
			get { return _fld__Owner; }
			set
			{
				OdbClassHelper.CheckAssign( this, "Owner", _fld__Owner, value );
				_fld__Owner = value;
				FirePropertyChanged( "Owner" );
			}
		}
		
		[ StringValueAttribute(Length=250) ]
		public virtual string SettingsControl
		{
			get { return _fld__SettingsControl; }
			set
			{
				OdbClassHelper.CheckAssign( this, "SettingsControl", _fld__SettingsControl, value );
				_fld__SettingsControl = value;
				FirePropertyChanged( "SettingsControl" );
			}
		}
		
		[ UtcDateTimeValueAttribute() ]
		public virtual DateTime DateCreated
		{
			get { return _fld__DateCreated; }
			set
			{
				OdbClassHelper.CheckAssign( this, "DateCreated", _fld__DateCreated, value );
				_fld__DateCreated = value;
				FirePropertyChanged( "DateCreated" );
			}
		}
		
		[ UtcDateTimeValueAttribute() ]
		public virtual DateTime DateModified
		{
			get { return _fld__DateModified; }
			set
			{
				OdbClassHelper.CheckAssign( this, "DateModified", _fld__DateModified, value );
				_fld__DateModified = value;
				FirePropertyChanged( "DateModified" );
			}
		}
		
		/// <summary>
		/// Together with Application, identifies the parent RssFeed. Like Application, a change
		/// drops the resolved Parent and recomputes its foreign key.
		/// </summary>
		[ GuidValueAttribute() ]
		public virtual Guid ParentID
		{
			get { return _fld__ParentID; }
			set
			{
				OdbClassHelper.CheckAssign( this, "ParentID", _fld__ParentID, value );
				_fld__ParentID = value;
				FirePropertyChanged( "ParentID" );
				_fld__Parent.Unresolve();
				OdbClassHelper.UpdateFK( this, typeof(FK__Parent) );
			}
		}
		
		[ LinkToAttribute(LinkFields="Application,ParentID", Indexed=true, Constraint=ConstraintModes.None) ]
		public virtual RssFeed Parent
		{
			// A null Application or an empty ParentID resolves to no parent. Otherwise the feed is
			// looked up by the RssFeed key built from Application and ParentID.
			get 
			{
				if(_fld__Application == null || _fld__ParentID == new Guid())
				{
					_fld__Parent.ResolveNull();
				}
				else
				{
					_fld__Parent.Resolve( new RssFeed.PrimaryKey( ((IOdbView)this).Provider, _fld__Application, _fld__ParentID ), this );
				}
				return _fld__Parent.Value;
			}
			// Clearing sets Application to null and ParentID to an empty GUID. Otherwise the
			// feed's key parts are copied in order, with Application at [0] and ID at [1]. Each
			// property setter runs, so Unresolve and UpdateFK run twice, and the first call sees
			// the old ParentID.
			set
			{
				OdbClassHelper.CheckLinkAssign( this, "Parent", _fld__Parent, value );
				if(value == null)
				{
					this.Application = null;
					this.ParentID = new Guid();
				}
				else
				{
					object[] fkKeys = ((IOdbClass)value).GetPrimaryKey().Keys();
					this.Application = ((string)fkKeys[0]);
					this.ParentID = ((Guid)fkKeys[1]);
				}
			}
		}
		
		[ RelationToAttribute(Transient=true, ChildLinkProperty="Parent") ]
		public virtual Relation__SettingsImpl SettingsImpl
		{
			// Every read refreshes the relation for this channel's current primary key;
			// SettingsImpl_static returns the same instance without a refresh, so loops use that
			// instead.
			get
			{
				if (_fld__SettingsImpl == null) _fld__SettingsImpl = new Relation__SettingsImpl( this, "Parent", false );
				_fld__SettingsImpl.DoAutoRefresh( new RssChannelSettings.FK__Parent( ((IOdbClass)this).GetPrimaryKey() ) );
				return _fld__SettingsImpl;
			}
		}
		
		public virtual Relation__SettingsImpl SettingsImpl_static
		{
			get
			{
				if (_fld__SettingsImpl == null) _fld__SettingsImpl = new Relation__SettingsImpl( this, "Parent", false );
				return _fld__SettingsImpl;
			}
		}
		
		
		private PropertyChangedEventHandler __PropertyChanged;
			 
		public event PropertyChangedEventHandler PropertyChanged
		{
			// The event accessors lock on the instance while a handler is added or removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				__PropertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				__PropertyChanged -= value;
			}
		}
	
		public virtual void FirePropertyChanged( string propertyName )
		{
			OdbClassHelper.PropertyChanged( __PropertyChanged, this, propertyName );
			return;
		}
		
		
		ObKey IOdbClass.GetPrimaryKey()
		{
			// A null Application or an empty ID gives a DBNull key. Before Create assigns an ID,
			// for example, the key is null, and so is the settings foreign key derived from it.
			if(_fld__Application == null || _fld__ID == new Guid())
			{
				return new PrimaryKey( nn_provider, System.DBNull.Value );
			}
			return new PrimaryKey( nn_provider, _fld__Application, _fld__ID );
		}

		
		IOdbView IOdbView.LoadDSData( OdbSerializationLoad serInfo )
		{
			// The order matters: BeginLoadClass, then the column reads, then EndLoadClass, which
			// sets the state, transaction, provider and cache and returns the loaded view.
			OdbClassHelper.BeginLoadClass( this, serInfo );
			nn_LoadDSData( serInfo );
			return OdbClassHelper.EndLoadClass( this, serInfo, ref nn_state, ref nn_transaction, ref nn_provider, ref nn_cache );
		}
		
		
		/// <summary>
		/// Each column is read twice, with false for the current value and true for the original.
		/// GUID and date columns pass through their attributes' ValueFromDS conversions.
		/// </summary>
		protected virtual void nn_LoadDSData( OdbSerializationLoad serInfo )
		{
			_fld__Application = (string)serInfo.GetValue( "Application", false );
			_org__Application = (string)serInfo.GetValue( "Application", true );
			
			_fld__ID = GuidValueAttribute.ValueFromDS( serInfo.GetValue( "ID", false ) );
			_org__ID = GuidValueAttribute.ValueFromDS( serInfo.GetValue( "ID", true ) );
			
			_fld__Name = (string)serInfo.GetValue( "Name", false );
			_org__Name = (string)serInfo.GetValue( "Name", true );
			
			_fld__Description = (string)serInfo.GetValue( "Description", false );
			_org__Description = (string)serInfo.GetValue( "Description", true );
			
			_fld__TypeName = (string)serInfo.GetValue( "TypeName", false );
			_org__TypeName = (string)serInfo.GetValue( "TypeName", true );
			
			_fld__Owner = (string)serInfo.GetValue( "Owner", false );
			_org__Owner = (string)serInfo.GetValue( "Owner", true );
			
			_fld__SettingsControl = (string)serInfo.GetValue( "SettingsControl", false );
			_org__SettingsControl = (string)serInfo.GetValue( "SettingsControl", true );
			
			_fld__DateCreated = UtcDateTimeValueAttribute.ValueFromDS( serInfo.GetValue( "DateCreated", false ) );
			_org__DateCreated = UtcDateTimeValueAttribute.ValueFromDS( serInfo.GetValue( "DateCreated", true ) );
			
			_fld__DateModified = UtcDateTimeValueAttribute.ValueFromDS( serInfo.GetValue( "DateModified", false ) );
			_org__DateModified = UtcDateTimeValueAttribute.ValueFromDS( serInfo.GetValue( "DateModified", true ) );
			
			_fld__ParentID = GuidValueAttribute.ValueFromDS( serInfo.GetValue( "ParentID", false ) );
			_org__ParentID = GuidValueAttribute.ValueFromDS( serInfo.GetValue( "ParentID", true ) );
			
			// Anything resolved or related before the load is dropped: Parent is unresolved and
			// the settings relation is replaced with a fresh instance.
			_fld__Parent.Unresolve();
			
			_fld__SettingsImpl = new Relation__SettingsImpl( this, "Parent", false );
		}
		
		void IOdbView.LoadedDSData( GroupLoader loader )
		{
			nn_LoadedDSData( loader );
			return;
		}
		
		protected virtual void nn_LoadedDSData( GroupLoader loader )
		{
			// When the group loader covers the link, reading Parent resolves it and hands it to
			// PreloadLink. The settings rows are then loaded from the same loader by this
			// channel's key.
			if (LinkToAttribute.LoadedInGroup( loader, null ))
			{
				LinkToAttribute.PreloadLink( this.Parent );
			}
			this.SettingsImpl_static.LoadRelation2( loader, new RssChannelSettings.FK__Parent( ((IOdbClass)this).GetPrimaryKey() ), null );
			return;
		}
		
		
		void IOdbView.SaveDSData( OdbSerializationSave serInfo )
		{
			// SaveClass runs first, then each column is written with both its current and original
			// value, using the ValueToDS conversions for GUIDs and dates.
			OdbClassHelper.SaveClass( this, serInfo );
			nn_SaveDSData( serInfo );
			return;
		}
		
		protected virtual void nn_SaveDSData( OdbSerializationSave serInfo )
		{
			serInfo.SetValue( "Application", this, _fld__Application, _org__Application, typeof(string) );
			serInfo.SetValue( "ID", this, GuidValueAttribute.ValueToDS(_fld__ID), GuidValueAttribute.ValueToDS(_org__ID), typeof(Guid) );
			serInfo.SetValue( "Name", this, _fld__Name, _org__Name, typeof(string) );
			serInfo.SetValue( "Description", this, _fld__Description, _org__Description, typeof(string) );
			serInfo.SetValue( "TypeName", this, _fld__TypeName, _org__TypeName, typeof(string) );
			serInfo.SetValue( "Owner", this, _fld__Owner, _org__Owner, typeof(string) );
			serInfo.SetValue( "SettingsControl", this, _fld__SettingsControl, _org__SettingsControl, typeof(string) );
			serInfo.SetValue( "DateCreated", this, UtcDateTimeValueAttribute.ValueToDS(_fld__DateCreated), UtcDateTimeValueAttribute.ValueToDS(_org__DateCreated), typeof(DateTime) );
			serInfo.SetValue( "DateModified", this, UtcDateTimeValueAttribute.ValueToDS(_fld__DateModified), UtcDateTimeValueAttribute.ValueToDS(_org__DateModified), typeof(DateTime) );
			serInfo.SetValue( "ParentID", this, GuidValueAttribute.ValueToDS(_fld__ParentID), GuidValueAttribute.ValueToDS(_org__ParentID), typeof(Guid) );
		}
		
		
		public virtual void Create( Transaction tran, OdbDataProvider provider, ObDataCache cache )
		{
			// The missing ID is generated before nn_committed, so the generated ID and the other
			// current values become the baseline that a later undo restores.
			if(_fld__ID == new Guid())
			{
				_fld__ID = Guid.NewGuid();
			}
			nn_committed();
			OdbClassHelper.CreateClass( this, tran, provider, cache, ref nn_state, ref nn_provider, ref nn_cache );
			return;
		}
		
		void IOdbClass.Undelete()
		{
			OdbClassHelper.UndeleteClass( this, ref nn_state );
			return;
		}
		
		void IOdbView.Attach( OdbDataProvider provider, ObDataCache cache )
		{
			OdbClassHelper.AttachProvider( this, provider, cache, ref nn_state, ref nn_provider, ref nn_cache );
			return;
		}
		
		public virtual void Delete()
		{
			// The settings relation is checked against this channel's key before DeleteClass marks
			// the object deleted.
			nn_DeleteObject();
			OdbClassHelper.DeleteClass( this, ref nn_state );
			return;
		}
		
		protected virtual void nn_DeleteObject()
		{
			this.SettingsImpl.CheckDelete( new RssChannelSettings.FK__Parent( ((IOdbClass)this).GetPrimaryKey() ), "Parent" );
		}
		
		void IOdbClass.BeginCommit()
		{
			// Framework checks run first, then the string length limits.
			OdbClassHelper.VerifyClass( this );
			nn_verifyData();
		}
		
		/// <summary>
		/// The limits repeat the StringValueAttribute lengths: 50, 256 or 250 characters depending
		/// on the column. Null values pass. A 51-character Name, for example, throws
		/// LengthException("Name", 50).
		/// </summary>
		protected virtual void nn_verifyData()
		{
			if (this.Application != null && this.Application.Length > 50) throw new LengthException("Application", 50);
			if (this.Name != null && this.Name.Length > 50) throw new LengthException("Name", 50);
			if (this.Description != null && this.Description.Length > 256) throw new LengthException("Description", 256);
			if (this.TypeName != null && this.TypeName.Length > 256) throw new LengthException("TypeName", 256);
			if (this.Owner != null && this.Owner.Length > 50) throw new LengthException("Owner", 50);
			if (this.SettingsControl != null && this.SettingsControl.Length > 250) throw new LengthException("SettingsControl", 250);
		}
		
		void IOdbClass.Join( Transaction tran )
		{
			OdbClassHelper.JoinTransaction( this, tran, ref nn_transaction, ref nn_state );
		}
		
		void IOdbClass.Leave( Transaction tran, bool undo )
		{
			// After leaving the transaction, an undo restores the original values, and a commit
			// makes the current values the new originals.
			OdbClassHelper.LeaveTransaction( this, tran, undo, ref nn_transaction, ref nn_state );
			if( undo )
			{
				nn_undo();
			}
			else 
			{
				nn_committed();
			}
		}
		
		protected virtual void nn_undo()
		{
			_fld__Application = _org__Application;
			_fld__ID = _org__ID;
			_fld__Name = _org__Name;
			_fld__Description = _org__Description;
			_fld__TypeName = _org__TypeName;
			_fld__Owner = _org__Owner;
			_fld__SettingsControl = _org__SettingsControl;
			_fld__DateCreated = _org__DateCreated;
			_fld__DateModified = _org__DateModified;
			_fld__ParentID = _org__ParentID;
			// Parent is unresolved because the restored Application or ParentID may point to a
			// different feed.
			_fld__Parent.Unresolve();
		}
		
		protected virtual void nn_committed()
		{
			_org__Application = _fld__Application;
			_org__ID = _fld__ID;
			_org__Name = _fld__Name;
			_org__Description = _fld__Description;
			_org__TypeName = _fld__TypeName;
			_org__Owner = _fld__Owner;
			_org__SettingsControl = _fld__SettingsControl;
			_org__DateCreated = _fld__DateCreated;
			_org__DateModified = _fld__DateModified;
			_org__ParentID = _fld__ParentID;
		}
		
		ObKey IOdbClass.GetForeignKey( int index )
		{
			return nn_GetForeignKey( index );
		}
		
		ObKey IOdbClass.GetForeignKey( Type keyType )
		{
			return nn_GetForeignKey( keyType );
		}

		
		/// <summary>
		/// Only index 0, the Parent link, is known, with the same null rule as the Parent getter;
		/// any other index returns null.
		/// </summary>
		protected virtual ObKey nn_GetForeignKey( int index )
		{
			switch(index)
			{
				case 0:
					if(_fld__Application == null || _fld__ParentID == new Guid())
					{
						return new FK__Parent( ((IOdbView)this).Provider, System.DBNull.Value );
					}
					return new FK__Parent( ((IOdbView)this).Provider, _fld__Application, _fld__ParentID );
			}
			return null;
		}
		
		protected virtual ObKey nn_GetForeignKey( Type keyType )
		{
			// Only FK__Parent is recognised; any other key type returns null.
			if (keyType == typeof ( FK__Parent ))
			{
				if(_fld__Application == null || _fld__ParentID == new Guid())
				{
					return new FK__Parent( ((IOdbView)this).Provider, System.DBNull.Value );
				}
				return new FK__Parent( ((IOdbView)this).Provider, _fld__Application, _fld__ParentID );
			}
			return null;
		}
		
		
		/// <summary>
		/// Two-part key in the order Application then ID. Keys() returns that order, and the Parent
		/// setter and the ObKey-copying constructor depend on it.
		/// </summary>
		public class PrimaryKey : ObKey
		{	
			private string f__Application;
			private Guid f__ID;
			
			public PrimaryKey( OdbDataProvider _provider, string p__Application, Guid p__ID ) : base(_provider)
			{
				this.f__Application = p__Application;
				this.f__ID = p__ID;
			}
			
			public PrimaryKey( ObKey key ) : base(key)
			{
				// The source key's Keys() must yield a string and then a Guid; any other shape
				// makes a cast throw InvalidCastException.
				object[] keys = key.Keys();
				this.f__Application = (string)keys[0];
				this.f__ID = (Guid)keys[1];
			}
			
			public PrimaryKey( OdbDataProvider _provider, System.DBNull _null ) : base(_provider, _null)
			{
			}
		

			protected override bool KeysEqual( ObKey key )
			{
				return this.f__Application == ((PrimaryKey)key).f__Application && this.f__ID == ((PrimaryKey)key).f__ID;	
			}

			protected override int KeysHash()
			{
				return ObKey.AddHash( this.f__Application.GetHashCode(), this.f__ID.GetHashCode() );
			}

			public override object[] Keys()
			{
				object[] keys = new object[2];
				keys[0] = this.f__Application;
				keys[1] = this.f__ID;
				return keys;
			}
		}
		
		/// <summary>
		/// Same shape and order as PrimaryKey, but the second part is the parent feed's ID, taken
		/// from ParentID.
		/// </summary>
		public class FK__Parent : ObKey
		{	
			private string f__Application;
			private Guid f__ParentID;
			
			public FK__Parent( OdbDataProvider _provider, string p__Application, Guid p__ParentID ) : base(_provider)
			{
				this.f__Application = p__Application;
				this.f__ParentID = p__ParentID;
			}
			
			public FK__Parent( ObKey key ) : base(key)
			{
				object[] keys = key.Keys();
				this.f__Application = (string)keys[0];
				this.f__ParentID = (Guid)keys[1];
			}
			
			public FK__Parent( OdbDataProvider _provider, System.DBNull _null ) : base(_provider, _null)
			{
			}
		

			protected override bool KeysEqual( ObKey key )
			{
				return this.f__Application == ((FK__Parent)key).f__Application && this.f__ParentID == ((FK__Parent)key).f__ParentID;	
			}

			protected override int KeysHash()
			{
				return ObKey.AddHash( this.f__Application.GetHashCode(), this.f__ParentID.GetHashCode() );
			}

			public override object[] Keys()
			{
				object[] keys = new object[2];
				keys[0] = this.f__Application;
				keys[1] = this.f__ParentID;
				return keys;
			}
		}
		
		/// <summary>
		/// Typed relation to the RssChannelSettings rows whose Parent property points at this
		/// channel; every construction in this class passes false for fLoaded.
		/// </summary>
		public class Relation__SettingsImpl : Relation<RssChannelSettings>
		{
			public Relation__SettingsImpl( IOdbClass parent, string linkProperty, bool fLoaded ) : base(parent, linkProperty, fLoaded)
			{
			}
		}
	}
}

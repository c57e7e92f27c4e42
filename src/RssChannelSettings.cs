/*
 * Maps one row of the sf_RssChannelsSettings table: a string Value held under Key for the channel
 * named by Application and ParentID, and these three columns together form the primary key. Every
 * column keeps a current and an original copy. Loading fills both copies, Create and a committed
 * Leave copy current into original, an undone Leave copies original back, and every save passes
 * both. The Parent link is resolved when read from Application and ParentID, and is forgotten
 * whenever either of them changes or is restored. PrimaryKey and FK__Parent give this row's key
 * and its channel's key, and each is a null key while any of its parts is missing.
 */
namespace Telerik.Rss.Data
{
	using System;
	using Nolics.ORMapper.Base;
	
	/// <summary>
	/// One setting of one channel. Key is part of the primary key, so a setting is renamed by
	/// deleting its row and creating a new one.
	/// </summary>
	[NObjectAttribute(TableName="sf_RssChannelsSettings")]
	[DataSourceAttribute()]
	public class RssChannelSettings : IOdbClass, IOdbView
	{
		/// <summary>
		/// The provider, cache, state and transaction are never assigned here directly; they change
		/// only through the ref arguments that the load, Create, Attach, Delete, Undelete, Join and
		/// Leave methods hand to OdbClassHelper.
		/// </summary>
		private OdbDataProvider               nn_provider;
		
		private ObDataCache                   nn_cache;
		
		private Transaction                   nn_transaction;
		
		private OdbObjectStates               nn_state;
		
		/// <summary>
		/// Each _fld__ field is the current value, and its _org__ twin is the value as last loaded,
		/// created or committed; nn_undo copies one way and nn_committed the other.
		/// </summary>
		private string _fld__Application;
		private string _org__Application;
		private Guid _fld__ParentID;
		private Guid _org__ParentID;
		private string _fld__Key;
		private string _org__Key;
		private string _fld__Value;
		private string _org__Value;
		/// <summary>
		/// Cached result of reading Parent. As a struct field it is changed in place by Resolve and
		/// Unresolve, and Unresolve makes the next read load the channel again.
		/// </summary>
		private LinkToValue<RssChannel> _fld__Parent;
		
		public RssChannelSettings()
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
		/// Part of the primary key and also of the parent link.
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
				// The cached parent was found under the old Application, so it is dropped and the
				// parent foreign key is passed to UpdateFK.
				_fld__Parent.Unresolve();
				OdbClassHelper.UpdateFK( this, typeof(FK__Parent) );
			}
		}
		
		/// <summary>
		/// The ID of the channel; part of the primary key and of the parent link.
		/// </summary>
		[ GuidValueAttribute() ]
		[ NControlPropertyAttribute(NControlPropertyTypes.PrimaryKey, Ordinal=1) ]
		public virtual Guid ParentID
		{
			get { return _fld__ParentID; }
			set
			{
				OdbClassHelper.CheckCPAssign( this, "ParentID", _fld__ParentID, value );
				_fld__ParentID = value;
				_fld__Parent.Unresolve();
				OdbClassHelper.UpdateFK( this, typeof(FK__Parent) );
			}
		}
		
		[ NControlPropertyAttribute(NControlPropertyTypes.PrimaryKey, Ordinal=2) ]
		[ StringValueAttribute(Length=50) ]
		public virtual string Key
		{
			get { return _fld__Key; }
			set
			{
				OdbClassHelper.CheckCPAssign( this, "Key", _fld__Key, value );
				// Key is not one of the link fields, so changing it leaves the cached parent
				// alone.
				_fld__Key = value;
			}
		}
		
		[ StringValueAttribute() ]
		public virtual string Value
		{
			get { return _fld__Value; }
			set
			{
				OdbClassHelper.CheckAssign( this, "Value", _fld__Value, value );
				_fld__Value = value;
			}
		}
		
		/// <summary>
		/// The channel of this setting; setting it sets Application and ParentID.
		/// </summary>
		[ LinkToAttribute(LinkFields="Application,ParentID", Indexed=true, Constraint=ConstraintModes.None) ]
		public virtual RssChannel Parent
		{
			get 
			{
				// A null Application or a Guid.Empty ParentID means no parent, and Value reads as
				// null. Otherwise Resolve loads only when the key differs from the one it last
				// used, so repeated reads with unchanged fields reuse the loaded channel. A
				// setting with no provider yet gets null, because OdbClass.Load returns null for a
				// null provider.
				if(_fld__Application == null || _fld__ParentID == new Guid())
				{
					_fld__Parent.ResolveNull();
				}
				else
				{
					_fld__Parent.Resolve( new RssChannel.PrimaryKey( ((IOdbView)this).Provider, _fld__Application, _fld__ParentID ), this );
				}
				return _fld__Parent.Value;
			}
			set
			{
				OdbClassHelper.CheckLinkAssign( this, "Parent", _fld__Parent, value );
				// Only the key fields are stored, through the Application and ParentID setters, so
				// each change drops the cached parent and the next read loads the channel by key;
				// null clears them to null and Guid.Empty.
				if(value == null)
				{
					this.Application = null;
					this.ParentID = new Guid();
				}
				else
				{
					// The channel's key values are taken by position, with Application first and
					// ParentID second.
					object[] fkKeys = ((IOdbClass)value).GetPrimaryKey().Keys();
					this.Application = ((string)fkKeys[0]);
					this.ParentID = ((Guid)fkKeys[1]);
				}
			}
		}
		
		
		ObKey IOdbClass.GetPrimaryKey()
		{
			// A key missing any part is a null key: it equals no other key, ObDataCache does not
			// hold it, and OdbClass.Load returns null for it.
			if(_fld__Application == null || _fld__ParentID == new Guid() || _fld__Key == null)
			{
				return new PrimaryKey( nn_provider, System.DBNull.Value );
			}
			return new PrimaryKey( nn_provider, _fld__Application, _fld__ParentID, _fld__Key );
		}

		
		IOdbView IOdbView.LoadDSData( OdbSerializationLoad serInfo )
		{
			OdbClassHelper.BeginLoadClass( this, serInfo );
			nn_LoadDSData( serInfo );
			return OdbClassHelper.EndLoadClass( this, serInfo, ref nn_state, ref nn_transaction, ref nn_provider, ref nn_cache );
		}
		
		/// <summary>
		/// Current and original are read from the same row, so a freshly loaded object starts with
		/// both copies equal.
		/// </summary>
		protected virtual void nn_LoadDSData( OdbSerializationLoad serInfo )
		{
			_fld__Application = (string)serInfo.GetValue( "Application", false );
			_org__Application = (string)serInfo.GetValue( "Application", true );
			
			// A database null becomes Guid.Empty, which the Parent getter and the key methods
			// treat as no parent.
			_fld__ParentID = GuidValueAttribute.ValueFromDS( serInfo.GetValue( "ParentID", false ) );
			_org__ParentID = GuidValueAttribute.ValueFromDS( serInfo.GetValue( "ParentID", true ) );
			
			_fld__Key = (string)serInfo.GetValue( "Key", false );
			_org__Key = (string)serInfo.GetValue( "Key", true );
			
			_fld__Value = (string)serInfo.GetValue( "Value", false );
			_org__Value = (string)serInfo.GetValue( "Value", true );
			
			// The loaded link fields may differ from those the cached parent came from.
			_fld__Parent.Unresolve();
		}
		
		void IOdbView.LoadedDSData( GroupLoader loader )
		{
			// If channels came in with this row in the same group, reading Parent here resolves
			// the link; PreloadLink itself does nothing further.
			if (LinkToAttribute.LoadedInGroup( loader, typeof(RssChannel) ))
			{
				LinkToAttribute.PreloadLink( this.Parent );
			}
		}
		
		
		void IOdbView.SaveDSData( OdbSerializationSave serInfo )
		{
			OdbClassHelper.SaveClass( this, serInfo );
			nn_SaveDSData( serInfo );
			return;
		}
		
		/// <summary>
		/// Hands each column's current and original value to the save, with the Guids converted by
		/// ValueToDS.
		/// </summary>
		protected virtual void nn_SaveDSData( OdbSerializationSave serInfo )
		{
			serInfo.SetValue( "Application", this, _fld__Application, _org__Application, typeof(string) );
			serInfo.SetValue( "ParentID", this, GuidValueAttribute.ValueToDS(_fld__ParentID), GuidValueAttribute.ValueToDS(_org__ParentID), typeof(Guid) );
			serInfo.SetValue( "Key", this, _fld__Key, _org__Key, typeof(string) );
			serInfo.SetValue( "Value", this, _fld__Value, _org__Value, typeof(string) );
		}
		
		
		/// <summary>
		/// Current values become the originals before the object is created, so a later undo
		/// returns to the values it was created with.
		/// </summary>
		public virtual void Create( Transaction tran, OdbDataProvider provider, ObDataCache cache )
		{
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
			OdbClassHelper.DeleteClass( this, ref nn_state );
			return;
		}
		
		void IOdbClass.BeginCommit()
		{
			// After VerifyClass, Application and Key are capped at 50 characters to match their
			// StringValueAttribute. For example, a 51-character Key throws LengthException with
			// "Key is longer than 50 characters." Value has no cap.
			OdbClassHelper.VerifyClass( this );
			nn_verifyData();
		}
		
		protected virtual void nn_verifyData()
		{
			if (this.Application != null && this.Application.Length > 50) throw new LengthException("Application", 50);
			if (this.Key != null && this.Key.Length > 50) throw new LengthException("Key", 50);
		}
		
		void IOdbClass.Join( Transaction tran )
		{
			OdbClassHelper.JoinTransaction( this, tran, ref nn_transaction, ref nn_state );
		}
		
		void IOdbClass.Leave( Transaction tran, bool undo )
		{
			// The helper runs first. Then undo restores the originals and drops the cached parent,
			// while a kept change makes the current values the new originals.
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
			_fld__ParentID = _org__ParentID;
			_fld__Key = _org__Key;
			_fld__Value = _org__Value;
			_fld__Parent.Unresolve();
		}
		
		protected virtual void nn_committed()
		{
			_org__Application = _fld__Application;
			_org__ParentID = _fld__ParentID;
			_org__Key = _fld__Key;
			_org__Value = _fld__Value;
		}
		
		ObKey IOdbClass.GetForeignKey( int index )
		{
			// Only the parent link exists, at index 0; any other index gives null.
			return index == 0 ? nn_GetForeignKey( typeof(FK__Parent) ) : null;
		}
		
		ObKey IOdbClass.GetForeignKey( Type keyType )
		{
			return nn_GetForeignKey( keyType );
		}
		
		protected virtual ObKey nn_GetForeignKey( Type keyType )
		{
			// Relation.LoadRelation2 fetches this key by the type of the foreign key it holds and
			// compares with Equals. A setting with a missing link field therefore has a null key
			// and joins no channel.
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
		/// Key of a setting: Application, ParentID and Key, in that order.
		/// </summary>
		public class PrimaryKey : ObKey
		{	
			private string f__Application;
			private Guid f__ParentID;
			private string f__Key;
			
			public PrimaryKey( OdbDataProvider _provider, string p__Application, Guid p__ParentID, string p__Key ) : base(_provider)
			{
				this.f__Application = p__Application;
				this.f__ParentID = p__ParentID;
				this.f__Key = p__Key;
			}
			
			public PrimaryKey( OdbDataProvider _provider, System.DBNull _null ) : base(_provider, _null)
			{
			}
		

			protected override bool KeysEqual( ObKey key )
			{
				// Before this runs, ObKey.Equals has already checked that both keys are non-null,
				// of this type and on the same provider.
				return this.f__Application == ((PrimaryKey)key).f__Application && this.f__ParentID == ((PrimaryKey)key).f__ParentID && this.f__Key == ((PrimaryKey)key).f__Key;	
			}

			protected override int KeysHash()
			{
				// Combined unchecked as (Application*31 + ParentID)*31 + Key over their hash
				// codes; a null key never gets here, since GetHashCode gives 0 for it.
				return ObKey.AddHash( ObKey.AddHash( this.f__Application.GetHashCode(), this.f__ParentID.GetHashCode() ), this.f__Key.GetHashCode() );
			}

			public override object[] Keys()
			{
				// The order Application, ParentID, Key follows the Ordinals 0, 1 and 2 that
				// ClassMap uses for the key column names, and OdbClass.Load pairs names and values
				// by position.
				object[] keys = new object[3];
				keys[0] = this.f__Application;
				keys[1] = this.f__ParentID;
				keys[2] = this.f__Key;
				return keys;
			}
		}
		
		/// <summary>
		/// Key of the channel: Application and ParentID, in the same order as RssChannel's primary
		/// key.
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
			
			/// <summary>
			/// Takes the first two values of the given key, so a setting's own three-part key
			/// yields its Application and ParentID. The null flag and the provider come from the
			/// given key.
			/// </summary>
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
				// Same combination as the primary key's hash, without Key.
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
	}
}

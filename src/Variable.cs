/*
 * Maps one row of the sf_RssVariables table: a string Value stored under Application and Name,
 * which together form its primary key. Each column keeps a current and an original copy. A load
 * fills both, Create and a committed Leave copy current into original, and an undone Leave copies
 * original back. It links to no other class, so it has no foreign keys and nothing to do after a
 * group load.
 */
namespace Telerik.Rss.Data
{
	using System;
	using Nolics.ORMapper.Base;
	
	/// <summary>
	/// One variable of the provider; Application is "_" for a global one.
	/// </summary>
	[NObjectAttribute(TableName="sf_RssVariables")]
	[DataSourceAttribute()]
	public class Variable : IOdbClass, IOdbView
	{
		/// <summary>
		/// Assigned only through the ref arguments that the load, Create, Attach, Delete, Undelete,
		/// Join and Leave methods pass to OdbClassHelper.
		/// </summary>
		private OdbDataProvider               nn_provider;
		
		private ObDataCache                   nn_cache;
		
		private Transaction                   nn_transaction;
		
		private OdbObjectStates               nn_state;
		
		private string _fld__Application;
		private string _org__Application;
		private string _fld__Name;
		private string _org__Name;
		private string _fld__Value;
		private string _org__Value;
		
		public Variable()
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
		
		[ NControlPropertyAttribute(NControlPropertyTypes.PrimaryKey) ]
		[ StringValueAttribute(Length=50) ]
		public virtual string Application
		{
			get { return _fld__Application; }
			set
			{
				OdbClassHelper.CheckCPAssign( this, "Application", _fld__Application, value );
				// A variable has no link, so a key change has no foreign key to update.
				_fld__Application = value;
			}
		}
		
		[ NControlPropertyAttribute(NControlPropertyTypes.PrimaryKey, Ordinal=1) ]
		[ StringValueAttribute(Length=50) ]
		public virtual string Name
		{
			get { return _fld__Name; }
			set
			{
				OdbClassHelper.CheckCPAssign( this, "Name", _fld__Name, value );
				_fld__Name = value;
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
		
		
		ObKey IOdbClass.GetPrimaryKey()
		{
			// With Application or Name null the key is null. OdbClass.LoadByPrimaryKey then gives
			// null at once without reaching the provider, and ObDataCache does not hold the
			// object.
			if(_fld__Application == null || _fld__Name == null)
			{
				return new PrimaryKey( nn_provider, System.DBNull.Value );
			}
			return new PrimaryKey( nn_provider, _fld__Application, _fld__Name );
		}

		
		IOdbView IOdbView.LoadDSData( OdbSerializationLoad serInfo )
		{
			OdbClassHelper.BeginLoadClass( this, serInfo );
			nn_LoadDSData( serInfo );
			return OdbClassHelper.EndLoadClass( this, serInfo, ref nn_state, ref nn_transaction, ref nn_provider, ref nn_cache );
		}
		
		/// <summary>
		/// Current and original come from the same column, so a freshly loaded variable starts with
		/// both copies equal.
		/// </summary>
		protected virtual void nn_LoadDSData( OdbSerializationLoad serInfo )
		{
			_fld__Application = (string)serInfo.GetValue( "Application", false );
			_org__Application = (string)serInfo.GetValue( "Application", true );
			
			_fld__Name = (string)serInfo.GetValue( "Name", false );
			_org__Name = (string)serInfo.GetValue( "Name", true );
			
			_fld__Value = (string)serInfo.GetValue( "Value", false );
			_org__Value = (string)serInfo.GetValue( "Value", true );
		}
		
		/// <summary>
		/// Empty: there is no link to preload.
		/// </summary>
		void IOdbView.LoadedDSData( GroupLoader loader )
		{
		}
		
		
		void IOdbView.SaveDSData( OdbSerializationSave serInfo )
		{
			OdbClassHelper.SaveClass( this, serInfo );
			nn_SaveDSData( serInfo );
			return;
		}
		
		/// <summary>
		/// Passes each column's current and original value to the save.
		/// </summary>
		protected virtual void nn_SaveDSData( OdbSerializationSave serInfo )
		{
			serInfo.SetValue( "Application", this, _fld__Application, _org__Application, typeof(string) );
			serInfo.SetValue( "Name", this, _fld__Name, _org__Name, typeof(string) );
			serInfo.SetValue( "Value", this, _fld__Value, _org__Value, typeof(string) );
		}
		
		
		public virtual void Create( Transaction tran, OdbDataProvider provider, ObDataCache cache )
		{
			// Current values become the originals first, so an undo after creating returns to the
			// created values.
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
			OdbClassHelper.VerifyClass( this );
			nn_verifyData();
		}
		
		protected virtual void nn_verifyData()
		{
			// Application and Name are capped at 50 characters, like their StringValueAttribute
			// lengths; a 60-character Name throws LengthException. Value has no cap.
			if (this.Application != null && this.Application.Length > 50) throw new LengthException("Application", 50);
			if (this.Name != null && this.Name.Length > 50) throw new LengthException("Name", 50);
		}
		
		void IOdbClass.Join( Transaction tran )
		{
			OdbClassHelper.JoinTransaction( this, tran, ref nn_transaction, ref nn_state );
		}
		
		void IOdbClass.Leave( Transaction tran, bool undo )
		{
			// The helper runs first. Undo then restores the originals; otherwise the current
			// values become the new originals.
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
			_fld__Name = _org__Name;
			_fld__Value = _org__Value;
		}
		
		protected virtual void nn_committed()
		{
			_org__Application = _fld__Application;
			_org__Name = _fld__Name;
			_org__Value = _fld__Value;
		}
		
		ObKey IOdbClass.GetForeignKey( int index )
		{
			// No foreign keys, by index or by type.
			return null;
		}
		
		ObKey IOdbClass.GetForeignKey( Type keyType )
		{
			return null;
		}
		
		
		/// <summary>
		/// Key of a variable: Application and Name, in that order.
		/// </summary>
		public class PrimaryKey : ObKey
		{	
			private string f__Application;
			private string f__Name;
			
			public PrimaryKey( OdbDataProvider _provider, string p__Application, string p__Name ) : base(_provider)
			{
				this.f__Application = p__Application;
				this.f__Name = p__Name;
			}
			
			public PrimaryKey( OdbDataProvider _provider, System.DBNull _null ) : base(_provider, _null)
			{
			}
		

			protected override bool KeysEqual( ObKey key )
			{
				// Reached only after ObKey.Equals has ruled out null keys, other key types and
				// other providers.
				return this.f__Application == ((PrimaryKey)key).f__Application && this.f__Name == ((PrimaryKey)key).f__Name;	
			}

			protected override int KeysHash()
			{
				// Application's hash times 31 plus Name's hash, unchecked; null keys hash to 0 in
				// ObKey and never get here.
				return ObKey.AddHash( this.f__Application.GetHashCode(), this.f__Name.GetHashCode() );
			}

			public override object[] Keys()
			{
				// Application comes first and Name second, as their Ordinals 0 and 1 give
				// ClassMap's key column order, which OdbClass.Load pairs with these values by
				// position.
				object[] keys = new object[2];
				keys[0] = this.f__Application;
				keys[1] = this.f__Name;
				return keys;
			}
		}
	}
}

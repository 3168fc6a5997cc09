using System;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using System.Drawing;
using System.ComponentModel;
using DravoTec.WinForms.Internal;


namespace DravoTec.WinForms {

	/// <summary>
	/// Each property is tracked by its position in propertiesToSerialize: 0 is Grids, 1 is Link and
	/// 2 is TextColor. The Set, Reset, IsSet and ShouldSerialize calls below use these numbers, so
	/// reordering the names changes which property each call affects.
	/// </summary>
	public abstract class AxisSectionBase : MarshalByRefObject, IPropertyManagerContainer, IRequiresAmbient, IPersistable
	{
		#region Location initialization method
		/// <summary>
		/// The second argument of Add is the container's position, 0 for Grids and 1 for Link. It
		/// reads the link field rather than the Link property, so walking the containers never
		/// creates a Link.
		/// </summary>
		private PropertyManager.ContainerCollection CreateNestedPropertyContainers()
		{
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection( 2 );
			containers.Add( this.Grids, 0 );
			containers.Add( this.link, 1 );
			return containers;
		}
		#endregion

		#region Resolve nested properties method
		[CLSCompliant( false )]
		protected virtual void ResolveNestedProperties( System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty )
		{
			// This object's state is written at the current level. The nested containers follow at
			// level + 1, starting from index 0, and RestorePropertyManagers must read them back in
			// the same order.
			propertyManager.SaveState( savedPropertyManagers, level, index );
			isAnyPropertyDirty = isAnyPropertySet = false;
			this.CreateNestedPropertyContainers().ResolveNestedProperties( ref this.propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty );
		}

		void IPropertyManagerContainer.ResolveNestedProperties( System.IO.BinaryWriter A_0, Int32 A_1, Int32 A_2, Boolean A_3, out Boolean A_4, out Boolean A_5 )
		{
			ResolveNestedProperties( A_0, A_1, A_2, A_3, out A_4, out A_5 );
		}
		#endregion

		#region Restore property managers method
		[CLSCompliant( false )]
		protected virtual void RestorePropertyManagers( System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations )
		{
			// This mirrors ResolveNestedProperties: the own state is read first, then the nested
			// containers at level + 1.
			propertyManager.RestoreFromState( savedPropertyManagers, level, index );
			this.CreateNestedPropertyContainers().RestorePropertyManagers( ref this.propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations );
		}

		void IPropertyManagerContainer.RestorePropertyManagers( System.IO.BinaryReader A_0, Int32 A_1, Int32 A_2, Boolean A_3 )
		{
			RestorePropertyManagers( A_0, A_1, A_2, A_3 );
		}
		#endregion

		#region Reset dirty method
		protected virtual void ResetDirty()
		{
			this.CreateNestedPropertyContainers().ResetDirty( ref this.propertyManager );
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}
		#endregion

		#region Make set dirty method
		protected virtual void MakeSetDirty()
		{
			this.CreateNestedPropertyContainers().MakeSetDirty( ref this.propertyManager );
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}
		#endregion

		private static readonly string[] propertiesToSerialize=new string[] { "Grids", "Link", "TextColor"
		};


		private PropertyManager propertyManager = new PropertyManager( propertiesToSerialize, new int[] {
		} );

		private IAmbient ambient;
		private Color textColor;
		private Grids grids;
		private SysaVo.WinForms.Link link;

		void IPersistable.Save( IPersistWriter A_0 )
		{
			Save( A_0 );
		}

		#region Save method
		[CLSCompliant( false )]
		protected virtual void Save( IPersistWriter writer )
		{
			// Save the property manager and the style and fileContents members
			this.propertyManager.Save( writer );
			PersistStyle style = writer.Style;
			// When the ColorsAndStyles flag is missing from fileContents, TextColor is left out of
			// the output.
			FileContents fileContents = (FileContents)writer.FileContents;

			// Serialize the Grids property if it should be serialized
			if ( this.propertyManager.ShouldSerialize( writer, 0 ) )
				writer.WriteObject( "Grids", this.Grids, typeof( DravoTec.WinForms.Grids ) );

			// Serialize the Link property if it should be serialized
			if ( this.propertyManager.ShouldSerialize( writer, 1 ) )
				writer.WriteObject( "Link", this.link, typeof( SysaVo.WinForms.Link ) );

			// Serialize the TextColor property if the fileContents say it should be serialized and it should be serialized
			if ( ( fileContents & FileContents.ColorsAndStyles) != 0)
				if ( this.propertyManager.ShouldSerialize( writer, 2 ) )
					writer.Write( "TextColor", this.textColor );

		}

		void IPersistable.Load( IPersistReader A_0 )
		{
			Load( A_0 );
		}


		#endregion

		#region Load method
		[CLSCompliant( false )]
		protected virtual void Load( IPersistReader reader )
		{
			// Load the property manager and the style and fileContents members
			this.propertyManager.Load( reader );
            bool readOnly = (reader.Style & PersistStyle.ReadOnlyObjects) != 0;
			FileContents fileContents = (FileContents)reader.FileContents;
			// found is cleared before each property. When a value was not read and the objects are
			// writable, the property falls back to its default, so a stale value never survives a
			// load.
			bool found = false;

			// Deserialize the Grids property if it should be serialized
			if ( this.propertyManager.ShouldSerialize( reader, 0 ) )
			{
				Grids grids = (Grids)reader.ReadObject( "Grids", this.grids, typeof( Grids ), out found );
				if ( found )
					this.grids = this.propertyManager.Set( grids, 0 );
			}
			if ( !readOnly && !found )
				this.grids = this.propertyManager.Reset<DravoTec.WinForms.Grids>( 0, (DravoTec.WinForms.Grids)null );

			// Deserialize the Link property if it should be serialized
			found = false;
			if ( this.propertyManager.ShouldSerialize( reader, 1 ) )
			{
				SysaVo.WinForms.Link link = (SysaVo.WinForms.Link)reader.ReadObject( "Link", this.link, typeof( SysaVo.WinForms.Link ), out found );
				if ( found )
					this.link = this.propertyManager.Set( link, 1 );
			}
			if ( !readOnly && !found )
				this.link = this.propertyManager.Reset<SysaVo.WinForms.Link>( 1, (SysaVo.WinForms.Link)null );

			// Deserialize the TextColor property if the fileContents say it should be serialized and it should be serialized
			if ( ( fileContents & FileContents.ColorsAndStyles) != 0)
			{
				found = false;
				if ( this.propertyManager.ShouldSerialize( reader, 2 ) )
				{
					System.Drawing.Color textColor = new System.Drawing.Color();
					found = reader.Read( "TextColor", ref textColor );
					if ( found )
						this.textColor = this.propertyManager.Set( textColor, 2 );
				}
				if ( !readOnly && !found )
					this.ResetTextColor();
			}

			// This must run after the Grids reset above, so Grids never returns null after a load.
			// The new instance is built without an ambient.
			this.ForceCreateGrids( reader );
		}

		#endregion

		#region ShouldSerializeTextColor method
		/// <summary>
		/// Found by name by the designer. It is true only while index 2 is marked as set.
		/// </summary>
		private bool ShouldSerializeTextColor()
		{
			return this.propertyManager.IsSet( 2 );
		}
		#endregion

		#region ResetTextColor method
		/// <summary>
		/// Method used by the designer to implement the reset verb for the TextColor property.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetTextColor()
		{
			// Color.Empty is the same default the constructor assigns.
			this.textColor = this.propertyManager.Reset<System.Drawing.Color>( 2, System.Drawing.Color.Empty );
			this.MarkForRepaint();
		}
		#endregion

		#region Constructor and Initialization
		internal AxisSectionBase()
			: this( null )
		{
		}

		internal AxisSectionBase( IAmbient ambient )
		{
			this.ambient =ambient;

			this.grids = new Grids( ambient );
			this.textColor = Color.Empty;
		}
		#endregion

		#region SetAmbient method
		protected virtual void SetAmbient( IAmbient ambient )
		{
			this.ambient = ambient;

			// Grids always receives the new ambient. Link is re-initialized only if it has already
			// been created.
			AmbientUtils.SetAmbient( this.grids, Ambient );
			if ( this.link != null )
				this.link.Init( this as IHotSpot, this.ambient );
		}

		void IRequiresAmbient.SetAmbient( IAmbient A_0 )
		{
			SetAmbient( A_0 );
		}
		#endregion

		#region Protected methods
		private void MarkForRepaint()
		{
			if ( this.ambient != null )
			{
				( (IDisplayAmbient)this.ambient ).Repaint();
			}
		}

		protected void Repaint( RepaintFlags flags )
		{
			// we need to do this bacause in design time, chart is not attached
			// to the designer host and ambient may be null when some of our aggregators
			// tries to repaint...
			if ( this.ambient != null )
			{
				this.ambient.Repaint( flags );
			}
		}
		#endregion

		#region Properties

		internal IAmbient Ambient
		{
			get
			{
				return this.ambient;
			}
		}

		private void ForceCreateGrids( IPersistReader reader )
		{
			if ( this.grids == null )
				this.grids = new Grids();
		}

		#region TextColor
		/// <summary>
		/// Color that will be used to paint the Axis labels.
		/// </summary>
		[SysaVo.WinForms.Internal.LocalizedDescription("AxisSectionBase.TextColor")]
		[NotifyParentProperty( true )]
		public Color TextColor
		{
			get
			{
				// Passes the stored color together with its index and the AxisLabels element,
				// rather than returning the field directly.
				return AmbientUtils.GetColor( this.propertyManager, this.ambient, this.textColor, 2, ElementColor.AxisLabels );
			}

			set
			{
				this.textColor = this.propertyManager.Set( value, 2 );
				this.MarkForRepaint();
			}
		}
		#endregion

		#region Grids
		/// <summary>
		/// Gets an object that represents the major and minor grids that
		/// will be displayed for this axis.
		/// </summary>
		[SysaVo.WinForms.Internal.LocalizedDescription("AxisSectionBase.Grid")]
		[NotifyParentProperty( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		public Grids Grids
		{
			get
			{
				return this.grids;
			}
		}
		#endregion

		#region Link
		/// <summary>
		/// Defines the URL to associate to all the regions belonging to this axis.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public SysaVo.WinForms.Link Link
		{
			get
			{
				if ( this.link == null )
					this.link = new SysaVo.WinForms.Link( this as IHotSpot, ambient );
				return link;
			}
		}
		#endregion

		#endregion

		#region OnCommandEvent method
		protected void OnCommandEvent( object sender, SysaVo.WinForms.Internal.CommandsEventArgs command )
		{
			switch ( command.nID )
			{
				case (int)CommandId.TextColor:
					Color oldColor = this.TextColor;
					// Keeps the current alpha and takes RGB from the palette entry. For example,
					// an alpha of 128 stays 128 whatever palette color is picked.
					this.TextColor = Color.FromArgb( oldColor.A, ambient.GetPaletteColor( command.nID2 ) );
					break;
				case (int)CommandId.AxisGrid:
					Grids.Major.Visible = ! Grids.Major.Visible;
					break;
				default:
					// Marks the command as not handled here, so that other handlers can process
					// it.
					command.bContinue = true;
					break;
			}
		}
		#endregion

		private static class IndexValues
		{
			public const int First = 0;
			public const int Second = 1;
			public const int Third = 2;
		}
	}
}

using System;
using System.ComponentModel;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using System.Diagnostics.CodeAnalysis;

namespace DravoTec.WinForms{

#region RealTimeSettings (class)
/// <summary>
/// Object representing all the real-time capabilities of an <see cref="Axis"/>.
/// </summary>
public class RealTimeSettings: 
  SysaVo.WinForms.Internal.IPropertyManagerContainer, 
  SysaVo.WinForms.Internal.IPersistable{

#region Static
#region IPropertyArrays
  static readonly string[] PropertyNames = {
    "BufferSize", "BufferHead", "AddedPoints", "DataOffset", "LabelOffset",     
    "Mode", "Flags", "LoopMarker"
  };

#region PropertyIndex
  static class PropertyIndex{
    public const int BufferSizeIndex = 0;
    public const int BufferHeadIndex = 1;
    public const int AddedPointsIndex = 2;
    public const int DataOffsetIndex = 3;
    public const int LabelOffsetIndex = 4;
    public const int ModeIndex = 5;
    public const int FlagsIndex = 6;
    public const int LoopMarkerIndex = 7;
  }
#endregion
#endregion
#endregion

#region Private
// Methods
#region IPropertyManagerContainer Methods
  [
    System.CLSCompliant( false )
  ]
  protected virtual void ResolveNestedProperties( System.IO.BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty ) {        
    // This container's state is saved at the current level before the nested loop marker, which is
    // saved one level deeper. RestorePropertyManagers reads them back in the same order.
    propertyManager.SaveState( savedPropertyManagers, level, index );
    isAnyPropertyDirty = isAnyPropertySet = false;
    GetNestedPropertyManagers().ResolveNestedProperties( ref propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty );
  }
  void IPropertyManagerContainer.ResolveNestedProperties( System.IO.BinaryWriter writer, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty ) {
    ResolveNestedProperties( writer, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty );
  }

  [
    System.CLSCompliant( false )
  ]
  protected virtual void RestorePropertyManagers( System.IO.BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations ) {
    propertyManager.RestoreFromState( savedPropertyManagers, level, index );
    GetNestedPropertyManagers().RestorePropertyManagers( ref propertyManager, savedPropertyManagers, level + 1, 0, reverseOperations );
  }
  void IPropertyManagerContainer.RestorePropertyManagers( System.IO.BinaryReader reader, int level, int index, bool reverseOperations ) {
    RestorePropertyManagers( reader, level, index, reverseOperations );
  }

  protected virtual void ResetDirty() {
    GetNestedPropertyManagers().ResetDirty( ref propertyManager );
  }
  void IPropertyManagerContainer.ResetDirty() {
    ResetDirty();
  }

  protected virtual void MakeSetDirty() {
    GetNestedPropertyManagers().MakeSetDirty( ref propertyManager );
  }
  void IPropertyManagerContainer.MakeSetDirty() {
    MakeSetDirty();
  }
#endregion
#region IPersistable Methods
  void IPersistable.Save( SysaVo.WinForms.Internal.IPersistWriter writer ) {
    Save( writer );
  }
  [
    System.CLSCompliant( false )
  ]    
  protected virtual void Save( SysaVo.WinForms.Internal.IPersistWriter writer ) {
    propertyManager.Save( writer );
    // Buffer size, mode and loop marker are written only when set. The buffer head, counts,
    // offsets and flags are always written.
    if( propertyManager.ShouldSerialize( writer, PropertyIndex.BufferSizeIndex ) ){
      writer.Write( "BufferSize", bufferSize );
    }

    writer.Write( "BufferHead", BufferHead );
    writer.Write( "AddedPoints", AddedPoints );
    writer.Write( "DataOffset", DataOffset );
    writer.Write( "LabelOffset", LabelOffset );

    if( propertyManager.ShouldSerialize( writer, PropertyIndex.ModeIndex ) ) 
      writer.WriteEnum( "Mode", (ulong)mode, typeof( RealTimeMode ) );  

    writer.WriteEnum( "Flags", (ulong)this.Flags, typeof( am ) );

    if( propertyManager.ShouldSerialize( writer, PropertyIndex.LoopMarkerIndex ) ){
      writer.WriteObject( "LoopMarker", loopMarker, typeof( Line ) );
    }
  }
  void IPersistable.Load( SysaVo.WinForms.Internal.IPersistReader reader ) {
    Load( reader );
  }
  [
    System.CLSCompliant( false )
  ]
  protected virtual void Load( SysaVo.WinForms.Internal.IPersistReader reader ) {
    bool readSuccess;
    propertyManager.Load( reader );  

    // Without the MasterProperties style, any property that is absent or fails to read falls back
    // to its default. With it, such properties keep their current values.
    bool useOldMethod = ( reader.Style & SysaVo.WinForms.Internal.PersistStyle.MasterProperties ) == 0;        

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.BufferSizeIndex ) ){
      int _bufferSize = 0;
      readSuccess = reader.Read( "BufferSize", ref _bufferSize );
      if( readSuccess ) bufferSize = propertyManager.Set( _bufferSize, PropertyIndex.BufferSizeIndex );
    }
    if( useOldMethod && !readSuccess ) ResetBufferSize();

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.BufferHeadIndex ) ){
      int _bufferHead = 0;
      readSuccess = reader.Read( "BufferHead", ref _bufferHead );
      if( readSuccess ) BufferHead = _bufferHead;
    }
    if( useOldMethod && !readSuccess ) BufferHead = 0;

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.AddedPointsIndex ) ){
      int _addedPoints = 0;
      readSuccess = reader.Read( "AddedPoints", ref _addedPoints );
      if( readSuccess ) AddedPoints = _addedPoints;
    }
    if( useOldMethod && !readSuccess ) AddedPoints = 0;

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.DataOffsetIndex ) ){
      int _dataOffset = 0;
      readSuccess = reader.Read( "DataOffset", ref _dataOffset );
      if( readSuccess ) DataOffset = _dataOffset;
    }
    if( useOldMethod && !readSuccess ) DataOffset = 0;

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.LabelOffsetIndex ) ){
      int _labelOffset = 0;
      readSuccess = reader.Read( "LabelOffset", ref _labelOffset );
      if( readSuccess ) LabelOffset = _labelOffset;
    }
    if( useOldMethod && !readSuccess ) LabelOffset = 0;

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.ModeIndex ) ){
      RealTimeMode _mode = (RealTimeMode)reader.ReadEnum( "Mode", typeof( RealTimeMode ), out readSuccess );
      if( readSuccess ) mode = propertyManager.Set( _mode, PropertyIndex.ModeIndex );
    }
    if( useOldMethod && !readSuccess ) ResetMode();

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.FlagsIndex ) ){
      am _flags = (am)reader.ReadEnum( "Flags", typeof( am ), out readSuccess );
      if( readSuccess ) Flags = _flags;
    }
    if( useOldMethod && !readSuccess ) Flags = am.None;

    readSuccess = false;
    if( propertyManager.ShouldSerialize( reader, PropertyIndex.LoopMarkerIndex ) ){
      Line _loopMarker = (Line)reader.ReadObject( "LoopMarker", loopMarker, typeof( Line ), out readSuccess );
      if( readSuccess ) loopMarker = propertyManager.Set( _loopMarker, PropertyIndex.LoopMarkerIndex );
    }
    // An unread loop marker is reset to null, so the getter builds a fresh one later.
    if( useOldMethod && !readSuccess ) loopMarker = propertyManager.Reset<Line>( PropertyIndex.LoopMarkerIndex, null );
  }

  private bool ShouldSerializeBufferSize() {
    return propertyManager.IsSet( PropertyIndex.BufferSizeIndex );
  }

  [EditorBrowsable( EditorBrowsableState.Never )]
  public void ResetBufferSize() {
    // The default buffer size is 0, which means no ring buffer.
    bufferSize = propertyManager.Reset( PropertyIndex.BufferSizeIndex, 0 );
  }

  private bool ShouldSerializeMode() {
    return propertyManager.IsSet( PropertyIndex.ModeIndex );
  }

  [EditorBrowsable( EditorBrowsableState.Never )]
  public void ResetMode() {
    // The default mode is Scroll.
    mode = propertyManager.Reset( PropertyIndex.ModeIndex, RealTimeMode.Scroll );
  }
#endregion
  
// Properties
  private SysaVo.WinForms.Internal.PropertyManager propertyManager=new SysaVo.WinForms.Internal.PropertyManager( PropertyNames, new int[] { PropertyIndex.BufferHeadIndex, PropertyIndex.AddedPointsIndex, PropertyIndex.DataOffsetIndex, PropertyIndex.LabelOffsetIndex, PropertyIndex.FlagsIndex } );

// Fields
  private IDataEx data;
  private IDataAmbient ambient;
  private Line loopMarker;
  private RealTimeMode mode;
  private int bufferSize;
  private int basePoints;
  private int bufferHead;
  private int addedPoints;
  private int dataOffset;
  private int labelOffset;
  private am flags;
  private bool fastScroll;
#endregion
  /// <summary>
  /// Initializes an instance of the <see cref="RealTimeSettings"/> type.
  /// </summary>
  public RealTimeSettings() {
  }

  /// <exclude/>
  internal RealTimeSettings(DataValues data){
    Attach(data);
  }

  /// <summary>
  /// The loop marker is the only nested container. The field is used directly, so it stays null
  /// until LoopMarker is read or it is loaded.
  /// </summary>
  PropertyManager.ContainerCollection GetNestedPropertyManagers() {
    PropertyManager.ContainerCollection managers = new PropertyManager.ContainerCollection( 1 );
    managers.Add( loopMarker, PropertyIndex.LoopMarkerIndex );
    return managers;
  }

  /// <exclude/>
  internal int BufferHead{
    get{
      return bufferHead;
    }
    private set{
      bufferHead = value;
    }
  }

  /// <exclude/>
  private int AddedPoints{
    get{
      return addedPoints;
    }
    set{
      addedPoints = value;
    }
  }

  /// <exclude/>
  internal int DataOffset{
    get{
      return dataOffset;
    }
    private set{
      dataOffset = value;
    }
  }

  /// <exclude/>
  internal int LabelOffset{
    get{
      return labelOffset;
    }
    private set{
      labelOffset = value;
    }
  }

  am Flags{
    get{
      return flags;
    }
    set{
      flags = value;
    }
  }
  
  /// <exclude/>
  internal void Attach(DataValues data){
    this.data = data;
    ambient = data.Ambient;
  }

  /// <exclude/>
  internal void ResetBufferState(){
    BufferHead = 0;
    LabelOffset = DataOffset = 0;
    // Data is shifted by the pending count only when latest points are being added into a buffer
    // that has not wrapped.
    if( ( Flags & am.AddingLatestPoints ) != 0 && ( Flags & am.BufferWrapped ) == 0 ){
      data.ShiftData( AddedPoints );
    }
    Flags &= ~am.BufferWrapped;
  } 

  /// <exclude/>
  internal int ToBufferIndex( int normalIndex, bool scrollToEnd ){
    if( scrollToEnd ){
      return normalIndex;
    }
    // Rotates a logical index into ring storage by the head. With head 7 and bufferSize 10, index
    // 5 maps to 2. bufferSize must be nonzero on this path.
    return ( normalIndex + BufferHead ) % bufferSize;
  }

  /// <exclude/>
  internal int ToLogicalIndex( int absoluteIndex, bool scrollToEnd ){
    if( scrollToEnd ){
      return absoluteIndex;
    }
    return ( absoluteIndex - BufferHead ) % bufferSize;
  }

  /// <exclude/>
  internal int MapIndex( int normalIndex ) {
    bool wrapped = false;
    int dataIndex = 0;

    // A zero buffer size means no ring. Indices are only offset by the point count captured in
    // BeginAddData.
    if( bufferSize == 0 ){
      return normalIndex + basePoints;
    }
    wrapped = ( Flags & am.BufferWrapped ) != 0;
    dataIndex = 0;
    // Folds the index into the ring before the direction-dependent mapping below.
    normalIndex %= bufferSize;

    if( ( Flags & am.AddingAllPoints ) != 0 ){
      if( wrapped ){
        dataIndex = normalIndex;
      } else {
        // Adding all points without a wrap reads from the last point backwards. With 6 points,
        // index 0 maps to 5.
        dataIndex = data.Points - normalIndex - 1;
      }
    } else if( ( Flags & am.AddingLatestPoints ) != 0 ){
      if( wrapped ){
        // Adding the latest points after a wrap reverses the order within the ring.
        dataIndex = bufferSize - normalIndex - 1;
        if( dataIndex < 0 ){
          dataIndex += bufferSize;
        }
      } else {
        dataIndex = normalIndex;
      }
    } else {
      dataIndex = normalIndex;
    }
    // The mapped index is then rotated by the current head.
    return ToBufferIndex( dataIndex, false );
  }
  
  /// <exclude/>
  internal bool AddingValues{
    get{
      return ( Flags & ( am.AddingAllPoints | am.AddingLatestPoints ) ) != 0;  
    }
  }
  void Repaint( RepaintFlags flags ){
    if( ambient != null ) ambient.Repaint( flags );
  }
    
  /// <summary>
  /// This method is no longer supported and has been retained to maintain backwards compatibility with versions earlier than 5.6. Fast scroll causes problems with other more important features and is therefore no longer supported. Fast Scroll setting is ignored - real-time charts will always scroll like in previous versions when FastScroll was set to false.
  /// </summary>
  /// <exclude/>
  [
  Browsable( false ),
  DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
  EditorBrowsable( EditorBrowsableState.Never ),
  Obsolete("Fast Scrolling no longer supported.")
  ]
  public bool FastScroll{
    get{
      return fastScroll;
    }
    set{
      fastScroll = value;
    }
  }

  /// <summary>
  /// The number of data points visible on the plotting area.
  /// </summary>
  public int BufferSize{
    get{
      return bufferSize;
    }
    set{
      int _series, _points;
      // Setting the size discards all values but keeps the series count. Points is capped at the
      // new size, so 50 points with size 20 leave 20, and size 0 leaves none.
      bufferSize = propertyManager.Set( value, PropertyIndex.BufferSizeIndex );
      _series = data.Series;
      _points = data.Points;
      data.SuspendUpdate();
      data.Clear();
      data.Series = _series;
      data.Points = System.Math.Min( _points, bufferSize );
      data.ResumeUpdate();
      Repaint( RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.ApplyToAll );  
    }
  }

  /// <summary>
  /// The mode used for real-time data display. This can be scroll mode or loop mode.
  /// </summary>
  public RealTimeMode Mode{
    get{
      return mode;
    }
    set{
      mode = propertyManager.Set( value, PropertyIndex.ModeIndex );
      Repaint( RepaintFlags.Invalidate );
    }
  }
  /// <summary>
  /// A line used to display the position of the loop. This line will only be displayed in loop mode (see <see cref="Mode"/> property).
  /// </summary>
  public Line LoopMarker{
    get{
      // Created on first access against the current ambient.
      if( loopMarker == null ) loopMarker = new Line( ambient, ElementColor.CustomGridLines);
      return loopMarker;
    }
  }

  /// <summary>
  /// Has any data been wrapped around the loop?
  /// </summary>
  public bool IsBufferFull{
    get{
      return ( Flags & am.BufferWrapped ) != 0;
    }
  }
  /// <summary>
  /// Prepare for batch real-time data inserting.
  /// </summary>
  /// <param name="points">The number of the latest data points to repaint when AddData or EndAddData are called.</param>
  /// <param name="action">Determines what to repaint when AddData or EndAddData are called.</param>
  public void BeginAddData( int points, RealTimeAction action ){
    // Nested batches are rejected. Either adding flag means a batch is already open.
    if( (Flags & (am.AddingAllPoints | am.AddingLatestPoints)) != 0){
      throw new InvalidOperationException("BeginAddData and EndAddData must be called in pairs");
    }
    switch( action ){
      case RealTimeAction.AllPoints:
        Flags = ( Flags | am.AddingAllPoints );
        break;
      default:
        Flags = ( Flags | am.AddingLatestPoints );
        break;
    }
    // Captured before Points is changed. MapIndex adds it to every index while bufferSize is 0.
    basePoints = data.Points;
    AddedPoints = points;
    points += basePoints;
    // When the batch would overflow the ring, the buffer is marked wrapped and Points is capped at
    // the buffer size. With 8 existing points, 5 added and bufferSize 10, the total of 13 sets
    // BufferWrapped and Points becomes 10, while AddedPoints stays 5.
    if((bufferSize != 0) && (points > bufferSize)){
      this.Flags |= am.BufferWrapped;
      points = BufferSize;
    }
    data.Points = points;
    // Suspended only after Points is resized. EndAddData resumes updates, so the two calls must
    // stay paired.
    data.SuspendUpdate();
  }

  /// <summary>
  /// Finish batch real-time data inserting.
  /// Calling EndAddData with the no last argument has the same effect as calling 
  /// EndAddData( scrollLabels, scrollToEnd, true ).
  /// </summary>
  /// <param name="scrollLabels">If set to true additional repainting will be carried out to ensure that the ends of the
  /// axes always correspond with the latest data points - this will ensure that axes are otherwise scrolled when
  /// OriginIndex, PointsIndex and LabelOffset are modified.  This only applies if the scale is fixed for the axis.</param>
  /// <param name="scrollToEnd">Scroll this Axis to the end.</param>
  public void EndAddData( bool scrollLabels, bool scrollToEnd ){    
    EndAddData( scrollLabels, scrollToEnd, true );
  }

  /// <summary>
  /// Finish batch real-time data inserting.
  /// </summary>
  /// <param name="scrollLabels">If set to true additional repainting will be carried out to ensure that the ends of the
  /// axes always correspond with the latest data points - this will ensure that axes are otherwise scrolled when OriginIndex,
  /// PointsIndex and LabelOffset are modified.  This only applies if the scale is fixed for the axis. By default this is true.</param>
  /// <param name="scrollToEnd">Scroll this Axis to the end. By default this is true.</param>
  /// <param name="recalculateScale">When true causes the scale of the Axis to be recalculated as necessary.  By default this is true.</param>
  public void EndAddData( bool scrollLabels, bool scrollToEnd, bool recalculateScale ){
    bool loop, scroll;
    int baseHead;
    bool scale;
    Axis axis;

    if( ( Flags & ( am.AddingAllPoints | am.AddingLatestPoints ) ) == 0){
      throw new InvalidOperationException("BeginAddData and EndAddData must be called in pairs");
    }
    loop = ( Flags & am.BufferWrapped ) != 0;
    scroll = ( Flags & am.AddingAllPoints ) != 0;
    baseHead = BufferHead;
    if(loop && scroll){
      // In loop mode the ring head advances by the added count when adding all points. Otherwise
      // it moves back by the same count, and adding bufferSize keeps the dividend non-negative
      // while AddedPoints does not exceed bufferSize. With bufferSize 10, head 7 and 5 added, both
      // branches give 2.
      BufferHead = ( baseHead + AddedPoints ) % bufferSize;
    }else if(loop){
      BufferHead = ( baseHead + bufferSize - AddedPoints ) % bufferSize;
    }
    scale = true;
    axis = ambient.GlobalAttributes.axisX;
    if( axis.HasScroll || loop ) {
      scale = false;
      if( mode == RealTimeMode.Loop ){
        int markerSize = 0;
        // Marker charts widen the invalidated area by the loop marker width, or by one when the
        // loop marker was never created.
        if( ( ambient.GlobalAttributes.typeProp & GalleryProp.Marker ) != 0){
          markerSize = ambient.GlobalAttributes.markerSize;
          if( loopMarker != null ){
            markerSize += loopMarker.Width;
          }else{
            markerSize++;
          }
        }
        // Only the newly added points are invalidated. The walk starts at the old head when adding
        // all points and at the new head otherwise.
        for( int i = 0, j = ( scroll )? ( baseHead ) : ( BufferHead ); i < AddedPoints; i++, j++ ){
          ambient.InvalidatePoint(j, ambient.GlobalAttributes.typeProp, true, scrollLabels, markerSize);
        }
      }else if( loop ){
        // The offset accumulates across batches. The plot scrolls forward for all-points batches
        // and backward for latest-points batches.
        DataOffset += AddedPoints;
        if( scroll ){
          ambient.ScrollPlotArea( AddedPoints, scrollLabels, false );
        }else{
          ambient.ScrollPlotArea( -AddedPoints, scrollLabels, false );
        }
        if( scrollLabels ){
          LabelOffset = DataOffset;
        }
        if( scrollToEnd ){
          // Adding all points scrolls to the far end (1), latest points to the start (0).
          axis.ScrollPositionPercentage = ( scroll )? ( 1 ) : ( 0 );
        }
      }else if( scrollToEnd ){
        axis.ScrollPositionPercentage = ( scroll )? ( 1 ) : 0;
        scale = true;
      }
    }

    // Flags and the count are cleared before ResumeUpdate and Repaint, so anything they reach sees
    // AddingValues as false, and a new BeginAddData is allowed.
    Flags &= ~( am.AddingAllPoints | am.AddingLatestPoints );
    AddedPoints=0;
    data.ResumeUpdate();

    // The scale is rebuilt when nothing scrolled or wrapped, when scrolling to the end without a
    // wrap, or when the caller asks for it.
    if( scale || recalculateScale ){
      this.Repaint( RepaintFlags.Invalidate | RepaintFlags.DataGrid | RepaintFlags.RecalcScale );
    }else this.Repaint( RepaintFlags.None );
  }
}
#endregion
}

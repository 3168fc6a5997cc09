/*
 * Computes a derived study, such as a linear regression, rate of change or moving average, from
 * the statistics of an owner series, or hands the data to a user callback. The study type selects
 * an IStudyProcessor, which is built lazily and rebuilt whenever the type is assigned. When the
 * owner's statistics raise their changed notification, OwnerSeriesReset runs either the callback
 * or the processor. Persistence goes through a PropertyManager whose slots 0, 1 and 2 track the
 * target series, the study type and the processor. Save and Load both use that slot order.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Data;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Calculates statistics based on existing series data
	/// </summary>
	public sealed class SeriesStudy : IPersistable, IPropertyManagerContainer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SeriesStudy()
		{
			// The target reference is created here so that every instance has one, even without an
			// owner, and its change events are wired to this study.
			_targetSeries = new SeriesReference();
			_targetSeries.OnSeriesChanging += new EventHandler( TargetSeriesChanging );
			_targetSeries.OnSeriesChanged += new EventHandler( TargetSeriesChanged );
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ownerSeries">Owner series</param>
		public SeriesStudy( SeriesAttributes ownerSeries ) : this()
		{
			// The calculator is cached so later recalculations read the same statistics object
			// that raised the change notification.
			_ownerSeries = ownerSeries;
			_calculator = _ownerSeries.Calculator;
			// Registering with the calculator makes OwnerSeriesReset run each time the owner's
			// statistics change.
			_ownerSeries.Calculator.AddChanged( new EventHandler( OwnerSeriesReset ) );
		}

		/// <summary>
		/// Series statistics of the owner series
		/// </summary>
		internal SeriesStatistics Calculator {get {return _calculator;}}

		/// <summary>
		/// Our Series Index
		/// </summary>
		internal int SeriesIndex {get {return _ownerSeries.Series;}}

		/// <summary>
		/// Our owner Series
		/// </summary>
		internal SeriesAttributes OwnerSeries {get {return _ownerSeries;} set {_ownerSeries = value;}}

		/// <summary>
		/// Target series
		/// </summary>
		public SeriesReference TargetSeries
		{
			get
			{
				// The ambient is attached lazily on first read, once an owner exists; without an
				// owner the reference is returned with no ambient.
				if (_targetSeries.Ambient ==null)
				{
					if (_ownerSeries != null) ((IRequiresAmbient)_targetSeries).SetAmbient( _ownerSeries.Ambient ); 
					else return _targetSeries;
				}
				return _targetSeries;
			}
		}

		/// <summary>
		/// Gallery type used to determine the style of the statistic.
		/// </summary>
		public IGalleryTypeEx GalleryTypeEx
		{
			get
			{
				// Processor is null for Custom and None, so no gallery is exposed for those study
				// types.
				if (this.Processor == null) return null;
				return this.Processor.GalleryEx;
			}
		}

		/// <summary>
		/// Gallery type used to determine the style of the statistic.
		/// </summary>
		public IGalleryType GalleryType
		{
			get
			{
				if (this.Processor == null) return null;
				return this.Processor.Gallery;
			}
		}

		/// <summary>
		/// Default gallery used when using stock study
		/// </summary>
		public Gallery DefaultGallery
		{
			get
			{
				// Bar is the fallback when no processor exists.
				if (this.Processor == null)  return Gallery.Bar;
				return this.Processor.DefaultGallery;
			}
		}

		/// <summary>
		/// Series study type.
		/// </summary>
		public SeriesStudyType SeriesStudyType
		{
			get {return _seriesStudyType;}
			set 
			{
				// Setting through the property manager marks the Secondary slot, so the type
				// counts as set for saving and for CustomStudy.
				_seriesStudyType = _propertyManager.Set( value, StudyStateCodes.Secondary );
				// The processor is rebuilt at once so it matches the new type; this setter also
				// reads _ownerSeries, so it needs an owner series.
				this.Processor = CreateProcessor();
				_ownerSeries.MarkerShape = MarkerShape.None;
				_ownerSeries.Invalidate( RepaintFlags.Invalidate );
			}
		}

		/// <summary>
		/// Processor - provides study based on internal logic
		/// </summary>
		public IStudyProcessor Processor
		{
			get 
			{
				// For Custom and None the factory returns null, so each read calls CreateProcessor
				// again and still yields null.
				if (_studyProcessor == null)
				{
					_studyProcessor = CreateProcessor();
				}
				return _studyProcessor;
			}
			set {_studyProcessor = value;}
		}

		/// <summary>
		/// Notifies a study to recalculate custom statistics
		/// </summary>
		public CustomStudyDelegate CustomStudy
		{
			get {return _customStudy;}

			set
			{
				_customStudy = value;
				// The type is inferred from the callback only while it has not been set
				// explicitly; an explicitly set type always wins.
				if (!ShouldSerializeSeriesStudyType()) 
				{
					if (_customStudy != null) _seriesStudyType = SeriesStudyType.Custom;
					else if (SeriesStudyType == SeriesStudyType.Custom) _seriesStudyType = SeriesStudyType.None;
				}
			}
		}

		/// <summary>
		/// Creates the approprate series study processor based on the current series study type
		/// </summary>
		/// <returns>Series study process</returns>
		IStudyProcessor CreateProcessor()
		{
			IStudyProcessor result = null;
			SeriesStudyType seriesStudyType;
			seriesStudyType =  _seriesStudyType;

			// Each moving average case differs only in its period; for example MovingAverage30
			// yields a MovingAverageProcessor with Period 30.
			switch (seriesStudyType)
			{
				case SeriesStudyType.LinearRegression:
					result = new LineProcessor(this);
                    break;

				case SeriesStudyType.RateOfChange:
					result = new DifferenceProcessor(this);
                    break;

				case SeriesStudyType.MovingAverage7:
					MovingAverageProcessor p7 = new MovingAverageProcessor(this);
					p7.Period = 7;
					result = p7;
					break;

				case SeriesStudyType.MovingAverage30:
					MovingAverageProcessor p30 = new MovingAverageProcessor(this);
					p30.Period = 30;
					result = p30;
					break;

				case SeriesStudyType.MovingAverage50:
					MovingAverageProcessor p50 = new MovingAverageProcessor(this);
					p50.Period = 50;
					result = p50;
					break;

				// Custom and None yield no processor; custom results come from the CustomStudy
				// delegate in OwnerSeriesReset.
				case SeriesStudyType.Custom:
					break;
				case SeriesStudyType.None:
					break;
				default:
					break;
			}

			return result;
		}

		void Dirty(bool valueChanged)
		{
		}

		/// <summary>
		/// Owner series reset
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		void OwnerSeriesReset(Object sender, System.EventArgs args)
		{
			// The callback runs only when the type is Custom; otherwise the processor recalculates
			// only if a type is chosen and the calculator has data.
			if ( CustomStudy != null && SeriesStudyType == SeriesStudyType.Custom) CustomStudy((DataValues)Calculator.Data());
			else if (SeriesStudyType != SeriesStudyType.None && _calculator != null && _calculator.Data() != null && this.Processor != null) this.Processor.CalculateData( this );
		}

		/// <summary>
		/// Retrieves the list of properties property managers that contain
		/// nested properties
		/// </summary>
		/// <returns>Collection representing the nested containers</returns>
		PropertyManager.ContainerCollection GetNestedContainers()
		{
			// The target series is the single nested container, at index 0.
			PropertyManager.ContainerCollection containers = new PropertyManager.ContainerCollection( 1 );
			containers.Add( (IPropertyManagerContainer)_targetSeries, 0 );
			return containers;
		}

		void IPropertyManagerContainer.ResolveNestedProperties( BinaryWriter writer, int currentID, int currentVersion, bool beginSaving, out bool saveCurrentManager, out bool saveNestedManagers )
		{
			// This study's own state is written under currentID and its nested target series under
			// currentID + 1; RestorePropertyManagers reads them back with the same IDs.
			_propertyManager.SaveState( writer, currentID, currentVersion );
			// Both flags start false and are set by the nested resolution through ref.
			saveNestedManagers = saveCurrentManager = false;
			GetNestedContainers().ResolveNestedProperties
				( ref _propertyManager, writer, currentID + 1, 0, 
				beginSaving, ref saveCurrentManager, ref saveNestedManagers );
		}

		void IPropertyManagerContainer.RestorePropertyManagers( BinaryReader reader, int currentID, int currentVersion, bool resolveInheritance )
		{
			// Restoring mirrors ResolveNestedProperties: own state first, then the nested
			// container at currentID + 1.
			_propertyManager.RestoreFromState( reader, currentID, currentVersion );
			GetNestedContainers().RestorePropertyManagers
				( ref _propertyManager, reader, currentID + 1, 0, resolveInheritance );
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			GetNestedContainers().ResetDirty( ref _propertyManager );
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			GetNestedContainers().MakeSetDirty( ref _propertyManager );
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save( writer );
		}

		void Save( IPersistWriter writer )
		{
			_propertyManager.Save( writer );
			// The target series and study type are written only when their slot is flagged, but
			// the processor is always written.
			if (_propertyManager.ShouldSerialize(writer, StudyStateCodes.Primary))
			{
				writer.WriteObject("TargetSeries", _targetSeries,typeof(SeriesReference));
			}
			if (_propertyManager.ShouldSerialize(writer, StudyStateCodes.Secondary))
			{
				writer.WriteEnum("SeriesStudyType", (ulong)_seriesStudyType, typeof(SeriesStudyType));
			}
			writer.WriteObject("Processor",Processor,null);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		void Load(IPersistReader reader)
		{
			bool readOnly;
			bool shouldDeserialize;

			SeriesReference targetSeries = default(SeriesReference);
			SeriesStudyType seriesStudyType = default(SeriesStudyType);
			IStudyProcessor processor = default(IStudyProcessor);

			_propertyManager.Load( reader );
			// In read-only style, values that are not present in the stream are left as they are
			// instead of being reset.
			readOnly = (((IPersistBase)reader).Style & PersistStyle.ReadOnly) == PersistStyle.ReadOnly;

			shouldDeserialize = false;
			if (_propertyManager.ShouldSerialize(reader,StudyStateCodes.Primary))
			{
				// The current reference is passed in so the reader can fill it; it is stored only
				// if the reader asks for deserialization.
				targetSeries = (SeriesReference)reader.ReadObject("TargetSeries",_targetSeries,typeof(SeriesReference), out shouldDeserialize);
				if (shouldDeserialize) _targetSeries = _propertyManager.Set( targetSeries, StudyStateCodes.Primary );
			}

			shouldDeserialize = false;
			if (_propertyManager.ShouldSerialize(reader,StudyStateCodes.Secondary))
			{
				seriesStudyType = (SeriesStudyType)reader.ReadEnum("SeriesStudyType",typeof(SeriesStudyType), out shouldDeserialize);
				if (shouldDeserialize) _seriesStudyType = _propertyManager.Set( seriesStudyType, StudyStateCodes.Secondary );
			}
			// A type missing from the stream is reset to None unless reading is read-only; for
			// example, a stream without the Secondary slot ends with None.
			if (!readOnly && !shouldDeserialize) this.ResetSeriesStudyType();

			shouldDeserialize = false;
			// The type is loaded first because the Processor getter passed below builds a
			// processor for the type just read, giving the reader a matching instance to fill.
			if (_propertyManager.ShouldSerialize(reader,StudyStateCodes.Tertiary))
			{
				processor = (IStudyProcessor)reader.ReadObject("Processor",Processor,null,out shouldDeserialize);
				if (shouldDeserialize) Processor = processor;
			}
			// Clearing the processor when none was read lets the getter rebuild it from the loaded
			// type on next use.
			if (!readOnly && !shouldDeserialize) Processor = null;
		}

		bool ShouldSerializeSeriesStudyType()
		{
			// The type counts as serializable only when its Secondary slot has been set.
			return _propertyManager.IsSet(StudyStateCodes.Secondary);
		}

		/// <summary>
		/// Resets this feature to its default value. 
		/// This method is used internally by Microsoft .NET and for forward-compatibility reasons
		/// and should not be used as a standard API
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetSeriesStudyType()
		{
			// The manager's reset for the Secondary slot supplies None, which is stored as the
			// current type.
			_seriesStudyType = _propertyManager.Reset( StudyStateCodes.Secondary, SeriesStudyType.None);
		}

		void TargetSeriesChanging(object sender, EventArgs e)
		{
			// The target series' changing and changed events are forwarded here with false and
			// true respectively.
			Dirty(false);
		}

		void TargetSeriesChanged(object sender, EventArgs e)
		{
			Dirty(true);
		}

		#region Private class StudyStateCodes
		/// <summary>
		/// These codes are slot indices into _propertyNames: 0 is TargetSeries, 1 is
		/// SeriesStudyType and 2 is Processor.
		/// </summary>
		private static class StudyStateCodes
		{
			public const int Primary = 0;
			public const int Secondary = 1;
			public const int Tertiary = 2;
		}
		#endregion

		#region Private variables
		private SeriesReference _targetSeries;
		private SeriesStatistics _calculator;
		private SeriesAttributes _ownerSeries;
		private SeriesStudyType _seriesStudyType;
		private CustomStudyDelegate _customStudy;
		private IStudyProcessor _studyProcessor;
		/// <summary>
		/// The order of these names must match the values in StudyStateCodes.
		/// </summary>
		private static readonly string[] _propertyNames = 
			{ "TargetSeries",
			  "SeriesStudyType",
			  "Processor" };
		/// <summary>
		/// The Tertiary code, the Processor slot, is the only entry of the second array passed to
		/// the manager.
		/// </summary>
		private PropertyManager _propertyManager = 
			new PropertyManager( _propertyNames, new int[]{ 
							 StudyStateCodes.Tertiary} );
		#endregion
	}
}

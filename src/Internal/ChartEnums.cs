/*
 * Flag sets for which chart parts get defaults and for runtime chart state, plus page orientation
 * and real-time modes.
 */
using System;

namespace DravoTec.WinForms.Internal
{
	[Flags]
	public enum ChartDefaults
	{
		None = 0,
		Data = 0x1,
		Attributes = 0x2,
		PointAttributes = 0x4,
		ConditionalAttributes = 0x8,
		Panes = 0x10,
		AxisSections = 0x20,
		AxisHitTesters = 0x40,
		Titles = 0x80,
		Labels = 0x100,
		Components = 0x200,
		Appearance = 0x400,
		Extensions = 0x800,
		Commands = 0x1000,
		DataSource = 0x2000,
		/// <summary>
		/// Every ChartDefaults flag except AxisHitTesters.
		/// </summary>
		Standard = Data | Attributes | PointAttributes | ConditionalAttributes | Panes | AxisSections | Titles | Labels | Components | Appearance | Extensions | Commands | DataSource,
		/// <summary>
		/// Standard plus AxisHitTesters, so every named flag.
		/// </summary>
		Disposed = Standard | AxisHitTesters,
	}

	// 0xE0 holds the persisted reader style and 0x8000 the pending-read flag (Chart.Persistence.cs).
	[Flags]
	public enum ChartFlags
	{
		None = 0,
		Dirty = 0x1,
		UserFont = 0x2,
		HasUrls = 0x4,
		IgnoreBackground = 0x8,
		SkipSeriesGalleryValidation = 0x10,
		Disposing = 0x100,
		Persisting = 0x200,
		/// <summary>
		/// Same bit as Persisting, so testing either name gives the same result.
		/// </summary>
		Serializing = Persisting,
		ToolTipFields = 0x400,
		Disposed = 0x800,
		Loaded = 0x1000,
		OwnDPI = 0x2000,
		Serialized = 0x4000,
		HasClickEvent = 0x10000,
		Initial = OwnDPI,
		/// <summary>
		/// The only bits kept with the chart's saved state.
		/// </summary>
		PersistentMask = HasUrls | ToolTipFields | Serialized | SkipSeriesGalleryValidation,
		/// <summary>
		/// Complement of PersistentMask, so it also covers bits that have no name here.
		/// </summary>
		RuntimeMask = ~PersistentMask,
	}

	public enum PageOrientation
	{
		Default = 0,
		Portrait = 1,
		Landscape = 2,
	}
}

namespace DravoTec.WinForms
{
	public enum RealTimeAction
	{
		Append = 0,
		AllPoints = 1,
	}

	public enum RealTimeMode
	{
		Scroll = 0,
		Loop = 1,
	}
}

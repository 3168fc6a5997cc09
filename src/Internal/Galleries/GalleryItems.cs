/*
 * Holds the prebuilt gallery items in two lookup tables, plus a large set of static delegate
 * fields of three types nested in GalleryItem: ApplySeriesGalleryDelegate, ApplyGalleryDelegate
 * and ValidateGalleryDelegate. Each field is a single value shared by every caller in the process,
 * because the class is static. None of the fields has an initializer, so each reads as null until
 * some code assigns it, and invoking a delegate field directly while it is null throws
 * NullReferenceException. The Browsable(false) attribute keeps the class out of designer property
 * browsing.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DravoTec.WinForms.Internal.Galleries {
	/// <summary>Static class that holds the prebuilt gallery items.</summary>
	[Browsable(false)]
	public static partial class GalleryItems {
		/// <summary>
		/// Maps a string key to an array of items, so one lookup yields a whole group. The array is
		/// held by reference, so changing its elements changes what every later lookup of that key
		/// sees.
		/// </summary>
		static Dictionary<string, GalleryItem[]> categories;
		/// <summary>
		/// Maps a string key to a single item, a flat index beside the grouped one in categories. A
		/// Dictionary throws ArgumentException when Add gets a key it already holds, while indexer
		/// assignment replaces the earlier entry, so the way entries are stored decides what a
		/// duplicate key does.
		/// </summary>
		static Dictionary<string, GalleryItem> allItems;

		#region statefull property delegates

		/// <summary>
		/// This group holds the only fields of type ApplySeriesGalleryDelegate: 28 of them, from
		/// applyType to applyHistogram. Every other delegate field in the class is an
		/// ApplyGalleryDelegate or a ValidateGalleryDelegate, so within this class the series form
		/// is found only here.
		/// </summary>
		static GalleryItem.ApplySeriesGalleryDelegate applyType;
		static GalleryItem.ApplySeriesGalleryDelegate applyBar;
		static GalleryItem.ApplySeriesGalleryDelegate applyArea;
		static GalleryItem.ApplySeriesGalleryDelegate applyPies;
		static GalleryItem.ApplySeriesGalleryDelegate applyScatterAutonamed;
		static GalleryItem.ApplySeriesGalleryDelegate applyPolar;
		static GalleryItem.ApplySeriesGalleryDelegate applyStockchart;
		static GalleryItem.ApplySeriesGalleryDelegate applyTorus;
		static GalleryItem.ApplySeriesGalleryDelegate applyFunnel;
		static GalleryItem.ApplySeriesGalleryDelegate applyGauge;
		static GalleryItem.ApplySeriesGalleryDelegate applyFinancial;
		static GalleryItem.ApplySeriesGalleryDelegate applyRadar;
		static GalleryItem.ApplySeriesGalleryDelegate applySurface;
		static GalleryItem.ApplySeriesGalleryDelegate applyVolume;
		static GalleryItem.ApplySeriesGalleryDelegate applyClimate;
		static GalleryItem.ApplySeriesGalleryDelegate applyGantt;
		static GalleryItem.ApplySeriesGalleryDelegate applyPeople;
		static GalleryItem.ApplySeriesGalleryDelegate applyMisc;
		static GalleryItem.ApplySeriesGalleryDelegate applyorgChart;
        static GalleryItem.ApplySeriesGalleryDelegate applyDifferentialLine;
		static GalleryItem.ApplySeriesGalleryDelegate applyLine;
		static GalleryItem.ApplySeriesGalleryDelegate applyCurve;
		static GalleryItem.ApplySeriesGalleryDelegate applyStep;
		static GalleryItem.ApplySeriesGalleryDelegate applyScatter;
		static GalleryItem.ApplySeriesGalleryDelegate applyBubble;
		static GalleryItem.ApplySeriesGalleryDelegate applyPareto;
		static GalleryItem.ApplySeriesGalleryDelegate applyCube;
		static GalleryItem.ApplySeriesGalleryDelegate applyHistogram;

        /// <summary>
        /// From here on the apply fields use ApplyGalleryDelegate. C# never converts one delegate
        /// type into another, even when the signatures match, so these fields cannot be assigned
        /// where an ApplySeriesGalleryDelegate is expected, and the reverse is also true.
        /// </summary>
        static GalleryItem.ApplyGalleryDelegate boxBackground;
		static GalleryItem.ApplyGalleryDelegate boxAppearance;
		static GalleryItem.ApplyGalleryDelegate boxDocking;

		static GalleryItem.ApplyGalleryDelegate aTitleBorder;
		static GalleryItem.ApplyGalleryDelegate aTitleBackground;
		static GalleryItem.ApplyGalleryDelegate aTitleLeft;
		static GalleryItem.ApplyGalleryDelegate aTitleCenter;
		static GalleryItem.ApplyGalleryDelegate aTitleRight;

		/// <summary>
		/// The fields in this group and the next come in X and Y pairs that share a stem: Range,
		/// Grid and Lines here, then Major and Minor.
		/// </summary>
		static GalleryItem.ApplyGalleryDelegate axisXRange;
		static GalleryItem.ApplyGalleryDelegate axisYRange;
		static GalleryItem.ApplyGalleryDelegate axisXGrid;
		static GalleryItem.ApplyGalleryDelegate axisYGrid;
		static GalleryItem.ApplyGalleryDelegate axisXLines;
		static GalleryItem.ApplyGalleryDelegate axisYLines;

		static GalleryItem.ApplyGalleryDelegate axisXMajor;
		static GalleryItem.ApplyGalleryDelegate axisYMajor;
		static GalleryItem.ApplyGalleryDelegate axisXMinor;
		static GalleryItem.ApplyGalleryDelegate axisYMinor;

		static GalleryItem.ApplyGalleryDelegate legendTextAppearance;
		static GalleryItem.ApplyGalleryDelegate legendBorder;
		static GalleryItem.ApplyGalleryDelegate legendBack;
		static GalleryItem.ApplyGalleryDelegate legendDocking;

		static GalleryItem.ApplyGalleryDelegate teBoxBackground;
		static GalleryItem.ApplyGalleryDelegate teBoxAppearance;
		static GalleryItem.ApplyGalleryDelegate teBoxDocking;

		static GalleryItem.ApplyGalleryDelegate btBoxBackground;
		static GalleryItem.ApplyGalleryDelegate btBoxAppearance;
		static GalleryItem.ApplyGalleryDelegate btBoxDocking;

		static GalleryItem.ApplyGalleryDelegate gBoxBackground;
		static GalleryItem.ApplyGalleryDelegate gBoxAppearance;
		static GalleryItem.ApplyGalleryDelegate gBoxDocking;

		/// <summary>
		/// Twelve apply fields, from indForce to indPSar. indForce and indForce2 are separate
		/// fields, so assigning one leaves the other unchanged.
		/// </summary>
		static GalleryItem.ApplyGalleryDelegate indForce;
		static GalleryItem.ApplyGalleryDelegate indMACD;
		static GalleryItem.ApplyGalleryDelegate indMovingAverage;
		static GalleryItem.ApplyGalleryDelegate indStochastics;
		static GalleryItem.ApplyGalleryDelegate indRelStr;
		static GalleryItem.ApplyGalleryDelegate indVolume;
		static GalleryItem.ApplyGalleryDelegate indAccumulation;
		static GalleryItem.ApplyGalleryDelegate indBollinger;
		static GalleryItem.ApplyGalleryDelegate indIchimoko;
		static GalleryItem.ApplyGalleryDelegate indForce2;
		static GalleryItem.ApplyGalleryDelegate indEase;
		static GalleryItem.ApplyGalleryDelegate indPSar;

		static GalleryItem.ApplyGalleryDelegate pSmooth;

		static GalleryItem.ApplyGalleryDelegate sRotate;
		static GalleryItem.ApplyGalleryDelegate sDepth;
		static GalleryItem.ApplyGalleryDelegate sSpinUp;
		static GalleryItem.ApplyGalleryDelegate sSpinDown;
		static GalleryItem.ApplyGalleryDelegate sSpinLoop;
		static GalleryItem.ApplyGalleryDelegate sScatterRadar;
		static GalleryItem.ApplyGalleryDelegate sLineRadar;
		static GalleryItem.ApplyGalleryDelegate sAxis3D;
		static GalleryItem.ApplyGalleryDelegate sAxis2D;

		static GalleryItem.ApplyGalleryDelegate pBubble;
		static GalleryItem.ApplyGalleryDelegate pAutonumber;
		static GalleryItem.ApplyGalleryDelegate pBorder;
		static GalleryItem.ApplyGalleryDelegate pBackColor;
		static GalleryItem.ApplyGalleryDelegate pTextAppearance;
		static GalleryItem.ApplyGalleryDelegate pTextPadding;
		static GalleryItem.ApplyGalleryDelegate pTextImage;
		static GalleryItem.ApplyGalleryDelegate pEmptyMarker;
		static GalleryItem.ApplyGalleryDelegate pLineStyle;
		/// <summary>
		/// This is the first validate field in the class, and no apply field shares its stem. Each
		/// of the three validators after it sits right after the apply field whose name it repeats
		/// after the p prefix, such as pAdornLinesOfSight and adornLinesOfSightValidator.
		/// </summary>
		static GalleryItem.ValidateGalleryDelegate propertyItemsValidator;
		static GalleryItem.ApplyGalleryDelegate pAdornLinesOfSight;
		static GalleryItem.ValidateGalleryDelegate adornLinesOfSightValidator;
		static GalleryItem.ApplyGalleryDelegate pAdornPerpendicularLine;
		static GalleryItem.ValidateGalleryDelegate adornPerpendicularLineValidator;
		static GalleryItem.ApplyGalleryDelegate pAdornRegressionLine;
		static GalleryItem.ValidateGalleryDelegate adornRegressionLineValidator;

		static GalleryItem.ApplyGalleryDelegate oColors3D;
		static GalleryItem.ApplyGalleryDelegate oColors2D;
		static GalleryItem.ApplyGalleryDelegate oShadow;
		static GalleryItem.ApplyGalleryDelegate oHatches;
		static GalleryItem.ApplyGalleryDelegate oGradients;
		static GalleryItem.ApplyGalleryDelegate oTextures;
		static GalleryItem.ApplyGalleryDelegate oPathP;
		static GalleryItem.ApplyGalleryDelegate oPathF;
		static GalleryItem.ApplyGalleryDelegate oPathM;
		static GalleryItem.ApplyGalleryDelegate oPathI;
		static GalleryItem.ApplyGalleryDelegate oPathRP;
		static GalleryItem.ApplyGalleryDelegate oPathRF;
		static GalleryItem.ApplyGalleryDelegate oPathRM;
		static GalleryItem.ApplyGalleryDelegate oPathRI;
		static GalleryItem.ApplyGalleryDelegate oPathRPos;
		static GalleryItem.ApplyGalleryDelegate oPathRNeg;

		static GalleryItem.ApplyGalleryDelegate oMaterial;
		static GalleryItem.ApplyGalleryDelegate oPie;
		static GalleryItem.ApplyGalleryDelegate oDoughnut;
		static GalleryItem.ApplyGalleryDelegate oDoughnuts;
		static GalleryItem.ApplyGalleryDelegate oStacked;
        static GalleryItem.ApplyGalleryDelegate oDifferential;

        static GalleryItem.ApplyGalleryDelegate lBackground;
		static GalleryItem.ApplyGalleryDelegate lBorder;
		static GalleryItem.ApplyGalleryDelegate lText;
		static GalleryItem.ApplyGalleryDelegate lImage;
		static GalleryItem.ApplyGalleryDelegate lLinesAndMarkers;

		static GalleryItem.ApplyGalleryDelegate bgWallTitleAppearance;
		static GalleryItem.ApplyGalleryDelegate bgWallBorder;
		static GalleryItem.ApplyGalleryDelegate aWallBackground;
		static GalleryItem.ApplyGalleryDelegate aWallTitleAppearance;
		static GalleryItem.ApplyGalleryDelegate aWallBorder;

		static GalleryItem.ApplyGalleryDelegate aDepthBackground;
		static GalleryItem.ApplyGalleryDelegate aOBackground;
		static GalleryItem.ApplyGalleryDelegate aOAppearance;
		static GalleryItem.ApplyGalleryDelegate aODocking;

		#endregion

		#region stateless property delegates

		/// <summary>
		/// Like propertyItemsValidator, this validator has no apply field of the same stem. It is
		/// followed by five apply and validate pairs, from axisXPane to axisXScrollAndZoom, each
		/// validator directly after its apply field. Unlike the pane and scroll bar pairs,
		/// axisXScrollAndZoom has no Y twin.
		/// </summary>
		static GalleryItem.ValidateGalleryDelegate axisItemsValidator;
		static GalleryItem.ApplyGalleryDelegate axisXPane;
		static GalleryItem.ValidateGalleryDelegate axisXPaneValidator;
		static GalleryItem.ApplyGalleryDelegate axisYPane;
		static GalleryItem.ValidateGalleryDelegate axisYPaneValidator;
		static GalleryItem.ApplyGalleryDelegate axisXScrollBar;
		static GalleryItem.ValidateGalleryDelegate axisXScrollBarValidator;
		static GalleryItem.ApplyGalleryDelegate axisYScrollBar;
		static GalleryItem.ValidateGalleryDelegate axisYScrollBarValidator;
		static GalleryItem.ApplyGalleryDelegate axisXScrollAndZoom;
		static GalleryItem.ValidateGalleryDelegate axisXScrollAndZoomValidator;

		/// <summary>
		/// Only some apply fields have a validator declared beside them. This group and most of the
		/// rest have none, so code cannot expect a validator field for every apply field.
		/// </summary>
		static GalleryItem.ApplyGalleryDelegate toolTipDelStyle;
		static GalleryItem.ApplyGalleryDelegate legendRowType;
		static GalleryItem.ApplyGalleryDelegate legendShow;

		static GalleryItem.ApplyGalleryDelegate titleDock;
		static GalleryItem.ApplyGalleryDelegate titleText;

		/// <summary>
		/// This block has the same layout as the axis block above: a validator with no matching
		/// stem, then three apply and validate pairs for legendSelect, legendCrsEdit and
		/// legendDrag.
		/// </summary>
		static GalleryItem.ValidateGalleryDelegate legendItemsValidator;
		static GalleryItem.ApplyGalleryDelegate legendSelect;
		static GalleryItem.ValidateGalleryDelegate legendSelectValidator;
		static GalleryItem.ApplyGalleryDelegate legendCrsEdit;
		static GalleryItem.ValidateGalleryDelegate legendCrsEditValidator;
		static GalleryItem.ApplyGalleryDelegate legendDrag;
		static GalleryItem.ValidateGalleryDelegate legendDragValidator;

		/// <summary>
		/// Four more X and Y pairs: Position, Zoom, Labels and TickMarks. axisXZoom is a field of
		/// its own, distinct from axisXScrollAndZoom above, so each must be assigned on its own.
		/// </summary>
		static GalleryItem.ApplyGalleryDelegate axisXPosition;
		static GalleryItem.ApplyGalleryDelegate axisYPosition;
		static GalleryItem.ApplyGalleryDelegate axisXZoom;
		static GalleryItem.ApplyGalleryDelegate axisYZoom;
		static GalleryItem.ApplyGalleryDelegate axisXLabels;
		static GalleryItem.ApplyGalleryDelegate axisYLabels;
		static GalleryItem.ApplyGalleryDelegate axisXTickMarks;
		static GalleryItem.ApplyGalleryDelegate axisYTickMarks;

		/// <summary>
		/// Legend apply fields with no validators. Together with the next group and legendRowType,
		/// legendShow and the legend validators above, they make up the legend fields of this
		/// region.
		/// </summary>
		static GalleryItem.ApplyGalleryDelegate legendPosition;
		static GalleryItem.ApplyGalleryDelegate legendFlow;
		static GalleryItem.ApplyGalleryDelegate legendScroll;
		static GalleryItem.ApplyGalleryDelegate legendDuplicate;

		static GalleryItem.ApplyGalleryDelegate legendContent;
		static GalleryItem.ApplyGalleryDelegate legendMarkers;

		/// <summary>
		/// Four apply fields sharing the toolB stem, none with a validator.
		/// </summary>
		static GalleryItem.ApplyGalleryDelegate toolBArrang;
		static GalleryItem.ApplyGalleryDelegate toolBButtons;
		static GalleryItem.ApplyGalleryDelegate toolBSelect;
		static GalleryItem.ApplyGalleryDelegate toolBDrag;

        /// <summary>
        /// Five apply delegates close the class. Like every field here, they stay null until
        /// assigned.
        /// </summary>
        static GalleryItem.ApplyGalleryDelegate a3Dsetting;
		static GalleryItem.ApplyGalleryDelegate a3Dperspective;
		static GalleryItem.ApplyGalleryDelegate a3Dwall;
		static GalleryItem.ApplyGalleryDelegate aStacking;
		static GalleryItem.ApplyGalleryDelegate aGallery;

        #endregion

    }
}

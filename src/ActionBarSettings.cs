using DravoTec.WinForms;

namespace DravoTec.WinForms {
	/// <summary>
	/// Contains settings related to the chart's action bar.
	/// </summary>
	public class ActionBarSettings {

	private Chart chart;
	
		
		/// <summary>
		/// Chart is not null-checked; Enabled throws when used if it is null.
		/// </summary>
		internal ActionBarSettings(Chart chart) {
			this.chart=chart;
		}
	
		
		/// <summary>
		/// Gets or sets whether the action bar is enabled.
		/// </summary>
		public bool Enabled {
			get {
				// No copy is kept; the state lives on the action bar control itself.
				return ((System.Windows.Forms.Control)chart.ActionBar).Enabled;
			} set {
				((System.Windows.Forms.Control)chart.ActionBar).Enabled=value;
			}
		}

	} // class ActionBarSettings

} // namespace DravoTec.WinForms

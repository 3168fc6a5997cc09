namespace DravoTec.WinForms
{
	using System;

	/// <summary>
	/// Data for the DrillDown event.
	/// </summary>
	public sealed class DrillDownEventArgs : EventArgs
	{
		/// <summary>
		/// False unless a handler sets it, in which case the standard drill down is skipped.
		/// </summary>
		private bool handled;
		private object context;
		private DrillDownDirection direction;

		/// <summary>
		/// Context may be any object, including null; nothing here checks or converts it.
		/// </summary>
		internal DrillDownEventArgs(object context, DrillDownDirection direction)
		{
			Context = context;
			Direction = direction;
		}
		
		/// <summary>
		/// Prevent standard drill down behaviour.
		/// </summary>
		public bool Handled { get { return handled; } set { handled = value; } }

		/// <summary>
		/// Get context.
		/// </summary>
		public object Context { get { return context; } private set { context = value; } }

		/// <summary>
		/// Get direction: Down or Up.
		/// </summary>
		public DrillDownDirection Direction { get { return direction; } private set { direction = value; } }
	}
}

using System;

namespace DravoTec.WinForms
{
    /// <summary>Provides data for the Changed event.</summary>
	public sealed class ChangedByUserEventArgs : EventArgs
	{
        /// <summary>Initializes a new instance of the DravoTec.WinForms.ChangedByUserEventArgs class.</summary>
        public ChangedByUserEventArgs()
        {
        }
	}
}

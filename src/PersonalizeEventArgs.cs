/*
 * Carries a PersonalizeAction and a Stream to event handlers. All three properties, including
 * Handled, are settable, so a handler can swap the stream or mark the request as done.
 */
using System;
using System.IO;

namespace DravoTec.WinForms {
	public sealed class PersonalizeEventArgs : EventArgs {
		private PersonalizeAction action;
		private Stream stream;
		private bool handled;

		internal PersonalizeEventArgs( PersonalizeAction action, Stream stream ) {
			Action = action;
			Stream = stream;
		}

		public PersonalizeAction Action {
			get {
				return this.action;
			}
			set {
				this.action = value;
			}
		}

		public Stream Stream {
			get {
				return this.stream;
			}
			set {
				this.stream = value;
			}
		}

		public bool Handled {
			get {
				return this.handled;
			}
			set {
				this.handled = value;
			}
		}
	}
}

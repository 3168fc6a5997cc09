using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// Lets the end user keep his changes to a chart: Save writes the chart's template (look, not data) to the
	// user's isolated storage under the chart's name, Load reads it back, and RestoreDefault goes back to the look
	// the chart had before (kept in memory by SetAsDefault). The Personalizing event lets the application supply the Stream.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class PersonalizeAttributes : IPersistable, IDisposable
	{
		private Chart chart;
		private bool enabled;
		private bool autoLoad;
		private bool autoSave;
		private bool enableRestore = true;
		private string name;
		private byte[] defaultState;

		private PersonalizeAttributes()
		{
		}

		internal PersonalizeAttributes(Chart chart)
		{
			this.chart = chart;
		}

		internal void Attach(Chart chart)
		{
			this.chart = chart;
		}

		[DefaultValue(false), NotifyParentProperty(true)]
		public bool Enabled
		{
			get { return this.enabled; }
			set
			{
				this.enabled = value;
				if (this.chart != null)
					this.chart.RequestRepaint(RepaintFlags.CommandsOther);
			}
		}

		// Loads the saved personalization when the chart is first painted.
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool AutoLoad
		{
			get { return this.autoLoad; }
			set { this.autoLoad = value; }
		}

		// Saves the personalization when the chart is disposed after a change.
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool AutoSave
		{
			get { return this.autoSave; }
			set { this.autoSave = value; }
		}

		// Keeps the look before the first change so that RestoreDefault can go back to it.
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool EnableRestore
		{
			get { return this.enableRestore; }
			set { this.enableRestore = value; }
		}

		// The key the personalization is stored under; the chart's name when empty.
		[DefaultValue(null), NotifyParentProperty(true)]
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		[Browsable(false)]
		public bool CanRestore
		{
			get { return this.defaultState != null; }
		}

		private string StorageName
		{
			get
			{
				string key = this.name;
				if (string.IsNullOrEmpty(key) && this.chart != null)
					key = this.chart.Name;
				if (string.IsNullOrEmpty(key))
					key = "Chart";
				foreach (char c in Path.GetInvalidFileNameChars())
					key = key.Replace(c, '_');
				return "DravoTec.Personalize." + key + ".cfx";
			}
		}

		// Keeps the current look as the one RestoreDefault goes back to.
		public void SetAsDefault()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				this.chart.Export(FileFormat.BinaryTemplate, stream);
				this.defaultState = stream.ToArray();
			}
		}

		// Before a user change: keep the default look first when restore is on and none is kept yet.
		internal void EnsureDefaultKept(bool keepDefault)
		{
			if (keepDefault && this.enableRestore && !this.CanRestore)
				this.SetAsDefault();
		}

		// Raised before each action: the application may supply its own Stream, or set Handled when it did the work.
		public event EventHandler<PersonalizeEventArgs> Personalizing;

		private PersonalizeEventArgs Raise(PersonalizeAction action)
		{
			PersonalizeEventArgs args = new PersonalizeEventArgs(action, null);
			EventHandler<PersonalizeEventArgs> handler = this.Personalizing;
			if (handler != null)
				handler(this, args);
			return args;
		}

		public void Save()
		{
			if (!this.enabled || this.chart == null)
				return;
			PersonalizeEventArgs args = this.Raise(PersonalizeAction.Save);
			if (args.Handled)
				return;
			if (args.Stream != null)
			{
				this.chart.Export(FileFormat.BinaryTemplate, args.Stream);
				return;
			}
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
			using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(this.StorageName, FileMode.Create, FileAccess.Write, store))
			{
				this.chart.Export(FileFormat.BinaryTemplate, stream);
			}
		}

		public void Load()
		{
			if (!this.enabled || this.chart == null)
				return;
			PersonalizeEventArgs args = this.Raise(PersonalizeAction.Load);
			if (args.Handled)
				return;
			if (args.Stream != null)
			{
				this.chart.Import(FileFormat.BinaryTemplate, args.Stream);
				return;
			}
			using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
			{
				if (store.GetFileNames(this.StorageName).Length == 0)
					return;
				using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(this.StorageName, FileMode.Open, FileAccess.Read, store))
				{
					this.chart.Import(FileFormat.BinaryTemplate, stream);
				}
			}
		}

		// Goes back to the default look (the application's stream when it supplies one) and forgets the saved personalization.
		public void RestoreDefault()
		{
			if (this.chart == null)
				return;
			PersonalizeEventArgs args = this.enabled ? this.Raise(PersonalizeAction.RestoreDefault) : new PersonalizeEventArgs(PersonalizeAction.RestoreDefault, null);
			if (args.Handled)
				return;
			if (args.Stream != null)
			{
				this.chart.Import(FileFormat.BinaryTemplate, args.Stream);
				return;
			}
			if (this.defaultState == null)
				return;
			using (MemoryStream stream = new MemoryStream(this.defaultState))
			{
				this.chart.Import(FileFormat.BinaryTemplate, stream);
			}
			if (this.enabled)
			{
				using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
				{
					if (store.GetFileNames(this.StorageName).Length != 0)
						store.DeleteFile(this.StorageName);
				}
			}
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			writer.Write("Enabled", this.enabled);
			writer.Write("AutoLoad", this.autoLoad);
			writer.Write("AutoSave", this.autoSave);
			writer.Write("EnableRestore", this.enableRestore);
			if (this.name != null)
				writer.Write("Name", this.name);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			reader.Read("Enabled", ref this.enabled);
			reader.Read("AutoLoad", ref this.autoLoad);
			reader.Read("AutoSave", ref this.autoSave);
			reader.Read("EnableRestore", ref this.enableRestore);
			reader.Read("Name", ref this.name);
		}

		public void Dispose()
		{
			this.defaultState = null;
			this.chart = null;
		}

		public override string ToString()
		{
			return "Personalize";
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The chart's undo history. An operation saves the chart's state first (BeginOperation);
	// when it ends the saved state goes on the undo stack, so Undo brings it back.
	public class UndoRedo : IPersistable
	{
		private sealed class State
		{
			public readonly string Text;
			public readonly byte[] Data;

			public State(string text, byte[] data)
			{
				this.Text = text;
				this.Data = data;
			}
		}

		private Chart chart;
		private readonly List<State> undo = new List<State>();
		private readonly List<State> redo = new List<State>();
		private byte[] pending;
		private bool restoring;
		private int maxLevels = 20;

		public UndoRedo(Chart chart)
		{
			this.chart = chart;
		}

		public Chart Chart
		{
			get { return this.chart; }
			set { this.chart = value; }
		}

		public bool CanUndo
		{
			get { return this.undo.Count > 0; }
		}

		public bool CanRedo
		{
			get { return this.redo.Count > 0; }
		}

		public int MaxLevels
		{
			get { return this.maxLevels; }
			set { this.maxLevels = Math.Max(0, value); }
		}

		public string UndoText
		{
			get { return CanUndo ? this.undo[this.undo.Count - 1].Text : null; }
		}

		public string RedoText
		{
			get { return CanRedo ? this.redo[this.redo.Count - 1].Text : null; }
		}

		// Saves the state before a change.
		public bool BeginOperation()
		{
			if (this.restoring || this.chart == null || this.maxLevels == 0)
				return false;
			if (this.pending == null)
				this.pending = Save();
			return this.pending != null;
		}

		// The change is done: the saved state can be restored by Undo.
		public bool EndOperation(string text)
		{
			if (this.pending == null)
				return false;
			Push(this.undo, new State(text, this.pending));
			this.pending = null;
			this.redo.Clear();
			UpdateCommands();
			return true;
		}

		// The change was not made (or is not to be undone): drops the saved state.
		public bool CancelOperation()
		{
			bool had = this.pending != null;
			this.pending = null;
			return had;
		}

		public void Undo()
		{
			Move(this.undo, this.redo);
		}

		public void Redo()
		{
			Move(this.redo, this.undo);
		}

		public void ClearHistory()
		{
			this.undo.Clear();
			this.redo.Clear();
			this.pending = null;
			UpdateCommands();
		}

		private void Move(List<State> from, List<State> to)
		{
			if (from.Count == 0)
				return;
			State state = from[from.Count - 1];
			from.RemoveAt(from.Count - 1);
			this.pending = null;
			Push(to, new State(state.Text, Save()));
			Restore(state.Data);
			UpdateCommands();
		}

		private void Push(List<State> stack, State state)
		{
			stack.Add(state);
			while (stack.Count > this.maxLevels)
				stack.RemoveAt(0);
		}

		// A snapshot leaves this history out: restoring it must not replace the history.
		private byte[] Save()
		{
			FileContents contents = this.chart.FileContents;
			this.chart.FileContents = contents & ~FileContents.UndoStack;
			try
			{
				using (MemoryStream stream = new MemoryStream())
				{
					this.chart.Export(stream);
					return stream.ToArray();
				}
			}
			finally
			{
				this.chart.FileContents = contents;
			}
		}

		private void Restore(byte[] data)
		{
			this.restoring = true;
			try
			{
				using (MemoryStream stream = new MemoryStream(data))
					this.chart.Import(stream);
			}
			finally
			{
				this.restoring = false;
			}
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			if (this.maxLevels != 20)
				writer.Write("MaxLevels", this.maxLevels);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			int levels = 20;
			reader.Read("MaxLevels", ref levels);
			this.MaxLevels = levels;
		}

		private void UpdateCommands()
		{
			if (this.chart != null)
				this.chart.RequestRepaint(DravoTec.WinForms.Internal.RepaintFlags.CommandsOther);
		}
	}
}

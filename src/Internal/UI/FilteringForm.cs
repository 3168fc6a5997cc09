using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;

using Timer = System.Windows.Forms.Timer;

namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// Implementation of Conditions editing form.
	/// </summary>
	internal partial class FilteringForm : DropDownMenuForm
	{
		#region fields

		// The timer update interval in milliseconds
		private const int TimerUpdateInterval = 1000;

		// Data field to work with
		private DataField m_dataField;

		// Field filtering object to edit
		private FieldFiltering m_fieldFiltering;

		// The list of allocated condition editors
		private List<ConditionEditorContainer> m_conditionEditors;

		// The timer using to update UI control with the delay in milliseconds
		private Timer m_updateTimer;

		// The editable list to manage condition editors
		private EditableListControl m_editableList;

		// Ref to the 'new condition' button
		private Control m_newConditionButton;

		// Ref to the new incompleted condition
		private TreeFieldFilteringConditionContainer m_condition;

		// Designer components
		private IContainer components;
		private Panel m_conditionsPanel;

		#endregion

		#region methods

#pragma warning disable 618
		/// <summary>
		/// Rebuilds editors from the current conditions. Call only after
		/// ReinitializeConditionEditors has cleared the list, or items are duplicated.
		/// </summary>
		private void CreateConditionEditors()
		{
			m_conditionEditors = new List<ConditionEditorContainer>();
			foreach (var item in m_fieldFiltering.Conditions)
			{
				var c = ((IDataFieldEx)m_dataField).GetFilterEditor(item);
				c.ConditionChanged += OnConditionEditorConditionChanged;

				m_editableList.GetItems().Add(new EditableListControl.ListItem(c));
				m_conditionEditors.Add(c);
			}

			// The button must stay last because OnNewConditionClick inserts before Count - 1. It
			// has no remove icon since the remove handler casts every item to
			// ConditionEditorContainer.
			m_editableList.GetItems().Add(new EditableListControl.ListItem(CreateNewConditionButton())
			                         	{ShowRemoveIcon = false});
		}
#pragma warning restore 618

		public override void LoadState(object state)
		{
			base.LoadState(state);

			var item = (FilterItem)ItemContainer.MenuItem;
			// For the same item, the existing editors and any pending condition are kept.
			if (item == m_item)
				return;

			m_item = item;
			m_dataField = m_item.GetSourceField();
			m_fieldFiltering = m_item.FieldFiltering;

			// The fields are assigned first because reinitializing reads
			// m_fieldFiltering.FilterOn, and clearing must come before creating.
			ReinitializeConditionEditors();
			CreateConditionEditors();
		}

		#endregion

		#region constructors

		/// <summary>
		/// Creates new class instance.
		/// </summary>
		public FilteringForm() :
			base()
		{
		}

		#endregion

		#region protected

		#region overrides

#pragma warning disable 618
		private Control CreateNewConditionButton()
		{
			// Created once and reused across reloads, so the Click handler is attached only once.
			if (m_newConditionButton == null)
			{
				m_newConditionButton = new Label()
				{
					Text = ((IStringAmbient)Ambient).GetStringFromTable("NewCondition"),
					Width = 379,
					Height = 23,
					TextAlign = ContentAlignment.MiddleLeft,
					ForeColor = SystemColors.ControlDarkDark
				};

				m_newConditionButton.Click += OnNewConditionClick;
			}

			return m_newConditionButton;
		}
#pragma warning restore 618

		/// <summary>
		/// Reinitializes the condition editors. Usually used to reset previous state.
		/// </summary>
		private void ReinitializeConditionEditors()
		{
			// A pending condition was never added to Conditions, so it is discarded here.
			m_condition = null;
			m_editableList.GetItems().Clear();

			m_conditionsPanel.Visible = m_fieldFiltering.FilterOn;
		}

		/// <inheritdoc />
		public override Size DefaultSize
		{
			get { return new Size(412, 196); }
		}

		/// <inheritdoc />
		public override void InitializeForm()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
			// Needs m_conditionsPanel, which InitializeComponent creates.
			InitializeUI();
		}

		/// <inheritdoc />
		public override void OnClosed(EventArgs e)
		{
			// Flushes a debounced update so edits made less than a second before closing still
			// apply.
			if (m_updateTimer.Enabled)
				OnUpdateTimerTick(this, e);

			base.OnClosed(e);
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#endregion

		#region methods

		private void OnNewConditionClick(object sender, EventArgs e)
		{
			if (m_condition != null)
				return;

			var c = ((IDataFieldEx)m_dataField).GetFilterEditor();
			c.ConditionChanged += OnConditionEditorConditionChanged;
			m_condition = c.Condition;

			// Inserted ahead of the new-condition button to keep it last.
			m_editableList.GetItems().Insert(m_editableList.GetItems().Count - 1, new EditableListControl.ListItem(c));
			OnConditionEditorConditionChanged(c, new ConditionChangedEventArgs());

			// Commits the new condition right away, stopping any timer the call above started, and
			// clears m_condition.
			OnUpdateTimerTick(this, EventArgs.Empty);

			m_item.RefreshMenuItems();
		}

#pragma warning disable 618
		private void InitializeUI()
		{
			m_conditionsPanel.AutoSize = true;
			m_conditionsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

			m_updateTimer = new Timer();
			m_updateTimer.Interval = TimerUpdateInterval;
			m_updateTimer.Tick += OnUpdateTimerTick;

			m_editableList = new EditableListControl();
			m_editableList.SetMaxHeight(185);
			m_editableList.AddItemRemoved(OnConditionEditorRemove);

			m_conditionsPanel.Controls.Add(m_editableList);
		}
#pragma warning restore 618

		/// <summary>
		/// Called when user requests condition item removal.
		/// </summary>
		/// <param name="e">The <see cref="EditableListEventArgs"/> contains user data if any.</param>
		private void OnConditionEditorRemove(EditableListEventArgs e)
		{
			var conditionEditor = (ConditionEditorContainer)e.Item;

			m_fieldFiltering.Conditions.Remove(conditionEditor.Condition);

            // Clears a pending condition that is being removed, or the next tick would add it back
            // to Conditions.
            if (ReferenceEquals(m_condition, conditionEditor.Condition))
                m_condition = null;

			m_item.RefreshMenuItems();
			Chart.Repaint(RepaintFlags.Invalidate | RepaintFlags.DataBind | RepaintFlags.ApplyToAll);
		}

		/// <summary>
		/// Called when condition changed.
		/// </summary>
		/// <param name="sender">The <see cref="ConditionEditorContainer"/> that has changed its condition.</param>
		/// <param name="e">The <see cref="ConditionChangedEventArgs"/> contains user data if any.</param>
		private void OnConditionEditorConditionChanged(object sender, ConditionChangedEventArgs e)
		{
			var conditionEditor = (ConditionEditorContainer)sender;

			// Non-immediate edits are debounced. Each change restarts the 1000 ms countdown, so
			// three edits 400 ms apart give one update 1000 ms after the last.
			if (conditionEditor.Immediate)
			{
				OnUpdateTimerTick(this, EventArgs.Empty);
			}
			else
			{
				// Start alone does not reset a running timer, so Stop comes first to restart the
				// interval.
				if (m_updateTimer.Enabled)
					m_updateTimer.Stop();

				m_updateTimer.Start();
			}
		}

		/// <summary>
		/// Called when timer has ticked.
		/// </summary>
		/// <param name="sender">The <see cref="Timer"/>.</param>
		/// <param name="e">The <see cref="EventArgs.Empty"/> container.</param>
		private void OnUpdateTimerTick(object sender, EventArgs e)
		{
			// Stopping first means direct calls cancel a pending tick and the update runs once.
			m_updateTimer.Stop();

			if (m_condition != null)
			{
				m_fieldFiltering.Conditions.Add(m_condition);
				m_condition = null;
			}

			m_fieldFiltering.ForceChange();

            m_item.GetChart().Repaint(RepaintFlags.Invalidate | RepaintFlags.DataBind | RepaintFlags.ApplyToAll);
		}

		private void InitializeComponent()
		{
			this.m_conditionsPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_conditionsPanel
			// 
			this.m_conditionsPanel.Location = new System.Drawing.Point(3, 1);
			this.m_conditionsPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_conditionsPanel.Name = "m_conditionsPanel";
			this.m_conditionsPanel.Size = new System.Drawing.Size(410, 185);
			this.m_conditionsPanel.TabIndex = 3;
			// 
			// FilteringForm
			// 
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.m_conditionsPanel);
			this.Name = "FilteringForm";
			this.Size = new System.Drawing.Size(412, 196);
			this.Controls.SetChildIndex(this.m_conditionsPanel, 0);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

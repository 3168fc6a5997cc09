/*
 * Edits how a chart axis labels its values: as number, currency, percentage, scientific, date,
 * long date, time, date-time or time span. LoadState reads the axis of the selected AxisScale and
 * fills the controls from its LabelsFormat. Any control change runs DropDownsChanged, which reads
 * every control, builds an AxisFormat and a custom format string, writes them back through
 * ApplyAxisSettings, then rebuilds the controls. Handlers are detached around each rebuild so that
 * selections set in code do not re-enter DropDownsChanged. Date custom formats are kept as five
 * semicolon-separated fields: date, month, year, quarter and year interval. Currency symbols are
 * gathered once per process on a thread-pool thread into a static list that all instances share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
  internal class AxisFormatForm : DropDownMenuForm
  {
    /// <summary>
    /// Pattern lists created on first use from the static Get* factories and then reused. A list's
    /// index matches the item index in the dropdown FillDropDown fills from it, which is how a
    /// SelectedIndex maps back to a pattern.
    /// </summary>
    System.Collections.Generic.List<string> m_dateFormats;
    System.Collections.Generic.List<string> m_monthFormats;
    System.Collections.Generic.List<string> m_quarterFormats;
    System.Collections.Generic.List<string> m_yearIntervals;
    System.Collections.Generic.List<string> m_yearFormats;
    System.Collections.Generic.List<string> m_timeOptionsList;
    System.Collections.Generic.List<string> m_timeSpanFormats;
    /// <summary>
    /// Distinct currency symbols that BuildCurrencyDropDownThread writes while holding s_lock;
    /// readers use it only after s_initialized is true.
    /// </summary>
    static System.Collections.Generic.List<string> s_currencies = null;
    static object s_lock = new object();
    /// <summary>
    /// Volatile so the unlocked check in BuildCurrencyDropDown sees the flag the worker sets after
    /// the list is complete.
    /// </summary>
    static volatile bool s_initialized = false;

    public AxisFormatForm()
    {
    }

    /// <summary>
    /// Creates every child control; all other members use these fields, so they are null until this
    /// runs.
    /// </summary>
    public override void InitializeForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Casts SelectedObject to AxisScale, so any other selected object throws InvalidCastException.
    /// Every helper reads the live axis through this property, so changes made by ApplyAxisSettings
    /// show up at once.
    /// </summary>
    private Axis Axis
    {
      get { return ((AxisScale)SelectedObject).Axis; }
    }

    /// <summary>
    /// None counts as numeric, so an axis with no format is treated as a number axis;
    /// AdjustFormatPanels then hides the options and separator rows for it.
    /// </summary>
    private bool AxisIsNumber()
    {
      if (Axis.LabelsFormat.Format == AxisFormat.Currency || Axis.LabelsFormat.Format == AxisFormat.None
        || Axis.LabelsFormat.Format == AxisFormat.Number)
        return true;
      return false;
    }

    private bool AxisIsDate()
    {
      if (Axis.LabelsFormat.Format == AxisFormat.Date || Axis.LabelsFormat.Format == AxisFormat.LongDate)
        return true;
      return false;
    }

    private bool AxisIsTime()
    {
      if (Axis.LabelsFormat.Format == AxisFormat.DateTime || Axis.LabelsFormat.Format == AxisFormat.Time)
        return true;
      return false;
    }

    private bool AxisIsTimeSpan()
    {
      if (Axis.LabelsFormat.Format == AxisFormat.TimeSpan)
        return true;
      return false;
    }

    /// <summary>
    /// Scientific is grouped with Percentage: AdjustFormatPanels shows the decimals row for both
    /// but hides the options and separator rows.
    /// </summary>
    private bool AxisIsPercent()
    {
      if (Axis.LabelsFormat.Format == AxisFormat.Scientific || Axis.LabelsFormat.Format == AxisFormat.Percentage)
        return true;
      return false; 
    }

    /// <summary>
    /// m_optionsLabel set here is overwritten by BuildFormatDropDown on every refresh.
    /// </summary>
    protected override void LoadStrings(IAmbient ambient)
    {
      label1.Text = ((IStringAmbient)ambient).GetStringFromTable("DecimalPlaces");
      label2.Text = ((IStringAmbient)ambient).GetStringFromTable("Symbol");
      label3.Text = ((IStringAmbient)ambient).GetStringFromTable("YearFormat");
      label4.Text = ((IStringAmbient)ambient).GetStringFromTable("Format");
      label7.Text = ((IStringAmbient)ambient).GetStringFromTable("TimeOptions");
      m_thousandsCheckBox.Text = ((IStringAmbient)ambient).GetStringFromTable("UseSeparator");
      m_optionsLabel.Text = ((IStringAmbient)ambient).GetStringFromTable("Options");
      m_monthIntervalCheckbox.Text = ((IStringAmbient)ambient).GetStringFromTable("MonthIntervals");
      m_quarterIntervalCheckbox.Text = ((IStringAmbient)ambient).GetStringFromTable("QuarterIntervals");
      m_yearIntervalCheckbox.Text = ((IStringAmbient)ambient).GetStringFromTable("YearIntervals");
    }

    /// <summary>
    /// The cast throws if Ambient does not implement IStringAmbient. Keys such as "DateValueFormat"
    /// also serve as option values in the format dropdown.
    /// </summary>
    private string GetLocalizedString(string text)
    {
      return ((IStringAmbient)Ambient).GetStringFromTable(text);
    }

    /// <summary>
    /// Rebuilds all controls from the axis's current LabelsFormat. The format and currency
    /// dropdowns come first because UpdateNumberControls reads the currency selection to build its
    /// samples. Percentage and Scientific match no case, so cboOptions keeps its earlier items;
    /// AdjustFormatPanels hides that row for them.
    /// </summary>
    private void UpdateUI()
    {
      ValueFormat format = Axis.LabelsFormat;
      BuildFormatDropDown(format);
      BuildCurrencyDropDown();
      SelectCurrencySymbol();
      UpdateDecimals();
      switch (format.Format)
      {
        case AxisFormat.None:
        case AxisFormat.Number:
        case AxisFormat.Currency:
          UpdateNumberControls();
          break;
        case AxisFormat.Date:
        case AxisFormat.LongDate:
          UpdateDateControls();
          break;
        case AxisFormat.Time:
          UpdateTimeControls();
          break;
        case AxisFormat.DateTime:
          // Time runs first because EnsureTimeOptions creates m_timeOptionsList, which
          // UpdateDateControls uses to select the time half of the split custom format.
          UpdateTimeControls();
          UpdateDateControls();
          break;
        case AxisFormat.TimeSpan:
          BuildTimeSpanFormats();
          break;
      }
    }

    private void SelectCurrencySymbol()
    {
      // Matches against the raw symbol strings that BuildCurrencyDropDown stores as item values.
      cboCurrencySymbol.SelectedValue = Axis.LabelsFormat.Culture.NumberFormat.CurrencySymbol;
    }

    /// <summary>
    /// DateTime is tested before AxisIsTime because AxisIsTime is also true for DateTime. Date and
    /// LongDate both map to the single "DateValueFormat" option. Numeric formats use their enum
    /// names, which match the option strings in BuildFormatDropDown. TimeSpan never gets here,
    /// because BuildFormatDropDown returns before calling this.
    /// </summary>
    private string GetFormatOptionValue(ValueFormat format)
    {
      if (AxisIsNumber() || AxisIsPercent())
        return format.Format.ToString();
      if (format.Format == AxisFormat.DateTime)
        return "DateTime";
      if (AxisIsDate())
        return "DateValueFormat";
      if (AxisIsTime())
        return "Time";
      return "timespan";
    }

    /// <summary>
    /// Offers only formats within the current family: numeric formats switch among themselves, and
    /// date and time formats among themselves. TimeSpan gets no list, and its row is hidden. Each
    /// item's Value is the untranslated key, which ParseAxisFormat turns back into an AxisFormat.
    /// </summary>
    private void BuildFormatDropDown(ValueFormat format)
    {
      string[] options = null;
      if (AxisIsNumber() || AxisIsPercent())
        options = new string[] { "None", "Number", "Currency", "Percentage", "Scientific" };
      else if (AxisIsDate() || AxisIsTime())
        options = new string[] { "DateValueFormat", "Time", "DateTime" };

      // DateTime is named explicitly because AxisIsDate is false for it. Percentage and Scientific
      // fall through to the last key, but their options row is hidden.
      m_optionsLabel.Text = AxisIsDate() ? GetLocalizedString("dateFormat")
        : format.Format == AxisFormat.DateTime ? GetLocalizedString("dateFormat")
        : AxisIsTime() ? GetLocalizedString("timeFormat")
        : AxisIsNumber() ? GetLocalizedString("negativeFormat")
        : GetLocalizedString("timespanFormat");
      // The selection is reset before the items are removed, so no stale value stays selected.
      cboDateTimeFormat.SelectedValue = null;
      cboDateTimeFormat.Items.Clear();
      if (options == null)
      {
        cboDateTimeFormat.Parent.Visible = false;
        return;
      }

      cboDateTimeFormat.Parent.Visible = true;
      foreach (string item in options)
      {
        DropDownButtonOption option = new DropDownButtonOption();
        option.Text = GetLocalizedString(item);
        option.Value = item;
        cboDateTimeFormat.Items.Add(option);
      }
      cboDateTimeFormat.SelectedValue = GetFormatOptionValue(format);
    }

    private void UpdateDecimals()
    {
      ValueFormat format = Axis.LabelsFormat;
      // The designer sets the range to 0 through 10, and NumericUpDown.Value throws
      // ArgumentOutOfRangeException for a value outside its range.
      m_decimalsNumericUpDown.Value = (decimal)format.Decimals;
    }

    /// <summary>
    /// In .NET, CurrencyNegativePattern 0, 4, 14 and 15 put the amount in parentheses; for example,
    /// 0 gives ($n). For numbers only NumberNegativePattern 0, (n), does. A true result selects
    /// index 0 of cboOptions, which is the parenthesized sample.
    /// </summary>
    private bool IsNegativeInParentheses()
    {
      NumberFormatInfo numberFormat = Axis.LabelsFormat.Culture.NumberFormat;
      if (Axis.LabelsFormat.Format == AxisFormat.Currency)
      {
        return numberFormat.CurrencyNegativePattern == 0 || numberFormat.CurrencyNegativePattern == 4
          || numberFormat.CurrencyNegativePattern == 14 || numberFormat.CurrencyNegativePattern == 15;
      }
      if (AxisIsNumber())
        return numberFormat.NumberNegativePattern == 0;
      return false;
    }

    /// <summary>
    /// Shows rendered samples and selects the stored CustomFormat. A null or unknown format selects
    /// index 0, the empty pattern.
    /// </summary>
    private void BuildTimeSpanFormats()
    {
      if (m_timeSpanFormats == null)
        m_timeSpanFormats = GetTimeSpanFormats();
      FillDropDown(cboOptions, m_timeSpanFormats);
      string customFormat = Axis.LabelsFormat.CustomFormat;
      cboOptions.SelectedIndex = m_timeSpanFormats.Contains(customFormat) ? m_timeSpanFormats.IndexOf(customFormat) : 0;
    }

    /// <summary>
    /// ParseAxisFormat maps index 0 to Date and any other selection to LongDate. UpdateDateControls
    /// uses index 0 as the Date default and index 1 as the DateTime default.
    /// </summary>
    internal static System.Collections.Generic.List<string> GetDateIntervals()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add("d");
      list.Add("D");
      list.Add("M");
      list.Add("Y");
      return list;
    }

    internal static System.Collections.Generic.List<string> GetMonthIntervals()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add("MM");
      list.Add("MMM");
      list.Add("MMMM");
      return list;
    }

    /// <summary>
    /// Differs from GetYearFormats only in the last entry, "yyyy" against " yyyy". Leading spaces
    /// are part of the stored strings, and lookups compare exact strings.
    /// </summary>
    internal static System.Collections.Generic.List<string> GetYearIntervals()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add(" `yy");
      list.Add(" yy");
      list.Add("yyyy");
      return list;
    }

    internal static System.Collections.Generic.List<string> GetYearFormats()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add(" `yy");
      list.Add(" yy");
      list.Add(" yyyy");
      return list;
    }

    /// <summary>
    /// FillDropDown replaces "{q}" with "1" only for the preview; the stored value keeps "{q}".
    /// </summary>
    internal static System.Collections.Generic.List<string> GetQuarterIntervals()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add("Q{q}");
      list.Add("Q#{q}");
      return list;
    }

    /// <summary>
    /// Entry 0 is empty; TimeSpan.ToString treats an empty format like the constant "c" format. It
    /// is also the fallback selection.
    /// </summary>
    internal static System.Collections.Generic.List<string> GetTimeSpanFormats()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add("");
      list.Add("g");
      list.Add("d'.'h'.'m'.'s':'fff");
      list.Add("dd'.'hh'.'mm'.'ss':'fff");
      list.Add("d'.'h'.'m'.'s':'fff");
      list.Add("dd':'hh':'mm':'ss':'fff");
      return list;
    }

    /// <summary>
    /// The lists are created once, but the dropdowns are refilled on every call. FillDropDown
    /// renders with the current time, and cboOptions is shared with the time, time-span and
    /// negative-number lists.
    /// </summary>
    private void EnsureDateLists()
    {
      if (m_dateFormats == null)
        m_dateFormats = GetDateIntervals();
      if (m_monthFormats == null)
        m_monthFormats = GetMonthIntervals();
      if (m_quarterFormats == null)
        m_quarterFormats = GetQuarterIntervals();
      if (m_yearIntervals == null)
        m_yearIntervals = GetYearIntervals();
      if (m_yearFormats == null)
        m_yearFormats = GetYearFormats();

      FillDropDown(cboOptions, m_dateFormats);
      FillDropDown(cboMonthInterval, m_monthFormats);
      FillDropDown(cboQuarterInterval, m_quarterFormats);
      FillDropDown(cboYearFormat, m_yearFormats);
      FillDropDown(cboYearInterval, m_yearIntervals);
    }

    /// <summary>
    /// For DateTime the stored format is split at its first space into at most two pieces, date
    /// then time, matching DropDownsChanged, which joins them with one space. A non-empty date part
    /// is parsed and the method returns. With no stored format, Date and DateTime build defaults,
    /// and LongDate falls through to reset every control.
    /// </summary>
    private void UpdateDateControls()
    {
      EnsureDateLists();
      cboOptions.SelectedIndex = 0;
      string customFormat = Axis.LabelsFormat.CustomFormat;
      string[] parts;
      if (Axis.LabelsFormat.Format == AxisFormat.DateTime)
        parts = customFormat.Split(new string[] { " " }, 2, StringSplitOptions.RemoveEmptyEntries);
      else
        parts = new string[] { customFormat };

      string date = null, month = null, year = null, quarter = null, yearInterval = null;
      if (parts.Length >= 1 && !string.IsNullOrEmpty(parts[0]))
      {
        ParseDateFormat(parts[0], ref date, ref month, ref year, ref quarter, ref yearInterval);
        // Of the formats that reach this method, only DateTime makes AxisIsTime true here, and
        // UpdateUI has already created the time list for it.
        if (AxisIsTime() && parts.Length > 1 && m_timeOptionsList.Contains(parts[1]))
          cboTimeOptions.SelectedIndex = m_timeOptionsList.IndexOf(parts[1]);
        return;
      }

      AxisFormat format = Axis.LabelsFormat.Format;
      if (format == AxisFormat.Date || format == AxisFormat.DateTime)
      {
        // For Date the default string is "d;MMM; `yy;Q{q};yyyy". Every field is found in its list,
        // so the month, quarter and year-interval check boxes all end up checked.
        string dateFormat = (format == AxisFormat.Date) ? m_dateFormats[0] : m_dateFormats[1];
        string monthFormat = (format == AxisFormat.Date) ? "MMM" : "MMMM";
        customFormat = string.Format("{0};{1};{2};{3};{4}", dateFormat, monthFormat, " `yy", "Q{q}", "yyyy");
        ParseDateFormat(customFormat, ref date, ref month, ref year, ref quarter, ref yearInterval);
        return;
      }

      // LongDate with no stored format selects the second date pattern and clears all interval
      // check boxes.
      cboOptions.SelectedIndex = 1;
      cboTimeOptions.SelectedIndex = 0;
      m_monthIntervalCheckbox.Checked = false;
      cboMonthInterval.SelectedIndex = 0;
      m_quarterIntervalCheckbox.Checked = false;
      cboQuarterInterval.SelectedIndex = 0;
      cboYearFormat.SelectedIndex = 0;
      m_yearIntervalCheckbox.Checked = false;
      cboYearInterval.SelectedIndex = 0;
    }

    /// <summary>
    /// RemoveEmptyEntries drops empty fields, so a string with any empty field does not give five
    /// parts, and only its first field is used as the date pattern. Example: "D;MMMM;
    /// yy;Q#{q};yyyy" selects date 1, month 2, year format 1, quarter 1 and year interval 2, and
    /// checks all three boxes. EnsureDateLists must have created the lists first.
    /// </summary>
    private void ParseDateFormat(string format, ref string date, ref string month, ref string year, ref string quarter, ref string yearInterval)
    {
      string[] parts = format.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
      if (parts.Length == 5)
      {
        date = parts[0];
        month = parts[1];
        year = parts[2];
        quarter = parts[3];
        yearInterval = parts[4];
      }
      else
        date = parts[0];

      m_monthIntervalCheckbox.Checked = !string.IsNullOrEmpty(month) && m_monthFormats.Contains(month);
      m_quarterIntervalCheckbox.Checked = !string.IsNullOrEmpty(quarter) && m_quarterFormats.Contains(quarter);
      m_yearIntervalCheckbox.Checked = !string.IsNullOrEmpty(yearInterval) && m_yearIntervals.Contains(yearInterval);
      cboOptions.SelectedIndex = m_dateFormats.Contains(date) ? m_dateFormats.IndexOf(date) : 0;
      cboMonthInterval.SelectedIndex = m_monthFormats.Contains(month) ? m_monthFormats.IndexOf(month) : 0;
      cboYearInterval.SelectedIndex = m_yearIntervals.Contains(yearInterval) ? m_yearIntervals.IndexOf(yearInterval) : 0;
      cboQuarterInterval.SelectedIndex = m_quarterFormats.Contains(quarter) ? m_quarterFormats.IndexOf(quarter) : 0;
      cboYearFormat.SelectedIndex = m_yearFormats.Contains(year) ? m_yearFormats.IndexOf(year) : 0;
    }

    /// <summary>
    /// A position in this list is the dropdown index. Lookups use IndexOf, which returns the first
    /// matching position.
    /// </summary>
    internal static System.Collections.Generic.List<string> GetTimeOptions()
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      list.Add("h:mm:ss tt");
      list.Add("hh:mm");
      list.Add("h:mm tt");
      list.Add("hh:mm:ss");
      list.Add("h:mm:ss tt");
      list.Add("mm:ss.f");
      return list;
    }

    /// <summary>
    /// For DateTime the time list goes into cboTimeOptions because cboOptions holds the date list;
    /// for Time it goes into cboOptions.
    /// </summary>
    private void EnsureTimeOptions()
    {
      if (m_timeOptionsList == null)
        m_timeOptionsList = GetTimeOptions();
      if (Axis.LabelsFormat.Format == AxisFormat.DateTime)
        FillDropDown(cboTimeOptions, m_timeOptionsList);
      else
        FillDropDown(cboOptions, m_timeOptionsList);
    }

    /// <summary>
    /// For DateTime the whole "date time" string matches no single time entry, so index 0 stays
    /// selected here, and UpdateDateControls later selects the time half.
    /// </summary>
    private void UpdateTimeControls()
    {
      EnsureTimeOptions();
      string customFormat = Axis.LabelsFormat.CustomFormat;
      DropDownImageButton dropDown = (Axis.LabelsFormat.Format == AxisFormat.DateTime) ? cboTimeOptions : cboOptions;
      dropDown.SelectedIndex = 0;
      if (!string.IsNullOrEmpty(customFormat) && m_timeOptionsList.Contains(customFormat))
        dropDown.SelectedIndex = m_timeOptionsList.IndexOf(customFormat);
    }

    /// <summary>
    /// Returns two samples, parenthesized first, so index 0 means parentheses in DropDownsChanged.
    /// Example: Currency, "$", separator on, 2 decimals gives "N2", so 1234.1234 renders as
    /// 1,234.12 in an en-US current culture, producing "($1,234.12)" and "-$1,234.12". The symbol
    /// is ignored unless the format is Currency.
    /// </summary>
    private static string[] GetNegativeFormats(Axis axis, string symbol, bool useSeparator, int decimals)
    {
      string currencySymbol = (axis.LabelsFormat.Format == AxisFormat.Currency && !string.IsNullOrEmpty(symbol)) ? symbol : string.Empty;
      string numberFormat = string.Format("{0}{1}", useSeparator ? "N" : "F", decimals);
      string sample = 1234.1234.ToString(numberFormat);
      return new string[] { string.Format("({0}{1})", currencySymbol, sample), string.Format("-{0}{1}", currencySymbol, sample) };
    }

    /// <summary>
    /// Each sample text is both the item's text and its value. For numeric formats, only the
    /// selected index is used later.
    /// </summary>
    private void BuildNegativeFormats()
    {
      Axis axis = Axis;
      string symbol = (cboCurrencySymbol.SelectedValue != null) ? (string)cboCurrencySymbol.SelectedValue : null;
      string[] formats = GetNegativeFormats(axis, symbol, m_thousandsCheckBox.Checked, (int)m_decimalsNumericUpDown.Value);
      cboOptions.Items.Clear();
      foreach (string item in formats)
      {
        DropDownButtonOption option = new DropDownButtonOption();
        option.Value = item;
        option.Text = item;
        cboOptions.Items.Add(option);
      }
    }

    /// <summary>
    /// The samples use the check box and decimals as they stand on entry. The check box is then set
    /// from the culture's NumberGroupSeparator, which ApplyCulture empties when the separator is
    /// off.
    /// </summary>
    private void UpdateNumberControls()
    {
      BuildNegativeFormats();
      NumberFormatInfo numberFormat = Axis.LabelsFormat.Culture.NumberFormat;
      m_thousandsCheckBox.Checked = !string.IsNullOrEmpty(numberFormat.NumberGroupSeparator);
      cboOptions.SelectedIndex = IsNegativeInParentheses() ? 0 : 1;
    }

    /// <summary>
    /// Each item shows its pattern applied to a sample but stores the raw pattern as Value.
    /// Time-span patterns render a fixed span of 1 day, 02:03:04.005, using the axis culture. Other
    /// patterns render DateTime.Now with the current culture; for example, "MMM" shows this month's
    /// short name. "{q}" is replaced first because braces inside a "{0:...}" format item would
    /// break composite formatting.
    /// </summary>
    private void FillDropDown(DropDownImageButton dropDown, System.Collections.Generic.List<string> formats)
    {
      DateTime now = DateTime.Now;
      dropDown.Items.Clear();
      TimeSpan sample = new TimeSpan(1, 2, 3, 4, 5);
      foreach (string format in formats)
      {
        string pattern = format.Replace("{q}", "1");
        string text;
        if (Axis.LabelsFormat.Format == AxisFormat.TimeSpan)
          text = sample.ToString(pattern, Axis.LabelsFormat.Culture.DateTimeFormat);
        else
          text = string.Format("{0:" + pattern + "}", now);

        DropDownButtonOption option = new DropDownButtonOption();
        option.Text = text;
        option.Value = format;
        dropDown.Items.Add(option);
      }
    }

    /// <summary>
    /// Shows only the rows that apply to the current format. Interval rows need a date format and
    /// either a Y axis or X data. The year-format dropdown is enabled only while the month or
    /// quarter box is checked, matching DropDownsChanged, which reads it only then.
    /// </summary>
    private void AdjustFormatPanels()
    {
      AxisFormat format = Axis.LabelsFormat.Format;
      cboTimeOptions.Parent.Visible = format == AxisFormat.DateTime;
      cboOptions.Parent.Visible = (AxisIsNumber() || AxisIsTime() || AxisIsDate() || AxisIsTimeSpan()) && format != AxisFormat.None;
      m_thousandsCheckBox.Parent.Visible = AxisIsNumber() && format != AxisFormat.Currency && format != AxisFormat.None;
      m_decimalsNumericUpDown.Parent.Visible = AxisIsNumber() || AxisIsPercent();
      cboCurrencySymbol.Parent.Visible = format == AxisFormat.Currency;

      bool showIntervals = AxisIsDate() && (Axis.IsY || Chart.Data.X.HasData);
      cboYearInterval.Parent.Visible = showIntervals;
      cboQuarterInterval.Parent.Visible = showIntervals;
      cboYearFormat.Parent.Visible = showIntervals;
      cboMonthInterval.Parent.Visible = showIntervals;

      cboYearFormat.Enabled = m_monthIntervalCheckbox.Checked || m_quarterIntervalCheckbox.Checked;
      cboMonthInterval.Enabled = m_monthIntervalCheckbox.Checked;
      cboQuarterInterval.Enabled = m_quarterIntervalCheckbox.Checked;
      cboYearInterval.Enabled = m_yearIntervalCheckbox.Checked;
    }

    /// <summary>
    /// UpdateUI must run first because the enabled states read the check boxes it sets.
    /// </summary>
    private void RefreshUI()
    {
      UpdateUI();
      AdjustFormatPanels();
    }

    /// <summary>
    /// When the format itself changed, "DateValueFormat" always means Date. Otherwise the choice
    /// between Date and LongDate depends on the selected date pattern; for example, "D" is at index
    /// 1, which gives LongDate. Other values parse as enum names, ignoring case; Enum.Parse throws
    /// ArgumentException for an unknown name and ArgumentNullException for null.
    /// </summary>
    internal static AxisFormat ParseAxisFormat(string formatValue, string optionValue, bool formatChanged)
    {
      if (formatChanged)
      {
        if (formatValue == "DateValueFormat")
          return AxisFormat.Date;
        if (formatValue == "Time")
          return AxisFormat.Time;
        return (AxisFormat)Enum.Parse(typeof(AxisFormat), formatValue, true);
      }

      if (formatValue == "DateValueFormat")
        return (GetDateIntervals().IndexOf(optionValue) == 0) ? AxisFormat.Date : AxisFormat.LongDate;
      if (formatValue == "Time")
        return AxisFormat.Time;
      return (AxisFormat)Enum.Parse(typeof(AxisFormat), formatValue, true);
    }

    /// <summary>
    /// Builds the five-field string that ParseDateFormat reads. Returns null when there is no date
    /// pattern. An empty month, quarter or year interval repeats the previous non-empty field, so
    /// the split still yields five parts. Example: "d", null, " ", "Q{q}", null gives "d;d;
    /// ;Q{q};Q{q}". Read back, this checks only the quarter box, because "d" and "Q{q}" are not in
    /// the month or year-interval lists.
    /// </summary>
    internal static string BuildFormatString(string date, string month, string year, string quarter, string yearInterval)
    {
      if (string.IsNullOrEmpty(date))
        return null;

      StringBuilder sb = new StringBuilder();
      sb.Append(date);
      string last = string.IsNullOrEmpty(month) ? date : month;
      sb.AppendFormat(";{0}", last);
      sb.AppendFormat(";{0}", year);
      last = string.IsNullOrEmpty(quarter) ? last : quarter;
      sb.AppendFormat(";{0}", last);
      last = string.IsNullOrEmpty(yearInterval) ? last : yearInterval;
      sb.AppendFormat(";{0}", last);
      return sb.ToString();
    }

    /// <summary>
    /// Replaces the axis culture with a fresh clone of the chart culture on every call;
    /// CultureInfo.Clone returns a writable copy for ApplyCulture to edit. Formats whose enum names
    /// contain "Date" or "Time" take the custom format; the others take decimals. On an X axis, the
    /// key-label binding, or else the label binding, receives the computed format.
    /// </summary>
    internal static void ApplyAxisSettings(Axis axis, Chart chart, AxisFormat format, string customFormat, int decimals, bool useSeparator, bool negativeInParentheses, string symbol)
    {
      if (axis.LabelsFormat.Format != format)
        axis.LabelsFormat.Format = format;

      axis.LabelsFormat.Culture = (CultureInfo)chart.Culture.Clone();

      string formatName = axis.LabelsFormat.Format.ToString();
      if (formatName.Contains("Date") || formatName.Contains("Time"))
      {
        if (axis.LabelsFormat.CustomFormat != customFormat)
          axis.LabelsFormat.CustomFormat = customFormat;
      }
      else if (axis.LabelsFormat.Decimals != decimals)
        axis.LabelsFormat.Decimals = decimals;

      DataField field = null;
      AxisX axisX = axis as AxisX;
      if (axisX != null)
      {
        field = axisX.Bindings.KeyLabel;
        if (field == null)
          field = axisX.Bindings.Label;
        if (field != null && field.Format != axis.LabelsFormat.ComputedFormat)
          field.Format = axis.LabelsFormat.ComputedFormat;
      }

      // Maps parentheses to pattern 0 and minus to 1. In .NET, currency patterns 0 and 1 are ($n)
      // and -$n, and number patterns 0 and 1 are (n) and -n.
      ApplyCulture(axis, useSeparator, symbol, negativeInParentheses ? 0 : 1, field);
    }

    private static void ApplyCulture(Axis axis, bool useSeparator, string symbol, int negativePattern, DataField field)
    {
      if (field != null)
        field.Culture = axis.LabelsFormat.Culture;

      NumberFormatInfo numberFormat = axis.LabelsFormat.Culture.NumberFormat;
      // Turning the separator on copies the culture's currency group separator; turning it off
      // empties it, which UpdateNumberControls later reads back.
      numberFormat.NumberGroupSeparator = useSeparator ? numberFormat.CurrencyGroupSeparator : string.Empty;
      if (axis.LabelsFormat.Format == AxisFormat.Currency)
      {
        if (numberFormat.CurrencyNegativePattern != negativePattern)
          numberFormat.CurrencyNegativePattern = negativePattern;
        // A null symbol leaves the cloned culture's symbol unchanged.
        if (symbol != null && numberFormat.CurrencySymbol != symbol)
          numberFormat.CurrencySymbol = symbol;
      }
      else if (numberFormat.NumberNegativePattern != negativePattern)
        numberFormat.NumberNegativePattern = negativePattern;

      axis.Visible = false;
      axis.Visible = true;
    }

    /// <summary>
    /// Runs on every refresh, always starting with a "None" item whose value is an empty string. If
    /// the static list is ready, it is appended now. Otherwise the first caller, under the lock,
    /// queues the worker and hooks Click so the list is appended on the first click after the
    /// worker finishes. The second check inside the lock stops two workers from being queued.
    /// </summary>
    private void BuildCurrencyDropDown()
    {
      cboCurrencySymbol.Items.Clear();
      DropDownButtonOption emptyOption = new DropDownButtonOption();
      emptyOption.Text = "None";
      emptyOption.Value = string.Empty;
      cboCurrencySymbol.Items.Add(emptyOption);
      if (s_initialized)
      {
        FillCurrencyDropDown(null, EventArgs.Empty);
        return;
      }

      lock (s_lock)
      {
        if (!s_initialized)
        {
          s_currencies = new System.Collections.Generic.List<string>();
          System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(BuildCurrencyDropDownThread));
          cboCurrencySymbol.Click += new EventHandler(FillCurrencyDropDown);
        }
      }
    }

    /// <summary>
    /// Does nothing until the list is ready. After appending, it detaches itself; a new delegate
    /// with the same target and method removes the earlier subscription.
    /// </summary>
    private void FillCurrencyDropDown(object sender, EventArgs e)
    {
      if (s_initialized)
      {
        foreach (string item in s_currencies)
        {
          DropDownButtonOption option = new DropDownButtonOption();
          option.Text = item;
          option.Value = item;
          cboCurrencySymbol.Items.Add(option);
        }

        cboCurrencySymbol.Click -= new EventHandler(FillCurrencyDropDown);
      }
    }

    /// <summary>
    /// Holds s_lock for the whole scan, so a locked check on the UI thread waits for a complete
    /// list. The current UI culture's symbol comes first, then each specific culture's symbol not
    /// already present. The flag is set last, so any reader that sees it set sees the full list.
    /// </summary>
    private static void BuildCurrencyDropDownThread(object state)
    {
      lock (s_lock)
      {
        CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
        s_currencies.Add(CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol);
        foreach (CultureInfo culture in cultures)
        {
          if (s_currencies.Contains(culture.NumberFormat.CurrencySymbol))
            continue;
          s_currencies.Add(culture.NumberFormat.CurrencySymbol);
        }

        s_initialized = true;
      }
    }

    /// <summary>
    /// Every control routes to DropDownsChanged. Each call adds one subscription per control, so
    /// calls must stay paired with UnsubscribeEvents, or a change would run the handler twice.
    /// </summary>
    protected void SubscribeEvents()
    {
      cboDateTimeFormat.SelectedValueChanged += new EventHandler(DropDownsChanged);
      m_decimalsNumericUpDown.ValueChanged += new EventHandler(DropDownsChanged);
      cboCurrencySymbol.SelectedValueChanged += new EventHandler(DropDownsChanged);
      m_thousandsCheckBox.CheckedChanged += new EventHandler(DropDownsChanged);
      cboOptions.SelectedValueChanged += new EventHandler(DropDownsChanged);
      cboMonthInterval.SelectedValueChanged += new EventHandler(DropDownsChanged);
      cboQuarterInterval.SelectedValueChanged += new EventHandler(DropDownsChanged);
      cboYearInterval.SelectedValueChanged += new EventHandler(DropDownsChanged);
      cboYearFormat.SelectedValueChanged += new EventHandler(DropDownsChanged);
      cboTimeOptions.SelectedValueChanged += new EventHandler(DropDownsChanged);
      m_quarterIntervalCheckbox.CheckedChanged += new EventHandler(DropDownsChanged);
      m_monthIntervalCheckbox.CheckedChanged += new EventHandler(DropDownsChanged);
      m_yearIntervalCheckbox.CheckedChanged += new EventHandler(DropDownsChanged);
    }

    protected void UnsubscribeEvents()
    {
      cboDateTimeFormat.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      m_decimalsNumericUpDown.ValueChanged -= new EventHandler(DropDownsChanged);
      cboCurrencySymbol.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      m_thousandsCheckBox.CheckedChanged -= new EventHandler(DropDownsChanged);
      cboOptions.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      cboMonthInterval.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      cboQuarterInterval.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      cboYearInterval.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      cboYearFormat.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      cboTimeOptions.SelectedValueChanged -= new EventHandler(DropDownsChanged);
      m_quarterIntervalCheckbox.CheckedChanged -= new EventHandler(DropDownsChanged);
      m_monthIntervalCheckbox.CheckedChanged -= new EventHandler(DropDownsChanged);
      m_yearIntervalCheckbox.CheckedChanged -= new EventHandler(DropDownsChanged);
    }

    /// <summary>
    /// A format switch clears the custom format so that the new format's defaults are used. For
    /// DateTime the date and time selections are joined with one space. TimeSpan stays TimeSpan
    /// because its format dropdown is hidden. The date, time and time-span checks read the axis
    /// format before it is applied. Negative parentheses follow cboOptions index 0.
    /// </summary>
    private void DropDownsChanged(object sender, EventArgs e)
    {
      AxisFormat format;
      string symbol, customFormat, monthInterval, yearFormat, quarterInterval, yearInterval;

      UnsubscribeEvents();
      bool formatChange = (sender == cboDateTimeFormat);
      customFormat = (string)cboOptions.SelectedValue;
      if (Axis.LabelsFormat.Format == AxisFormat.DateTime)
        customFormat = string.Format("{0} {1}", cboOptions.SelectedValue, cboTimeOptions.SelectedValue);

      // A null custom format also makes ParseAxisFormat return Date, never LongDate, for the date
      // option.
      if (formatChange)
        customFormat = null;

      if (Axis.LabelsFormat.Format == AxisFormat.TimeSpan)
        format = AxisFormat.TimeSpan;
      else
        format = ParseAxisFormat((string)cboDateTimeFormat.SelectedValue, customFormat, formatChange);

      if (!formatChange && AxisIsDate())
      {
        monthInterval = m_monthIntervalCheckbox.Checked ? (string)cboMonthInterval.SelectedValue : null;
        // When neither the month nor the quarter box is checked, the year field is a single space.
        // It is not empty, so it survives the split in ParseDateFormat and keeps five fields.
        yearFormat = (m_monthIntervalCheckbox.Checked || m_quarterIntervalCheckbox.Checked) ? (string)cboYearFormat.SelectedValue : " ";
        quarterInterval = m_quarterIntervalCheckbox.Checked ? (string)cboQuarterInterval.SelectedValue : null;
        yearInterval = m_yearIntervalCheckbox.Checked ? (string)cboYearInterval.SelectedValue : null;
        customFormat = BuildFormatString(customFormat, monthInterval, yearFormat, quarterInterval, yearInterval);
      }

      symbol = (string)cboCurrencySymbol.SelectedValue;
      string appliedFormat = (AxisIsDate() || AxisIsTime() || Axis.LabelsFormat.Format == AxisFormat.TimeSpan) ? customFormat : null;

      ApplyAxisSettings(Axis, Chart, format, appliedFormat, (int)m_decimalsNumericUpDown.Value, m_thousandsCheckBox.Checked, (cboOptions.SelectedIndex == 0), symbol);
      // The controls are rebuilt from the axis just written, with handlers still detached.
      UpdateUI();
      AdjustFormatPanels();
      SubscribeEvents();
    }

    private void SeparatorCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      Axis.LabelsFormat.CustomFormat = cboOptions.SelectedValue.ToString();
    }

    /// <summary>
    /// Refreshes every control with handlers detached so that loading does not write settings back
    /// to the axis.
    /// </summary>
    public override void LoadState(object obj)
    {
      base.LoadState(obj);
      UnsubscribeEvents();
      RefreshUI();
      SubscribeEvents();
    }

    public override Size DefaultSize
    {
      get
      {
        // Matches the size set in InitializeComponent.
        return new Size(273, 219);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      label1 = new System.Windows.Forms.Label();
      m_thousandsCheckBox = new System.Windows.Forms.CheckBox();
      label2 = new System.Windows.Forms.Label();
      m_optionsLabel = new System.Windows.Forms.Label();
      m_decimalsNumericUpDown = new System.Windows.Forms.NumericUpDown();
      label4 = new System.Windows.Forms.Label();
      cboDateTimeFormat = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      cboCurrencySymbol = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      cboOptions = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      panel1 = new System.Windows.Forms.Panel();
      panel2 = new System.Windows.Forms.Panel();
      panel3 = new System.Windows.Forms.Panel();
      panel4 = new System.Windows.Forms.Panel();
      panel5 = new System.Windows.Forms.Panel();
      panel6 = new System.Windows.Forms.Panel();
      m_monthIntervalCheckbox = new System.Windows.Forms.CheckBox();
      cboMonthInterval = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      panel7 = new System.Windows.Forms.Panel();
      label3 = new System.Windows.Forms.Label();
      cboYearFormat = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      panel9 = new System.Windows.Forms.Panel();
      m_quarterIntervalCheckbox = new System.Windows.Forms.CheckBox();
      cboQuarterInterval = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      panel8 = new System.Windows.Forms.Panel();
      label7 = new System.Windows.Forms.Label();
      cboTimeOptions = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      panel10 = new System.Windows.Forms.Panel();
      m_yearIntervalCheckbox = new System.Windows.Forms.CheckBox();
      cboYearInterval = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
      ((System.ComponentModel.ISupportInitialize)(this.m_decimalsNumericUpDown)).BeginInit();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.panel3.SuspendLayout();
      this.panel4.SuspendLayout();
      this.panel5.SuspendLayout();
      this.panel6.SuspendLayout();
      this.panel7.SuspendLayout();
      this.panel9.SuspendLayout();
      this.panel8.SuspendLayout();
      this.panel10.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(9, 13);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(82, 13);
      label1.TabIndex = 3;
      // 
      // m_thousandsCheckBox
      // 
      m_thousandsCheckBox.AutoSize = true;
      m_thousandsCheckBox.Location = new System.Drawing.Point(9, 13);
      m_thousandsCheckBox.Name = "m_thousandsCheckBox";
      m_thousandsCheckBox.Size = new System.Drawing.Size(138, 17);
      m_thousandsCheckBox.TabIndex = 5;
      m_thousandsCheckBox.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(9, 13);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(44, 13);
      label2.TabIndex = 13;
      // 
      // m_optionsLabel
      // 
      m_optionsLabel.AutoSize = true;
      m_optionsLabel.Location = new System.Drawing.Point(9, 13);
      m_optionsLabel.Name = "m_optionsLabel";
      m_optionsLabel.Size = new System.Drawing.Size(46, 13);
      m_optionsLabel.TabIndex = 16;
      // 
      // m_decimalsNumericUpDown
      // 
      m_decimalsNumericUpDown.Location = new System.Drawing.Point(119, 11);
      m_decimalsNumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
      m_decimalsNumericUpDown.Name = "m_decimalsNumericUpDown";
      m_decimalsNumericUpDown.Size = new System.Drawing.Size(42, 20);
      m_decimalsNumericUpDown.TabIndex = 18;
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new System.Drawing.Point(9, 13);
      label4.Name = "label4";
      label4.Size = new System.Drawing.Size(42, 13);
      label4.TabIndex = 22;
      // 
      // cboDateTimeFormat
      // 
      cboDateTimeFormat.AlwaysPaintBorderAndArrow = true;
      cboDateTimeFormat.BackColor = System.Drawing.SystemColors.Control;
      cboDateTimeFormat.ButtonImage = null;
      cboDateTimeFormat.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboDateTimeFormat.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboDateTimeFormat.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboDateTimeFormat.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboDateTimeFormat.FlatStyle = FlatStyle.Flat;
      cboDateTimeFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboDateTimeFormat.ItemsPerRow = 1;
      cboDateTimeFormat.Location = new System.Drawing.Point(119, 8);
      cboDateTimeFormat.Name = "m_formatDropDown";
      cboDateTimeFormat.RespectImageSize = false;
      cboDateTimeFormat.SelectedIndex = -1;
      cboDateTimeFormat.SelectedValue = null;
      cboDateTimeFormat.Size = new System.Drawing.Size(146, 23);
      cboDateTimeFormat.TabIndex = 23;
      cboDateTimeFormat.UseVisualStyleBackColor = false;
      // 
      // cboCurrencySymbol
      // 
      cboCurrencySymbol.AlwaysPaintBorderAndArrow = true;
      cboCurrencySymbol.BackColor = System.Drawing.SystemColors.Control;
      cboCurrencySymbol.ButtonImage = null;
      cboCurrencySymbol.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboCurrencySymbol.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboCurrencySymbol.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboCurrencySymbol.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboCurrencySymbol.FlatStyle = FlatStyle.Flat;
      cboCurrencySymbol.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboCurrencySymbol.ItemsPerRow = 1;
      cboCurrencySymbol.Location = new System.Drawing.Point(119, 8);
      cboCurrencySymbol.Name = "m_currencySymbolDropDown";
      cboCurrencySymbol.RespectImageSize = false;
      cboCurrencySymbol.SelectedIndex = -1;
      cboCurrencySymbol.SelectedValue = null;
      cboCurrencySymbol.Size = new System.Drawing.Size(76, 23);
      cboCurrencySymbol.TabIndex = 24;
      cboCurrencySymbol.UseVisualStyleBackColor = false;
      // 
      // cboOptions
      // 
      cboOptions.AlwaysPaintBorderAndArrow = true;
      cboOptions.BackColor = System.Drawing.SystemColors.Control;
      cboOptions.ButtonImage = null;
      cboOptions.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboOptions.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboOptions.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboOptions.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboOptions.FlatStyle = FlatStyle.Flat;
      cboOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboOptions.ItemsPerRow = 1;
      cboOptions.Location = new System.Drawing.Point(119, 8);
      cboOptions.Name = "m_optionsComboBox";
      cboOptions.RespectImageSize = false;
      cboOptions.SelectedIndex = -1;
      cboOptions.SelectedValue = null;
      cboOptions.Size = new System.Drawing.Size(146, 23);
      cboOptions.TabIndex = 25;
      cboOptions.UseVisualStyleBackColor = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(label4);
      this.panel1.Controls.Add(cboDateTimeFormat);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(273, 34);
      this.panel1.TabIndex = 26;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(m_optionsLabel);
      this.panel2.Controls.Add(cboOptions);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel2.Location = new System.Drawing.Point(0, 34);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(273, 34);
      this.panel2.TabIndex = 27;
      // 
      // panel3
      // 
      this.panel3.Controls.Add(label2);
      this.panel3.Controls.Add(cboCurrencySymbol);
      this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel3.Location = new System.Drawing.Point(0, 238);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(273, 34);
      this.panel3.TabIndex = 28;
      // 
      // panel4
      // 
      this.panel4.Controls.Add(label1);
      this.panel4.Controls.Add(m_decimalsNumericUpDown);
      this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel4.Location = new System.Drawing.Point(0, 272);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(273, 34);
      this.panel4.TabIndex = 29;
      // 
      // panel5
      // 
      this.panel5.Controls.Add(m_thousandsCheckBox);
      this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel5.Location = new System.Drawing.Point(0, 306);
      this.panel5.Name = "panel5";
      this.panel5.Size = new System.Drawing.Size(273, 34);
      this.panel5.TabIndex = 30;
      // 
      // panel6
      // 
      this.panel6.Controls.Add(m_monthIntervalCheckbox);
      this.panel6.Controls.Add(cboMonthInterval);
      this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel6.Location = new System.Drawing.Point(0, 102);
      this.panel6.Name = "panel6";
      this.panel6.Size = new System.Drawing.Size(273, 34);
      this.panel6.TabIndex = 31;
      // 
      // m_monthIntervalCheckbox
      // 
      m_monthIntervalCheckbox.AutoSize = true;
      m_monthIntervalCheckbox.Location = new System.Drawing.Point(9, 13);
      m_monthIntervalCheckbox.Name = "m_monthIntervalCheckbox";
      m_monthIntervalCheckbox.Size = new System.Drawing.Size(99, 17);
      m_monthIntervalCheckbox.TabIndex = 26;
      m_monthIntervalCheckbox.UseVisualStyleBackColor = true;
      // 
      // cboMonthInterval
      // 
      cboMonthInterval.AlwaysPaintBorderAndArrow = true;
      cboMonthInterval.BackColor = System.Drawing.SystemColors.Control;
      cboMonthInterval.ButtonImage = null;
      cboMonthInterval.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboMonthInterval.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboMonthInterval.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboMonthInterval.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboMonthInterval.FlatStyle = FlatStyle.Flat;
      cboMonthInterval.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboMonthInterval.ItemsPerRow = 1;
      cboMonthInterval.Location = new System.Drawing.Point(119, 9);
      cboMonthInterval.Name = "m_monthIntervalDropdown";
      cboMonthInterval.RespectImageSize = false;
      cboMonthInterval.SelectedIndex = -1;
      cboMonthInterval.SelectedValue = null;
      cboMonthInterval.Size = new System.Drawing.Size(146, 23);
      cboMonthInterval.TabIndex = 25;
      cboMonthInterval.UseVisualStyleBackColor = false;
      // 
      // panel7
      // 
      this.panel7.Controls.Add(label3);
      this.panel7.Controls.Add(cboYearFormat);
      this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel7.Location = new System.Drawing.Point(0, 170);
      this.panel7.Name = "panel7";
      this.panel7.Size = new System.Drawing.Size(273, 34);
      this.panel7.TabIndex = 32;
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(26, 13);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(67, 13);
      label3.TabIndex = 26;
      // 
      // cboYearFormat
      // 
      cboYearFormat.AlwaysPaintBorderAndArrow = true;
      cboYearFormat.BackColor = System.Drawing.SystemColors.Control;
      cboYearFormat.ButtonImage = null;
      cboYearFormat.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboYearFormat.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboYearFormat.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboYearFormat.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboYearFormat.FlatStyle = FlatStyle.Flat;
      cboYearFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboYearFormat.ItemsPerRow = 1;
      cboYearFormat.Location = new System.Drawing.Point(119, 8);
      cboYearFormat.Name = "m_yearFormatDropdown";
      cboYearFormat.RespectImageSize = false;
      cboYearFormat.SelectedIndex = -1;
      cboYearFormat.SelectedValue = null;
      cboYearFormat.Size = new System.Drawing.Size(146, 23);
      cboYearFormat.TabIndex = 25;
      cboYearFormat.UseVisualStyleBackColor = false;
      // 
      // panel9
      // 
      this.panel9.Controls.Add(m_quarterIntervalCheckbox);
      this.panel9.Controls.Add(cboQuarterInterval);
      this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel9.Location = new System.Drawing.Point(0, 136);
      this.panel9.Name = "panel9";
      this.panel9.Size = new System.Drawing.Size(273, 34);
      this.panel9.TabIndex = 34;
      // 
      // m_quarterIntervalCheckbox
      // 
      m_quarterIntervalCheckbox.AutoSize = true;
      m_quarterIntervalCheckbox.Location = new System.Drawing.Point(9, 13);
      m_quarterIntervalCheckbox.Name = "m_quarterIntervalCheckbox";
      m_quarterIntervalCheckbox.Size = new System.Drawing.Size(107, 17);
      m_quarterIntervalCheckbox.TabIndex = 27;
      m_quarterIntervalCheckbox.UseVisualStyleBackColor = true;
      // 
      // cboQuarterInterval
      // 
      cboQuarterInterval.AlwaysPaintBorderAndArrow = true;
      cboQuarterInterval.BackColor = System.Drawing.SystemColors.Control;
      cboQuarterInterval.ButtonImage = null;
      cboQuarterInterval.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboQuarterInterval.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboQuarterInterval.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboQuarterInterval.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboQuarterInterval.FlatStyle = FlatStyle.Flat;
      cboQuarterInterval.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboQuarterInterval.ItemsPerRow = 1;
      cboQuarterInterval.Location = new System.Drawing.Point(119, 9);
      cboQuarterInterval.Name = "m_quarterIntervalDropdown";
      cboQuarterInterval.RespectImageSize = false;
      cboQuarterInterval.SelectedIndex = -1;
      cboQuarterInterval.SelectedValue = null;
      cboQuarterInterval.Size = new System.Drawing.Size(146, 23);
      cboQuarterInterval.TabIndex = 25;
      cboQuarterInterval.UseVisualStyleBackColor = false;
      // 
      // panel8
      // 
      this.panel8.Controls.Add(label7);
      this.panel8.Controls.Add(cboTimeOptions);
      this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel8.Location = new System.Drawing.Point(0, 68);
      this.panel8.Name = "panel8";
      this.panel8.Size = new System.Drawing.Size(273, 34);
      this.panel8.TabIndex = 35;
      // 
      // label7
      // 
      label7.AutoSize = true;
      label7.Location = new System.Drawing.Point(9, 13);
      label7.Name = "label7";
      label7.Size = new System.Drawing.Size(72, 13);
      label7.TabIndex = 16;
      // 
      // cboTimeOptions
      // 
      cboTimeOptions.AlwaysPaintBorderAndArrow = true;
      cboTimeOptions.BackColor = System.Drawing.SystemColors.Control;
      cboTimeOptions.ButtonImage = null;
      cboTimeOptions.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboTimeOptions.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboTimeOptions.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboTimeOptions.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboTimeOptions.FlatStyle = FlatStyle.Flat;
      cboTimeOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboTimeOptions.ItemsPerRow = 1;
      cboTimeOptions.Location = new System.Drawing.Point(119, 8);
      cboTimeOptions.Name = "m_timeOptionsDropdown";
      cboTimeOptions.RespectImageSize = false;
      cboTimeOptions.SelectedIndex = -1;
      cboTimeOptions.SelectedValue = null;
      cboTimeOptions.Size = new System.Drawing.Size(146, 23);
      cboTimeOptions.TabIndex = 25;
      cboTimeOptions.UseVisualStyleBackColor = false;
      // 
      // panel10
      // 
      this.panel10.Controls.Add(m_yearIntervalCheckbox);
      this.panel10.Controls.Add(cboYearInterval);
      this.panel10.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel10.Location = new System.Drawing.Point(0, 204);
      this.panel10.Name = "panel10";
      this.panel10.Size = new System.Drawing.Size(273, 34);
      this.panel10.TabIndex = 36;
      // 
      // m_yearIntervalCheckbox
      // 
      m_yearIntervalCheckbox.AutoSize = true;
      m_yearIntervalCheckbox.Location = new System.Drawing.Point(9, 11);
      m_yearIntervalCheckbox.Name = "m_yearIntervalCheckbox";
      m_yearIntervalCheckbox.Size = new System.Drawing.Size(94, 17);
      m_yearIntervalCheckbox.TabIndex = 27;
      m_yearIntervalCheckbox.UseVisualStyleBackColor = true;
      // 
      // cboYearInterval
      // 
      cboYearInterval.AlwaysPaintBorderAndArrow = true;
      cboYearInterval.BackColor = System.Drawing.SystemColors.Control;
      cboYearInterval.ButtonImage = null;
      cboYearInterval.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      cboYearInterval.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboYearInterval.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
      cboYearInterval.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
      cboYearInterval.FlatStyle = FlatStyle.Flat;
      cboYearInterval.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      cboYearInterval.ItemsPerRow = 1;
      cboYearInterval.Location = new System.Drawing.Point(119, 8);
      cboYearInterval.Name = "m_yearIntervalDropdown";
      cboYearInterval.RespectImageSize = false;
      cboYearInterval.SelectedIndex = -1;
      cboYearInterval.SelectedValue = null;
      cboYearInterval.Size = new System.Drawing.Size(146, 23);
      cboYearInterval.TabIndex = 25;
      cboYearInterval.UseVisualStyleBackColor = false;
      // 
      // AxisFormatForm
      // 
      this.Controls.Add(this.panel5);
      this.Controls.Add(this.panel4);
      this.Controls.Add(this.panel3);
      this.Controls.Add(this.panel10);
      this.Controls.Add(this.panel7);
      this.Controls.Add(this.panel9);
      this.Controls.Add(this.panel6);
      this.Controls.Add(this.panel8);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Name = "AxisFormatForm";
      this.Size = new System.Drawing.Size(273, 219);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.Controls.SetChildIndex(this.panel2, 0);
      this.Controls.SetChildIndex(this.panel8, 0);
      this.Controls.SetChildIndex(this.panel6, 0);
      this.Controls.SetChildIndex(this.panel9, 0);
      this.Controls.SetChildIndex(this.panel7, 0);
      this.Controls.SetChildIndex(this.panel10, 0);
      this.Controls.SetChildIndex(this.panel3, 0);
      this.Controls.SetChildIndex(this.panel4, 0);
      this.Controls.SetChildIndex(this.panel5, 0);
      ((System.ComponentModel.ISupportInitialize)(this.m_decimalsNumericUpDown)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.panel4.ResumeLayout(false);
      this.panel4.PerformLayout();
      this.panel5.ResumeLayout(false);
      this.panel5.PerformLayout();
      this.panel6.ResumeLayout(false);
      this.panel6.PerformLayout();
      this.panel7.ResumeLayout(false);
      this.panel7.PerformLayout();
      this.panel9.ResumeLayout(false);
      this.panel9.PerformLayout();
      this.panel8.ResumeLayout(false);
      this.panel8.PerformLayout();
      this.panel10.ResumeLayout(false);
      this.panel10.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox m_thousandsCheckBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label m_optionsLabel;
    /// <summary>
    /// Range 0 to 10 comes from the designer, and UpdateDecimals assigns the axis decimals
    /// directly.
    /// </summary>
    private System.Windows.Forms.NumericUpDown m_decimalsNumericUpDown;
    private System.Windows.Forms.Label label4;
    private DropDownImageButton cboDateTimeFormat;
    private DropDownImageButton cboCurrencySymbol;
    /// <summary>
    /// Shared by the negative-number samples, date patterns, time options and time-span formats,
    /// depending on the format; each fill clears the previous items.
    /// </summary>
    private DropDownImageButton cboOptions;
    private Panel panel1;
    private Panel panel2;
    private Panel panel3;
    private Panel panel4;
    private Panel panel5;
    private Panel panel6;
    private CheckBox m_monthIntervalCheckbox;
    private DropDownImageButton cboMonthInterval;
    private Panel panel7;
    private Label label3;
    private DropDownImageButton cboYearFormat;
    private Panel panel9;
    private CheckBox m_quarterIntervalCheckbox;
    private DropDownImageButton cboQuarterInterval;
    private Panel panel8;
    private Label label7;
    /// <summary>
    /// Used only for the time half of a DateTime format; AdjustFormatPanels shows its row only for
    /// DateTime.
    /// </summary>
    private DropDownImageButton cboTimeOptions;
    private Panel panel10;
    private CheckBox m_yearIntervalCheckbox;
    private DropDownImageButton cboYearInterval;
  }
}

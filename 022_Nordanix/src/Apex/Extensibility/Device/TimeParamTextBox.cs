/*
 * Edits a time parameter, stored in seconds, as a number in a chosen unit: unit indexes 0, 1 and 2
 * stand for micro-, milli- and seconds, and each index step is a factor of 1000. lastUnit records
 * which unit the text is written in; ConvertValue rescales the text and the min/max range when the
 * unit changes, and Seconds and Text turn the shown number back into seconds for validation and
 * storage. Param must be set after construction to load the value, and leaving the inner box
 * raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Nordanix.Utilities;
using Nordanix.Controls;

namespace Apex.Extensibility.Device
{
  /// <summary>
  /// Special time controlbox that shows only real time values without showing internal scaling factor
  /// </summary>
  public class TimeParamTextBox : UserControl
  {
    private MethodParameter param;
    /// <summary>
    /// Unit index of the number in tbValue; Seconds scales by 1000 per step below index 2.
    /// </summary>
    private int lastUnit;
    /// <summary>
    /// Allowed range in the selected unit, shown in the tooltip and the error message.
    /// </summary>
    private double min, max;
    private System.ComponentModel.IContainer components;
    private UserTextBox tbValue;
    private ComboBox cbUnit;
    private ToolTip toolTip;

    public TimeParamTextBox()
    {
      InitializeComponent();

      // Selecting index 1 runs cbUnit_SelectedIndexChanged, which does nothing without a
      // parameter; lastUnit is then set to 2 because Initialize writes the parameter's seconds
      // into the box before converting them to milliseconds.
      cbUnit.SelectedIndex = 1;
      lastUnit = 2;

      tbValue.TextChanged += tbValue_TextChanged;
      tbValue.Validating += tbValue_Validating;
    }

    /// <summary>
    /// Leaving the inner box reports a new value, which the parent validates and stores.
    /// </summary>
    void tbValue_Validating(object sender, CancelEventArgs e)
    {
      OnValueChanged(new EventArgs());
    }

    /// <summary>
    /// Forwarding lets the parent's TextChanged handler see typing in the inner box.
    /// </summary>
    void tbValue_TextChanged(object sender, EventArgs e)
    {
      OnTextChanged(e);
    }

    void tbValue_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        e.Handled = true;
        OnValueChanged(new EventArgs());
      }
    }

    public MethodParameter Param
    {
      get { return param; }
      set { param = value; Initialize(); }
    }

    /// <summary>
    /// Get value in seconds
    /// </summary>
    public double Seconds
    {
      // With lastUnit 1 and text 500, 500 × 10^-3 gives 0.5 seconds; with lastUnit 0 the factor is
      // 10^-6.
      get { return Value * Math.Pow(10, (lastUnit - 2) * 3); }
    }

    public double Value
    {
      get
      {
        double realTime;
        // Unparsable text yields double.MaxValue instead of throwing.
        if (!double.TryParse(tbValue.Text, out realTime))
          return double.MaxValue;

        return realTime;
      }
    }

    public double Min
    {
      get { return min; }
    }

    public double Max
    {
      get { return max; }
    }

    public bool ReadOnly
    {
      get { return tbValue.ReadOnly; }
      set { tbValue.ReadOnly = value; cbUnit.Enabled = !value; }
    }

    /// <summary>
    /// Value in seconds as text
    /// </summary>
    public override string Text
    {
      // Returns seconds, not the shown text; MethodParameterList stores this string into the
      // parameter.
      get { return NaturalNumberFormatter.ToString(Seconds); }
    }

    public event EventHandler ValueChanged;

    protected void OnValueChanged(EventArgs e)
    {
      if (ValueChanged != null)
        ValueChanged(this, e);
    }

    private void Initialize()
    {
      if (param == null)
        return;

      if (param.LegalValues.Count == 1  ||  param.Min == param.Max  ||  param.ReadOnly)
        ReadOnly = true;

      // The text first holds raw seconds under lastUnit 2; ConvertValue rescales to the selected
      // milliseconds, so 0.5 becomes 500 and Min and Max are multiplied by 1000, and lastUnit 1
      // records the new unit.
      tbValue.Text = NaturalNumberFormatter.ToString((double)param.Value);
      ConvertValue();
      lastUnit = 1;
    }

    private void ConvertValue()
    {
      if (param == null)
        return;

      double oldDivider, newDivider;
      int unit = cbUnit.SelectedIndex;
      // oldDivider maps the text from lastUnit to the new unit: switching from index 1 to 0
      // multiplies by 1000, so 500 milliseconds become 500000 microseconds. newDivider maps
      // seconds to the new unit for min and max.
      oldDivider = Math.Pow(10, (lastUnit - unit) * 3);

      newDivider = Math.Pow(10, (2 - unit) * 3);

      min = param.Min * newDivider;
      max = param.Max * newDivider;

      RefreshTooltip();

      double value;
      // Unparsable text is left as it is, though the range has already been rescaled.
      if (!double.TryParse(tbValue.Text, out value))
        return;

      tbValue.Text = NaturalNumberFormatter.ToString(value * oldDivider);
    }

    public void RefreshTooltip()
    {
      string parameterTranslated = string.Format(Nordanix.ResourceReader.Resources.Text.GetText(param.Name),
                                     Nordanix.ResourceReader.Resources.Text.GetText(cbUnit.Text));

      if (ReadOnly)
      {
        toolTip.SetToolTip(tbValue, parameterTranslated);
        return;
      }

      toolTip.SetToolTip(tbValue,
                String.Format("{0}\n{1}",
                              parameterTranslated,
                              String.Format(
                                PropertieClass.GetText("EnterValueBetweenToolTip"),
                                NaturalNumberFormatter.ToString(min),
                                NaturalNumberFormatter.ToString(max))));
    }

    private void cbUnit_SelectedIndexChanged(object sender, EventArgs e)
    {
      ConvertValue();
      // lastUnit is updated only after ConvertValue, which needs the old unit.
      lastUnit = cbUnit.SelectedIndex;
    }

    /// <summary>
    /// Validate if value is legal
    /// </summary>
    /// <returns>True if value is legal</returns>
    public bool ValidateValue()
    {
      // The check uses Seconds, while the message shows Min and Max in the shown unit.
      if (tbValue.Text == "" || !param.IsValueLegal(Seconds)) 
      {
        MessageBox.Show(this, param.Description + ": " + 
          String.Format(PropertieClass.GetText("IlegalParameterChooseBetween"), 
            NaturalNumberFormatter.ToString(Min), NaturalNumberFormatter.ToString(Max)),
          PropertieClass.GetText("Error"));
        tbValue.Focus();
        tbValue.SelectionStart = 0;
        tbValue.SelectionLength = tbValue.Text.Length;
        return false;
      }
      return true;
    }

    public void RefreshValue()
    {
      double divider;
      divider = Math.Pow(10, (2 - cbUnit.SelectedIndex) * 3);
      // Rewrites the text from the stored seconds in the current unit, so 0.5 seconds at index 1
      // gives 500.
      tbValue.Text = NaturalNumberFormatter.ToString((double)param.Value * divider);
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

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tbValue = new Nordanix.Controls.UserTextBox();
      this.cbUnit = new System.Windows.Forms.ComboBox();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // tbValue
      // 
      this.tbValue.AllowSpace = false;
      this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.tbValue.BoxType = Nordanix.Controls.TextBoxType.Float;
      this.tbValue.Location = new System.Drawing.Point(0, 0);
      this.tbValue.Name = "tbValue";
      this.tbValue.ShowErrorBox = false;
      this.tbValue.Size = new System.Drawing.Size(92, 20);
      this.tbValue.TabIndex = 0;
      // 
      // cbUnit
      // 
      this.cbUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
      this.cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbUnit.FormattingEnabled = true;
      this.cbUnit.Items.AddRange(new object[] {
            Nordanix.ResourceReader.Resources.Text.GetText("TimeParamTextBox_MicroSecond"),
            Nordanix.ResourceReader.Resources.Text.GetText("TimeParamTextBox_MilliSecond"),
            Nordanix.ResourceReader.Resources.Text.GetText("TimeParamTextBox_Second")});
      this.cbUnit.Location = new System.Drawing.Point(98, 0);
      this.cbUnit.Name = "cbUnit";
      this.cbUnit.Size = new System.Drawing.Size(41, 21);
      this.cbUnit.TabIndex = 1;
      this.cbUnit.SelectedIndexChanged += new System.EventHandler(this.cbUnit_SelectedIndexChanged);
      // 
      // TimeParamTextBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.cbUnit);
      this.Controls.Add(this.tbValue);
      this.MaximumSize = new System.Drawing.Size(0, 30);
      this.MinimumSize = new System.Drawing.Size(140, 21);
      this.Name = "TimeParamTextBox";
      this.Size = new System.Drawing.Size(140, 21);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}

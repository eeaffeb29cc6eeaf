/*
 * Builds, for an IDetectMethod, one row per shown parameter inside a scrolling panel: a label plus
 * a check box, drop-down list, time box or text box, chosen from the parameter's legal values and
 * name. An optional method name row sits above the parameter rows and an optional read-only
 * creation date row below them. Each value control carries its MethodParameter in Tag, and the
 * change handlers read it back to validate, write values into the parameters and raise
 * ParameterChanged. The shared initializing flag silences those handlers while rows are built or
 * refreshed, and a check box or list change stores all values and then rebuilds every row from the
 * parameters.
 */
namespace Apex.Extensibility.Device
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using Apex.Extensibility.Interfaces;
  using System.Collections.Generic;
  using Nordanix.Controls;
  using Nordanix.Utilities;

  /// <summary>
  /// Control for parameter list for Bubble Detection method
  /// </summary>
  public class MethodParameterList : UserControl
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public MethodParameterList()
    {
      // The name label text is set after InitializeComponent, so it replaces the text the designer
      // code assigns.
      InitializeComponent();

      toolTip1.SetToolTip(this.tbName, PropertieClass.GetText("DetectionMethodNameToolTip"));
      this.lbName.Text = PropertieClass.GetText("MethodName");
    }

    #region methods for layout

    #region Methods for Tooltips
    /// <summary>
    /// Read-only boxes get only the translated parameter name; editable boxes get a second line
    /// with the allowed range from par.Min to par.Max, formatted by NaturalNumberFormatter.
    /// </summary>
    private void RefreshTooltip4TextBox(MethodParameter par, TextBox tb)
    {
      string parameterTranslated = Nordanix.ResourceReader.Resources.Text.GetText(par.Name);

      if (tb.ReadOnly)
      {
        this.toolTip1.SetToolTip(tb, parameterTranslated);
        return;
      }

      this.toolTip1.SetToolTip(tb,
        String.Format("{0}\n{1}",
        parameterTranslated,
        String.Format(PropertieClass.GetText("EnterValueBetweenToolTip"),
              NaturalNumberFormatter.ToString(par.Min),  
              NaturalNumberFormatter.ToString(par.Max))));
    }
    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Method bubble Detect Name
    /// </summary>
    public string MethodName
    {
      get
      { return tbName.Text; }
      set
      { 
        // The flag is raised around the assignment so tbName_TextChanged returns without marking
        // the list dirty for a name set by code.
        initializing = true;
        tbName.Text = value;
        initializing = false;
      }
    }

    public bool MethodNameReadOnly
    {
      get { return tbName.ReadOnly; }
      set { tbName.ReadOnly = value; }
    }

    /// <summary>
    /// True if Method Name shall be shown
    /// </summary>
    public bool MethodNameVisible
    {
      get { return methodNameVisible; }
      // Besides showing or hiding the name row, this moves where parameter rows start, because the
      // offset properties add 40 pixels only while the name is visible; rows already built keep
      // their place until the next CreateAndInitializeFields.
      set { lbName.Visible = tbName.Visible = methodNameVisible = value; }
    }
    /// <summary>
    /// Protocol Edit Mode
    /// </summary>
    public ParameterListEditModes EditMode
    {
      get { return editMode; }
      set { editMode = value; }
    }
    /// <summary>
    /// Protocol Update Mode
    /// </summary>
    public ParameterListUpdateModes UpdateMode
    {
      get { return updateMode; }
      set { updateMode = value; }
    }
    /// <summary>
    /// True, if "Date Created" Box shall be visible
    /// </summary>
    public bool DateCreatedVisible
    {
      get { return dateCreatedVisible; }
      // Read only when rows are built, so a change shows up at the next CreateAndInitializeFields.
      set { dateCreatedVisible = value;  }
    }
    /// <summary>
    /// True, if Fields have been modified
    /// </summary>
    public bool IsDirty
    {
      // Becomes true through the handlers of the name box, text boxes, time boxes, check boxes and
      // drop-down lists.
      get { return dirty; }
    }
    #endregion

    #region Events

    /// <summary>
    /// Delegate for ValidatingMethodName Event
    /// </summary>
    public event ValidatingMethodNameHandler ValidatingMethodName;
    /// <summary>
    /// Delegate for ParameterChanged Event
    /// </summary>
    public event ListParameterChangedHandler ParameterChanged;

    #endregion

    #region Layout functions
    /// <summary>
    /// Create Label and Controls for Fields in Method. Fields are displayed according to field type defined in method property.
    /// </summary>
    /// <param name="method">Method to be Edited</param>
    /// <param name="isEditing">True, if Method is Edited (data in fields will be changed), False, if new method is created (data in fields will not be changed)</param>
    public void CreateAndInitializeFields(IDetectMethod method, bool isEditing)
    {
      // dm and editing are kept so the handlers can rebuild with the same arguments; initializing
      // stays true until the end so handlers that check it ignore the values assigned while
      // controls are made.
      this.dm = method;
      this.editing = isEditing;
      this.initializing = true;

      // Old rows go first so arLabel and arControl start empty, which the row index i below relies
      // on.
      RemoveExistingFields();

      this.SuspendLayout();
      this.pnMethodParameters.SuspendLayout();
      // i counts shown rows while paramIndex walks all parameters, so skipped parameters leave no
      // gap: with A hidden, then B and C, B lands on row 0 and C on row 1.
      int i = 0;

      for (int paramIndex = 0; paramIndex < dm.Parameters.Length; paramIndex++)
      {
        if (dm.Parameters[paramIndex].Hidden)
          continue;

        // In HideProtocolEditable mode protocol-editable parameters are left out;
        // StoreSingleValueToParamter applies the same filter.
        if ((EditMode == ParameterListEditModes.HideProtocolEditable)  &&  (dm.Parameters[paramIndex].ProtocolEditable))
          continue;

        // ShowOnlyProtocolEditable is the inverse filter: only protocol-editable parameters get a
        // row.
        if ((EditMode == ParameterListEditModes.ShowOnlyProtocolEditable) && (!dm.Parameters[paramIndex].ProtocolEditable))
          continue;

        // The order matters: the main control is appended to arControl before
        // SetControlCommonProperties reads arControl[i], which lines up because each creator
        // method adds exactly one control.
        CreateLabelForParameter(i, paramIndex);
        CreateMainControlForParameter(paramIndex);
        SetControlCommonProperties(i, paramIndex);

        i++;
      }

      // All rows are added in one batch while layout is suspended; labels and controls sit in
      // separate lists, and only their shared row index pairs each label with its control.
      this.pnMethodParameters.Controls.AddRange(arLabel.ToArray());
      this.pnMethodParameters.Controls.AddRange(arControl.ToArray());

      if (DateCreatedVisible)
      {
        // The creation date takes row i, the first free row after the last parameter.
        AddCreatedOnField(i);
      }

      this.pnMethodParameters.ResumeLayout();
      this.ResumeLayout(false);

      initializing = false;
    }

    /// <summary>
    /// Labels and parameter controls are only detached from the panel here, while the creation date
    /// label and box are disposed, which also takes them off the panel.
    /// </summary>
    private void RemoveExistingFields()
    {
      foreach (Label item in arLabel)
      {
        pnMethodParameters.Controls.Remove(item);
      }

      foreach (Control item in arControl)
      {
        pnMethodParameters.Controls.Remove(item);
      }

      arLabel.Clear();
      arControl.Clear();

      if (lbCreated != null)
        lbCreated.Dispose();

      if (tbCreated != null)
        tbCreated.Dispose();
    }

    /// <summary>
    /// Y of the first label row: the name row's Y, pushed down 40 pixels when the name is shown.
    /// With lbName at Y 7 and the name visible, row 0 is at 47 and row 2, at the default spacing of
    /// 40, at 127.
    /// </summary>
    private int ParameterLabelOffsetY
    {
      get
      {
        return lbName.Location.Y + (MethodNameVisible ? 40 : 0);
      }
    }

    /// <summary>
    /// Same rule for the value controls, based on tbName's Y of 2, so field rows sit 5 pixels above
    /// their labels.
    /// </summary>
    private int ParameterFieldOffsetY
    {
      get
      {
        return tbName.Location.Y + (MethodNameVisible ? 40 : 0);
      }
    }

    private int parameterLineYSpacing = 40;

    public int ParameterLineYSpacing
    {
      get { return parameterLineYSpacing; }
      set
      {
        // Only 21 to 100 pixels inclusive are accepted; any other value throws ArgumentException
        // and keeps the old spacing. The new value applies at the next CreateAndInitializeFields.
        if (value < 21 || value > 100)
          throw new ArgumentException();

        parameterLineYSpacing = value;
      }
    }

    /// <summary>
    /// Uses the same positions as a parameter row at index i; the box is disabled, so the date can
    /// be seen but not edited, and it shows dm.DateCreated in the current culture's short date
    /// format.
    /// </summary>
    private void AddCreatedOnField(int i)
    {
      lbCreated = new Label();
      tbCreated = new TextBox();

      lbCreated.Location = new System.Drawing.Point(5, ParameterLabelOffsetY + i * parameterLineYSpacing);
      lbCreated.Name = "lb" + i.ToString();
      lbCreated.Size = new System.Drawing.Size(200, 20);
      lbCreated.Text = PropertieClass.GetText("DateCreated");
      tbCreated.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      tbCreated.Location = new System.Drawing.Point(220, ParameterFieldOffsetY + i * parameterLineYSpacing);
      tbCreated.Name = "tb" + i.ToString();
      tbCreated.Size = new System.Drawing.Size(GetControlWidth(tbCreated), 20);
      tbCreated.TabIndex = i + 1;
      tbCreated.Enabled = false;
      tbCreated.Text = dm.DateCreated.ToShortDateString();
      toolTip1.SetToolTip(this.tbCreated, PropertieClass.GetText("MethodCreatedToolTip"));

      this.pnMethodParameters.Controls.AddRange(new Control[] { lbCreated, tbCreated });
    }

    /// <summary>
    /// A list of legal values gives a check box for bool parameters and a drop-down list otherwise;
    /// without one, a name containing "time" or "delay" in any letter case, such as "PulseDelay",
    /// gives a TimeParamTextBox, and anything else a plain text box.
    /// </summary>
    private void CreateMainControlForParameter(int paramIndex)
    {
      if (dm.Parameters[paramIndex].LegalValues.Count > 0)
      {
        if (dm.Parameters[paramIndex].Type == typeof(bool))
          CreateCheckBox(dm.Parameters[paramIndex]);
        else
          CreateComboBox(dm.Parameters[paramIndex]);
      }
      else
      {
        if (dm.Parameters[paramIndex].Name.ToLower().IndexOf("time") > -1 ||
          dm.Parameters[paramIndex].Name.ToLower().IndexOf("delay") > -1)
          CreateTimeParamTextBox(dm.Parameters[paramIndex]);
        else
          CreateTextBox(dm.Parameters[paramIndex]);
      }
    }

    /// <summary>
    /// Checked is set before the handlers are attached, so the initial value raises no events. Tag
    /// is not set yet; SetControlCommonProperties sets it right after this call.
    /// </summary>
    private void CreateCheckBox(MethodParameter par)
    {
      CheckBoxEx chkBox = new CheckBoxEx();
      chkBox.Checked = (bool)par;
      chkBox.CheckedChanging += chkBox_CheckedChanging;
      chkBox.CheckedChanged += chkBox_CheckedChanged;
      this.arControl.Add(chkBox);

      if (par.ReadOnly)
        chkBox.Enabled = false;

      toolTip1.SetToolTip(chkBox, MethodParameter.GetReadableParameterDescription(par));
    }

    /// <summary>
    /// Runs after a change has been accepted: all values are written to the parameters and every
    /// row is rebuilt from them, so controls whose parameters depend on this one show the new
    /// state.
    /// </summary>
    private void chkBox_CheckedChanged(object sender, EventArgs e)
    {
      this.dirty = true;

      StoreAllValuesToParameters();
      CreateAndInitializeFields(dm, editing);
    }

    /// <summary>
    /// Called if checkbox value will be changed
    /// </summary>
    private bool chkBox_CheckedChanging(object sender, EventArgs e)
    {
      // Parameters that do not affect others are accepted without checks unless the update mode is
      // AlwaysUpdate. Otherwise the change passes only if every text, time and list control
      // validates; ParameterChanged is raised while par still holds its old value, since values
      // are stored only in chkBox_CheckedChanged.
      MethodParameter par = (MethodParameter) ((CheckBox) sender).Tag;

      //update only most important parameter
      if (ShallBeUpdated(par) == false)
        return true;

      if (ValidateAllControls())
      {
        OnParameterChanged(par);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Gives the row's control its Tag, the parameter all handlers read back, and its place at X
    /// 220 on row controlIndex. Location must be set before Size because GetControlWidth reads
    /// Location.X.
    /// </summary>
    private void SetControlCommonProperties(int controlIndex, int parameterIndex)
    {
      arControl[controlIndex].Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      arControl[controlIndex].Tag = dm.Parameters[parameterIndex];
      arControl[controlIndex].Location = new System.Drawing.Point(220, ParameterFieldOffsetY + controlIndex * parameterLineYSpacing);
      arControl[controlIndex].Name = "ctrl" + controlIndex.ToString();
      arControl[controlIndex].Size = new System.Drawing.Size(GetControlWidth(arControl[controlIndex]), 20);
      arControl[controlIndex].TabIndex = controlIndex + 5;
    }

    /// <summary>
    /// Stretches a control from its X to 3 pixels short of the panel's right edge: in the
    /// 337-pixel-wide panel a control at X 220 gets 114.
    /// </summary>
    private int GetControlWidth(Control control)
    {
      return pnMethodParameters.Width - control.Location.X - 3;
    }

    private void CreateLabelForParameter(int controlIndex, int parameterIndex)
    {
      arLabel.Add(new Label());

      arLabel[controlIndex].Location = new System.Drawing.Point(5, ParameterLabelOffsetY + controlIndex * parameterLineYSpacing);
      arLabel[controlIndex].Name = "lb" + controlIndex.ToString();
      arLabel[controlIndex].Size = new System.Drawing.Size(200, 20);
      arLabel[controlIndex].Text = MethodParameter.GetReadableParameterName(dm.Parameters[parameterIndex]);

      // When a numbered sibling exists the label comes from the resource key "Method" plus the
      // name: for "Gain1" with a "Gain2" in the method the key is "MethodGain1", while "Gain2"
      // itself keeps the readable name.
      if (SecondExists(dm.Parameters[parameterIndex], 2))
        arLabel[controlIndex].Text = Nordanix.ResourceReader.Resources.Text.GetText("Method" + dm.Parameters[parameterIndex].Name);

      arLabel[controlIndex].Visible = true;
    }

    /// <summary>
    /// Doubles go through NaturalNumberFormatter and other types through ToString. Text is set
    /// before TextChanged is attached, so the initial value does not mark the list dirty.
    /// </summary>
    private void CreateTextBox(MethodParameter par)
    {
      TextBox tb = new TextBox();

      if (par.Type == typeof(double))
        tb.Text = NaturalNumberFormatter.ToString((double)par.Value);
      else
        tb.Text = par.Value.ToString();

      tb.TextChanged += fields_OnChanged;
      tb.Validating += textBox_Validating;

      // The box is read-only when Min equals Max, when only one legal value exists, or when the
      // parameter is read-only.
      if (par.LegalValues.Count == 1 || par.Min == par.Max || par.ReadOnly)
        tb.ReadOnly = true;

      RefreshTooltip4TextBox(par, tb);

      this.arControl.Add(tb);
    }

    /// <summary>
    /// A parameter that does not affect others is only range-checked. Otherwise a legal value is
    /// stored at once, tooltips are redrawn, and only when every control validates are all values
    /// stored, the time boxes reread and ParameterChanged raised. Unlike the check box and list
    /// handlers, this path does not rebuild the rows.
    /// </summary>
    private void textBox_Validating(object sender, CancelEventArgs e)
    {
      MethodParameter par = (MethodParameter)((TextBox)sender).Tag;

      //update only most important parameter
      if (ShallBeUpdated(par) == false)
      {
        ValidateTextBox((Control)sender, par);
        return;
      }
      
      //make sure that new value is within range
      if (!ValidateTextBox((Control)sender, par))
        return;

      //store value in parameter
      StoreSingleValueToParamter((Control)sender);

      RefreshAllTooltips();

      if (ValidateAllControls())
      {
        StoreAllValuesToParameters();
        RefreshAllParameters();

        OnParameterChanged(par);
      }
    }

    /// <summary>
    /// Text and time boxes only; check boxes and lists keep their fixed tooltips, and time boxes
    /// build their text from the unit they show.
    /// </summary>
    private void RefreshAllTooltips()
    {
      for (int i = 0; i < arControl.Count; i++)
      {
        Control ctrl = arControl[i];

        if ((ctrl is CheckBox)  ||  (ctrl is ComboBox))
          continue;

        MethodParameter par = (MethodParameter) ctrl.Tag;

        if (ctrl is TimeParamTextBox)
          ((TimeParamTextBox) ctrl).RefreshTooltip();
        else if (ctrl is TextBox)
          RefreshTooltip4TextBox(par, ctrl as TextBox);
      }
    }

    private void CreateComboBox(MethodParameter par)
    {
      // Duplicate legal values are dropped, and the DropDownList style limits choices to the list.
      ComboBox cb = new ComboBox();

      foreach (object item in par.LegalValues)
      {
        if (cb.Items.Contains(item) == false)
          cb.Items.Add(item);
      }

      cb.DropDownStyle = ComboBoxStyle.DropDownList;

      // The current value is selected when it is in the list, and an empty value selects the first
      // item. A single choice leaves nothing to pick, so the list is disabled, as it is for a
      // read-only parameter.
      if (cb.Items.Count > 0)
      {
        if (!string.IsNullOrEmpty(par.Value.ToString()))
        {
          if (cb.Items.Contains(par.Value))
            cb.SelectedIndex = cb.Items.IndexOf(par.Value);
          else
            cb.Text = par.Value.ToString();
        }
        else
          cb.SelectedIndex = 0;

        if (cb.Items.Count == 1)
          cb.Enabled = false;
      }
      else
        cb.Text = par.Value.ToString();

      toolTip1.SetToolTip(cb, PropertieClass.GetText("ChooseFromListToolTip"));

      // Attached after the selection is made, so the initial selection raises nothing.
      cb.SelectedValueChanged += comboBox_OnChanged;
      this.arControl.Add(cb);

      if (par.ReadOnly)
        cb.Enabled = false;
    }

    /// <summary>
    /// Setting Param fills the box from the parameter before the handlers are attached, so creation
    /// raises no change.
    /// </summary>
    private void CreateTimeParamTextBox(MethodParameter par)
    {
      TimeParamTextBox ctrl = new TimeParamTextBox();
      ctrl.Param = par;
      this.arControl.Add(ctrl);

      ctrl.TextChanged += fields_OnChanged;
      ctrl.ValueChanged += timeParam_ValueChanged;
    }

    /// <summary>
    /// TimeParamTextBox raises ValueChanged when its inner text box validates. For an
    /// update-relevant parameter, all values are stored and each time box rereads its parameter, so
    /// it shows the stored seconds in its current unit. The list is marked dirty even when
    /// validation fails.
    /// </summary>
    void timeParam_ValueChanged(object sender, EventArgs e)
    {
      if (initializing)
        return;

      MethodParameter par = (MethodParameter)((TimeParamTextBox)sender).Tag;

      //update only most important parameter
      if (ShallBeUpdated(par) == false)
      {
        ((TimeParamTextBox)sender).ValidateValue();
      }
      else if (ValidateAllControls())
      {
        //store value in parameter
        StoreAllValuesToParameters();

        //update all control values (necessary for TimeParamTextBox)
        RefreshAllParameters();

        OnParameterChanged(par);
      }
      this.dirty = true;
    }

    /// <summary>
    /// Validate value of given Control. Return if value is legal.
    /// Show error messagebox  and set focus on invalid control if value is not legal.
    /// </summary>
    /// <param name="contr">Control with field value to validate</param>
    /// <param name="par">Method Parameter</param>
    private bool ValidateTextBox(Control contr, MethodParameter par)
    {
      // Empty text is rejected before IsValueLegal is asked. The message shows the allowed range,
      // and the whole text is selected so typing replaces it; the casts require contr to be a
      // TextBox.
      if (contr.Text == "" || !par.IsValueLegal(contr.Text))
      {
        MessageBox.Show(this, 
          par.Description + ": " + String.Format(PropertieClass.GetText("IlegalParameterChooseBetween"), 
            NaturalNumberFormatter.ToString(par.Min), NaturalNumberFormatter.ToString(par.Max)),
          PropertieClass.GetText("Error"));
        contr.Focus();
        ((TextBox)contr).SelectionStart = 0;
        ((TextBox)contr).SelectionLength = ((TextBox)contr).Text.Length;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Validate value of given Control. Return if value is legal.
    /// Show error messagebox  and set focus on invalid control if value is not legal.
    /// </summary>
    /// <param name="contr">Control with field value to validate</param>
    /// <param name="par">Method Parameter</param>
    private bool ValidateComboBox(Control contr, MethodParameter par)
    {
      // Empty and illegal text give the same message; only the empty case skips IsValueLegal.
      if (contr.Text == "")
      {
        MessageBox.Show(this, 
          PropertieClass.GetText("IlegalParameterChooseFromList"),
          PropertieClass.GetText("Error"));
        contr.Focus();
        return false;
      }
      else if (!par.IsValueLegal(contr.Text))    
      {
        MessageBox.Show(this,
          PropertieClass.GetText("IlegalParameterChooseFromList"),
          PropertieClass.GetText("Error"));
        contr.Focus();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Validate all controls
    /// </summary>
    /// <returns>True if all controls have legal values</returns>
    public bool ValidateAllControls()
    {
      // Stops at the first invalid control, so one call shows at most one message box and focuses
      // that control.
      for (int i = 0; i < arControl.Count; i++)
      {
        Control contr = arControl[i];

        if (contr is CheckBox) //already checked during "CheckedChanging" event
          continue;

        MethodParameter par = (MethodParameter)contr.Tag;

        if (contr is ComboBox)
        {
          if (!ValidateComboBox(contr, par))
            return false;

          continue;
        }

        // Time boxes check Seconds, the entered number converted from the shown unit, against the
        // parameter.
        if (contr is TimeParamTextBox) //time fields need a special treatment
        {
          if (!((TimeParamTextBox) contr).ValidateValue())
            return false;

          continue;
        }
        //TextBox
        if (!ValidateTextBox(contr, par))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Validate Method Name
    /// </summary>
    /// <returns>True if Method Name is valid</returns>
    private bool ValidateMethodName()
    {
      //skip validation if the name shall not be entered
      if (MethodNameVisible == false)
        return true;

      //check if empty
      if (tbName.Text == string.Empty)
      {
        // An empty name is refused here; a non-empty editable name is then passed to the
        // ValidatingMethodName subscribers, while a read-only name is accepted as it is.
        MessageBox.Show(this, PropertieClass.GetText("MethodNameEmpty"), PropertieClass.GetText("Error"));
        tbName.Focus();
        return false;
      }
      //check if allowed for this instance of the control
      else if ((!MethodNameReadOnly) && (!OnValidatingMethodName(MethodName)))
      {
        //OnValidatingMethodName shows the error message
        tbName.Focus();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Store value from single control in parameter
    /// </summary>
    /// <param name="contr">Control with field value to store in parameter</param>
    private void StoreSingleValueToParamter(Control contr)
    {
      // Hidden parameters and, in HideProtocolEditable mode, protocol-editable ones are left
      // untouched, matching the rows CreateAndInitializeFields builds.
      MethodParameter par = (MethodParameter)contr.Tag;

      //do not store "hidden" parameters
      if (par.Hidden)
        return;

      //do not store protocol-editable parameters
      if ((EditMode == ParameterListEditModes.HideProtocolEditable)  &&  (par.ProtocolEditable))
        return;

      if (contr is CheckBox)
      {
        par.Value = ((CheckBox)contr).Checked;
      }
      else
      {
        // For a drop-down list this is the selected text, and for a TimeParamTextBox its Text
        // override in seconds, so a box showing 500 with milliseconds selected stores the seconds
        // value 0.5 as text.
        par.Value = contr.Text;
      }
    }

    /// <summary>
    /// Store value from all controls in parameters
    /// </summary>
    public void StoreAllValuesToParameters()
    {
      for (int i = 0; i < arControl.Count; i++)
      {
        Control contr = arControl[i];

        StoreSingleValueToParamter(contr);
      }
    }

    /// <summary>
    /// Re-read Method Parameters and show the Values in the controls
    /// </summary>
    private void RefreshAllParameters()
    {
      // Only time boxes are reread, because they show the parameter scaled to their unit. Hidden
      // and protocol-editable parameters are skipped in every edit mode.
      initializing = true;

      for (int i = 0; i < arControl.Count; i++)
      {
        Control contr = arControl[i];

        MethodParameter par = (MethodParameter)contr.Tag;

        if ((par.ProtocolEditable) || (par.Hidden))
          continue;

        if (contr is TimeParamTextBox)
          ((TimeParamTextBox)contr).RefreshValue();
      }
      initializing = false;
    }

    /// <summary>
    /// Check parameter name to determine if a second parameter exists
    /// </summary>
    /// <param name="param">Parameter to check</param>
    /// <param name="nr">Number of the second parameter to check</param>
    /// <returns>True if second parameter exists</returns>
    private bool SecondExists(MethodParameter param, int nr)
    {
      // Trailing digits are cut off and nr is appended: "Gain1" with nr 2 gives "Gain2". The
      // parameter itself is skipped by name, so "Gain2" cannot match itself.
      string setParam = param.Name.TrimEnd("0123456789".ToCharArray());

      setParam += nr.ToString();

      foreach (MethodParameter par in dm.Parameters)
      {
        if (param.Name == par.Name)
          continue;

        if (setParam == par.Name)
          return true;
      }
      return false;
    }
    #endregion
    #region Event Methods
    private void comboBox_OnChanged(object sender, EventArgs e)
    {
      // Ignored while rows are built. ParameterChanged is raised before the values are stored, so
      // listeners see par with its previous value; then all values are stored and the rows are
      // rebuilt from the parameters.
      if (initializing)
        return;

      MethodParameter par = (MethodParameter)((Control)sender).Tag;

      //update only most important parameter
      if (ShallBeUpdated(par) == false)
      {
        ValidateComboBox((Control)sender, par);
      }
      else if (ValidateAllControls())
      {
        OnParameterChanged(par);

        StoreAllValuesToParameters();

        CreateAndInitializeFields(dm, editing);
      }
      this.dirty = true;
    }

    /// <summary>
    /// In AlwaysUpdate mode every parameter takes the full validate, store and notify path; in any
    /// other mode only parameters flagged AffectOthers do.
    /// </summary>
    private bool ShallBeUpdated(MethodParameter par)
    {
      if (updateMode == ParameterListUpdateModes.AlwaysUpdate)
        return true;
      else
        return par.AffectOthers;
    }

    /// <summary>
    /// Text and time boxes mark the list dirty on every text change, with no initializing check.
    /// </summary>
    private void fields_OnChanged(object sender, EventArgs e)
    {
      this.dirty = true;
    }

    protected bool OnValidatingMethodName(string methodName)
    {
      // With no subscriber every name is accepted; with several, the multicast delegate returns
      // the last subscriber's result.
      return ((ValidatingMethodName != null) ? ValidatingMethodName(this, methodName) : true);
    }

    protected void OnParameterChanged(MethodParameter param)
    {
      if (ParameterChanged != null)
        ParameterChanged(this, param);
    }
    #endregion

    #region VL Controls stuff...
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
      this.components = new System.ComponentModel.Container();
      this.pnMethodParameters = new System.Windows.Forms.Panel();
      this.lbName = new System.Windows.Forms.Label();
      this.tbName = new Nordanix.Controls.UserTextBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.pnMethodParameters.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnMethodParameters
      // 
      this.pnMethodParameters.AutoScroll = true;
      this.pnMethodParameters.Controls.Add(this.lbName);
      this.pnMethodParameters.Controls.Add(this.tbName);
      this.pnMethodParameters.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnMethodParameters.Location = new System.Drawing.Point(0, 0);
      this.pnMethodParameters.Name = "pnMethodParameters";
      this.pnMethodParameters.Size = new System.Drawing.Size(337, 223);
      this.pnMethodParameters.TabIndex = 0;
      // 
      // lbName
      // 
      this.lbName.Location = new System.Drawing.Point(5, 7);
      this.lbName.Name = "lbName";
      this.lbName.Size = new System.Drawing.Size(130, 16);
      this.lbName.TabIndex = 6;
      this.lbName.Text = Nordanix.ResourceReader.Resources.Text.GetText("MethodParameterList_MethodName1");
      // 
      // tbName
      // 
      this.tbName.AllowSpace = true;
      this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName.BoxType = Nordanix.Controls.TextBoxType.FileName;
      this.tbName.Location = new System.Drawing.Point(220, 2);
      this.tbName.Name = "tbName";
      this.tbName.ShowErrorBox = false;
      this.tbName.Size = new System.Drawing.Size(114, 20);
      this.tbName.TabIndex = 7;
      this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
      // 
      // MethodParameterList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pnMethodParameters);
      this.Name = "MethodParameterList";
      this.Size = new System.Drawing.Size(337, 223);
      this.pnMethodParameters.ResumeLayout(false);
      this.pnMethodParameters.PerformLayout();
      this.ResumeLayout(false);

    }

    private void tbName_TextChanged(object sender, EventArgs e)
    {
      // Name changes made through MethodName are ignored here because its setter raises
      // initializing.
      if (initializing)
        return;

      this.dirty = true;
    }

		#endregion Component Designer generated code
		#endregion VL Controls stuff...

    #region Attributes

    /// <summary>
    /// Parallel lists indexed by row: arLabel[i] and arControl[i] belong to the same parameter, and
    /// each control's Tag holds its MethodParameter.
    /// </summary>
    private List<Label> arLabel = new List<Label>();
    private List<Control> arControl = new List<Control>();
    private System.ComponentModel.IContainer components;
    private Panel pnMethodParameters;
    private ToolTip toolTip1;
    private Label lbName;
    private UserTextBox tbName;
    private bool methodNameVisible = true;
    private Label lbCreated;
    private TextBox tbCreated;
    private bool dateCreatedVisible = true;
    private IDetectMethod dm;
    private bool dirty;
    private bool editing;
    private ParameterListEditModes editMode;
    private ParameterListUpdateModes updateMode;
    /// <summary>
    /// Shared guard, true while rows are built, a name is set by code, or time boxes are refreshed;
    /// handlers that check it return early.
    /// </summary>
    protected bool initializing;

    #endregion

  }
}

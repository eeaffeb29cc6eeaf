/*
 * Loads one application's settings from an XML template file into a typed data set, then builds
 * in-memory models from its tables: controls (well identifiers), pages with their input and output
 * step data, allowed cartridge type/version pairs, and data reduction groups. The constructor must
 * run its steps in order: read the file, make sure a "Sample" control row exists (writing the file
 * back if one was added), re-read, then build each list. Callers query and edit the in-memory
 * lists, and Save copies the controls, pages and cartridges back into the data set tables before
 * writing the XML. The file also holds the acronym comparer used for sorting and the data
 * reduction group and item classes.
 */
using System;

namespace Apex.Extensibility
{
    #region Control Items

    [Serializable]
    public class ApplicationSettings
    {
      #region Member Field(s)

      /// <summary>
      /// Typed data set that mirrors the XML file; every Load method reads from it and every
      /// ToDataSet method rebuilds its tables.
      /// </summary>
      private Nordanix.Controls.ApplicationSettingsDataSet _dsApp = new Nordanix.Controls.ApplicationSettingsDataSet();
      private string _appName;
      private bool _rowAdded;
      private bool _dataChanged;
      /// <summary>
      /// In-memory controls list; it is the source of truth once loaded, and ControlsToDataSet
      /// replaces the Controls table with its contents on save.
      /// </summary>
      private System.Collections.Generic.List<ApplicationControl> _wellIdentifier;
      private ApplicationPage[] _pages;
      /// <summary>
      /// Each Size holds one cartridge rule, with Width as the cartridge type and Height as its
      /// version; -1 acts as a wildcard in IsCartridgeAllowed.
      /// </summary>
      private System.Collections.Generic.List<System.Drawing.Size> _allowedCarts = new System.Collections.Generic.List<System.Drawing.Size>();
      private System.Collections.Generic.List<ApplicationDataReductionGroup> _reductions;

      #endregion

      #region Constructor(s)

      public ApplicationSettings(string appName)
      {
        // The field holds the full file path, not the bare name; for example, "Assay" becomes the
        // template directory followed by "Assay.XML". ApplicationName returns this path.
        _appName = Nordanix.ResourceReader.DirectoryLookup.GetTemplateDir + appName + ".XML";
        ReadAppSettings();
        // DataChanged only latches upward, so once true it stays true for the life of the object.
        this.DataChanged = AddControlTable();
        if (DataChanged)
        {
          // Clearing first keeps the second read from merging the file's rows on top of rows
          // already loaded.
          _dsApp.Clear();
          ReadAppSettings(); // Update the DataSet after the new comntrols added
        }
        // The lists are built only after the final read, so they reflect the file including any
        // added Sample row.
        LoadWellIdentifier();
        LoadPages();
        LoadAllowedCartridges();

        LoadDataReductions();
      }

      private void LoadDataReductions()
      {
        // With no DataReductionPool table, _reductions stays null, and DataReductionGroup would
        // then fail when it enumerates.
        if (_dsApp.DataReductionPool == null) return;

        _reductions = new System.Collections.Generic.List<ApplicationDataReductionGroup>();
        foreach (Nordanix.Controls.ApplicationSettingsDataSet.DataReductionPoolRow red in _dsApp.DataReductionPool.Rows)
        {
          var dg = new ApplicationDataReductionGroup(red.Name);
          foreach (Nordanix.Controls.ApplicationSettingsDataSet.DataReductionRow r in red.GetDataReductionRows())
          {
            // Each call creates a new ApplicationDataReduction, and that class defines no Equals,
            // so the Contains check in AddReduction compares references and rows with repeated
            // names are all kept.
            dg.AddReduction(r.Name, r.TypeName);
          }
          _reductions.Add(dg);
        }
      }

      #endregion Constructor(s)

      

      #region Public Method(s)

      /// <summary>
      /// Returns false and traces the message if copying to the data set or writing the XML throws;
      /// the file is written to the same path it was read from.
      /// </summary>
      public bool Save()
      {
        try
        {
          this.DataToDataSet();
          _dsApp.WriteXml(_appName);
          return true;
        }
        catch (System.Exception ex)
        {
          System.Diagnostics.Trace.WriteLine("ApplicationSettings: Save: " + ex.Message);
        }
        return false;
      }


      public string ApplicationName { get { return _appName; } }
      public ApplicationControl WellIdentifier(string typeName)
      {
        // First control whose TypeName matches exactly and case-sensitively; null if none.
        // WellIdentifierFromTypeName below does the same.
        foreach (ApplicationControl w in WellIdentifiers)
        {
          if (w.TypeName == typeName) return w;
        }
        return null;
      }
      public ApplicationControl WellIdentifierFromAlias(string Alias)
      {
        foreach (ApplicationControl w in WellIdentifiers)
        {
          if (w.Alias == Alias) return w;
        }
        return null;
      }

      public ApplicationControl WellIdentifierFromAcronym(string Acronym)
      {
        foreach (ApplicationControl w in WellIdentifiers)
        {
          if (w.Acronym == Acronym) return w;
        }
        return null;
      }

      public ApplicationControl WellIdentifierFromTypeName(string typeName)
      {
        foreach (ApplicationControl w in WellIdentifiers)
        {
          if (w.TypeName == typeName) return w;
        }
        return null;
      }

      public ApplicationPage[] Pages
      {
        get
        {
          if (_pages != null) return _pages;
          return null;
        }
      }

      /// <summary>
      /// Matches the name case-insensitively through ToLower; when nothing matches it returns a new
      /// default ApplicationPage instead of null.
      /// </summary>
      public ApplicationPage Page(string name)
      {
        foreach (var page in this.Pages)
        {
          if (page.Name.ToLower() == name.ToLower()) return page;
        }
        return new ApplicationPage();
      }

      public System.Collections.Generic.List<ApplicationDataReductionGroup> DataReductionGroups
      {
        get
        {
          return _reductions;
        }
      }

      /// <summary>
      /// Case-insensitive match on the group name; returns null when no group matches.
      /// </summary>
      public ApplicationDataReductionGroup DataReductionGroup(string name)
      {
        foreach (ApplicationDataReductionGroup item in _reductions)
        {
          if (item.Name.ToLower() == name.ToLower()) return item;
        }
        return null;
      }

      /// <summary>
      /// Expects "type version" separated by a single space, e.g. "3 2" checks (3, 2). Parse errors
      /// are swallowed, so any part not yet parsed stays 0: "3" throws on s[1] and checks (3, 0),
      /// and "x 2" checks (0, 0).
      /// </summary>
      public bool IsCartridgeAllowed(string codedName)
      {
        int major = 0, minor = 0;
        try
        {
          string[] s = codedName.Split(' ');
          major = int.Parse(s[0]);
          minor = int.Parse(s[1]);
        }
        catch { }
        return IsCartridgeAllowed(major, minor);
      }

      /// <summary>
      /// Determines if a cartridge is compatible with the current
      /// execution template.
      /// </summary>
      /// <param name="type">Called CartType by Apex.</param>
      /// <param name="version">Called CartVersion by Apex.</param>
      /// <returns>true if cartridge is compatible.</returns>
      public bool IsCartridgeAllowed(int type, int version)
      {
        // Any one matching rule allows the cartridge. For rules [(5, -1)], (5, 7) is allowed
        // through the version wildcard and (6, 7) is not; a (-1, -1) rule allows everything, and
        // an empty list allows nothing.
        foreach (var cart in _allowedCarts)
        {
          if (cart.Width == type && cart.Height == version) return true;
          if (cart.Width == -1 && cart.Height == -1) return true;
          if (cart.Width == type && cart.Height == -1) return true;
        }
        return false;
      }

      public ApplicationControl[] WellIdentifiers
      {
        get
        {
          // Loads lazily; each call returns a new array, so changing the array does not change the
          // list.
          if (_wellIdentifier == null) LoadWellIdentifier();
          return _wellIdentifier.ToArray();
        }
      }

      public ApplicationControl[] WellIdentifiersSorted
      {
        get
        {
          if (_wellIdentifier == null) LoadWellIdentifier();
          // Sorts the underlying list in place by acronym, so later WellIdentifiers calls and the
          // saved row order also come out sorted.
          _wellIdentifier.Sort(new ApplicationControlItemComparer());
          return _wellIdentifier.ToArray();
        }
      }
      #endregion Public Method(s)

      #region Private method(s)

      /// <summary>
      /// Rebuilds the controls, pages and allowed cartridges tables from the in-memory lists; Save
      /// calls this just before writing the file.
      /// </summary>
      private void DataToDataSet()
      {
        this.ControlsToDataSet();
        this.PagesToDataSet();
        this.CartridgesToDataSet();
      }

      private void ControlsToDataSet()
      {
        // Existing rows are discarded, so controls removed through RemoveControl disappear from
        // the file on save.
        _dsApp.Controls.Rows.Clear();
        foreach (var wI in WellIdentifiers)
        {
          var cR = _dsApp.Controls.NewControlsRow();
          cR.Alias = wI.Alias;
          cR.Acronym = wI.Acronym;
          cR.Type = (int)wI.Type;
          cR.TypeName = wI.TypeName;
          cR.Color = wI.Color.Name;
          cR.MaxNumber = wI.MaxNumbers;
          cR.OnMultiFix = wI.OnMultiFix;
          cR.OnMultiLayout = wI.OnMultiLayout;
          cR.AdvancedControl = wI.AdvancedControl;
          cR.AdvancedGroup = wI.AdvancedGroup;
          _dsApp.Controls.Rows.Add(cR);
          // Accepting changes after each add leaves every rebuilt row in the Unchanged state.
          _dsApp.Controls.AcceptChanges();
        }
      }

      private void PagesToDataSet()
      {
        // Step data rows are cleared before the page rows they point to.
        _dsApp.StepData.Clear();
        _dsApp.Pages.Rows.Clear();

        foreach (var p in Pages)
        {
          var row = _dsApp.Pages.NewPagesRow();
          row.Name = p.Name;
          row.Enabled = p.Enabled;
          row.VisibleOnEdit = p.VisibleOnEdit;
          row.VisibleOnRun = p.VisibleOnRun;
          row.Selectable = p.Selectable;
          row.Order = p.Order;
          row.VisibleEditOnRun = p.VisibleEditOnRun;

          _dsApp.Pages.Rows.Add(row);
          _dsApp.Pages.AcceptChanges();
          foreach (StepData d in p.InputDatas)
          {
            // Only step data with Removeable false is written; removable entries are left out of
            // the file.
            if (!d.Removeable)
            {
              var idata = _dsApp.StepData.NewStepDataRow();
              // Links the step data row to its page through the page row's Index value, read after
              // the page row has been added to the table.
              idata.ID_Index = row.Index;
              idata.Alias = d.Alias;
              idata.DataName = d.Name;
              idata.DataType = d.Type.ToString();
              idata.Enabled = d.Enabled;
              idata.Input = true;
              idata.Removeable = d.Removeable;
              _dsApp.StepData.Rows.Add(idata);
              _dsApp.StepData.AcceptChanges();
            }
          }

          foreach (StepData d in p.OutputDatas)
          {
            if (!d.Removeable)
            {
              var odata = _dsApp.StepData.NewStepDataRow();
              odata.ID_Index = row.Index;
              odata.Alias = d.Alias;
              odata.DataName = d.Name;
              odata.DataType = d.Type.ToString();
              // Output step data is always saved with Enabled false, whatever its in-memory value.
              odata.Enabled = false;
              odata.Input = false;
              odata.Removeable = d.Removeable;
              _dsApp.StepData.Rows.Add(odata);
              _dsApp.StepData.AcceptChanges();
            }
          }
        }
      }

      private void CartridgesToDataSet()
      {
        _dsApp.AllowedCartridges.Rows.Clear();
        foreach (var cart in _allowedCarts)
        {
          var row = _dsApp.AllowedCartridges.NewAllowedCartridgesRow();
          // Width is saved as CartType and Height as CartVersion, the reverse of
          // LoadAllowedCartridges.
          row.CartType = cart.Width;
          row.CartVersion = cart.Height;
          _dsApp.AllowedCartridges.Rows.Add(row);
        }
        _dsApp.AllowedCartridges.AcceptChanges();
      }

      private void LoadAllowedCartridges()
      {
        if (_dsApp.AllowedCartridges == null) return;
        _allowedCarts = new System.Collections.Generic.List<System.Drawing.Size>();
        foreach (Nordanix.Controls.ApplicationSettingsDataSet.AllowedCartridgesRow row in _dsApp.AllowedCartridges.Rows)
        {
          _allowedCarts.Add(new System.Drawing.Size(row.CartType, row.CartVersion));
        }
      }

      private void LoadPages()
      {
        if (_dsApp.Pages == null) return;
        int cnt = 0;
        // The array is sized to the row count; a row whose construction throws is traced and
        // skipped, and cnt is not advanced for it.
        _pages = new ApplicationPage[_dsApp.Pages.Rows.Count];
        foreach (Nordanix.Controls.ApplicationSettingsDataSet.PagesRow row in _dsApp.Pages.Rows)
        {
          try
          {
            _pages[cnt] = new ApplicationPage(row.Name, row.Enabled, row.VisibleOnEdit, row.VisibleOnRun, row.Order, row.Selectable, row.VisibleEditOnRun);
            // Each page's step data is attached right after the page is created.
            this.LoadInOutData(row, _pages[cnt]);
            cnt++;
          }
          catch(Exception ex)
          {
            System.Diagnostics.Trace.WriteLine("ApplicationSettings: LoadPages: " + ex.Message);
          }
        }
      }

      private void LoadInOutData(Nordanix.Controls.ApplicationSettingsDataSet.PagesRow row, ApplicationPage page)
      {
        // Takes the Pages table's first child relation as the link from a page to its StepData
        // rows, and Input chooses which list each row goes to.
        foreach (Nordanix.Controls.ApplicationSettingsDataSet.StepDataRow r in row.GetChildRows(row.Table.ChildRelations[0]))
        {
          try
          {
            // A null Removeable column is treated as false.
            if (r.Input)
              page.InputDatas.Add(new StepData(r.DataName, r.DataType, r.Alias, (r.IsRemoveableNull() ? false : r.Removeable)));
            else
              page.OutputDatas.Add(new StepData(r.DataName, r.DataType, r.Alias, (r.IsRemoveableNull() ? false : r.Removeable)));
          }
          catch(Exception ex)
          {
            System.Diagnostics.Trace.WriteLine("ApplicationSettings: LoadInOutData: " + ex.Message);
          }
        }
      }

      private void LoadWellIdentifier()
      {
        if (_dsApp.Controls == null) return;
        _wellIdentifier = new System.Collections.Generic.List<ApplicationControl>();
        bool blankFlag = false;
        foreach (Nordanix.Controls.ApplicationSettingsDataSet.ControlsRow row in _dsApp.Controls.Rows)
        {
          try
          {
            // Null optional columns are filled with defaults in the data set row itself before the
            // control is built from it.
            if (row.IsOnMultiFixNull()) row.OnMultiFix = false;
            if (row.IsOnMultiLayoutNull()) row.OnMultiLayout = false;
            if (row.IsAdvancedControlNull()) row.AdvancedControl = false;
            if (row.IsAdvancedGroupNull()) row.AdvancedGroup = string.Empty;
            _wellIdentifier.Add(new ApplicationControl(row.TypeName, row.Acronym, row.Alias, row.Color, row.Type, row.MaxNumber, row.OnMultiLayout, row.OnMultiFix, row.AdvancedControl, row.AdvancedGroup));
            // Records whether the file already defines a control with alias "B".
            if (row.Alias == "B") blankFlag = true;
          }
          catch (Exception ex)
          {
            System.Diagnostics.Trace.WriteLine("ApplicationSettings: LoadWellIdentifier: " + ex.Message);
          }
        }

        try
        {
          // When no such row was seen, a default blank control is appended to the in-memory list
          // only; it reaches the file on the next Save.
          if (blankFlag == false)
            _wellIdentifier.Add(new ApplicationControl("B", "B", "Blank", "LightCyan", 2, 99999, false, false, false, ""));
        }
        catch { }
      }

      private bool RowAdded
      {
        get { return _rowAdded; }
        // Latching setter: once true, assigning false is ignored, which is why AddControlTable
        // resets the field directly.
        set { if (!_rowAdded) _rowAdded = value; }
      }

      private bool DataChanged
      {
        get { return _dataChanged; }
        set { if (!_dataChanged) _dataChanged = value; }
      }

      private bool AddControlTable()
      {
        _rowAdded = false;
        // Ensures a Sample control with type name "S" exists in the Controls table; an existing
        // row with the same type name and category prevents a duplicate.
        RowAdded = AddControlRow("S", "S", System.Drawing.Color.LightGray, Apex.Extensibility.Layouts.IdentifierCategories.Sample, "Sample", 0, false, false, false, string.Empty);
        if (RowAdded)
        {
          // A newly added row is committed and written straight to the file, so the template is
          // updated even if Save is never called.
          _dsApp.AcceptChanges();
          _dsApp.WriteXml(_appName);
          return true;
        }
        return false;
      }

      /// <summary>
      /// Returns true when a row with the same type name and category already exists. Otherwise it
      /// rewrites alias and acronym by ref into forms not yet used in the Controls table, and
      /// callers then use those changed values. The check looks only at data set rows, not at
      /// controls added in memory since loading.
      /// </summary>
      private bool ControlRowExists(string typeName, ref string acronym, System.Drawing.Color color, Apex.Extensibility.Layouts.IdentifierCategories ctrlType, ref string alias)
      {

        foreach (Nordanix.Controls.ApplicationSettingsDataSet.ControlsRow row in _dsApp.Controls.Rows)
        {
          int c = (int)ctrlType;
          if (row.TypeName == typeName && row.Type == c) return true;
        }
        // Check for uniquenes in acronym and name
        alias = CheckIfExists(alias, _dsApp.Controls, _dsApp.Controls.AliasColumn, false);
        acronym = CheckIfExists(acronym, _dsApp.Controls, _dsApp.Controls.AcronymColumn, true);
        return false;
      }

      /// <summary>
      /// Appends a growing suffix to the original name until no row's column value equals it,
      /// comparing by exact string. Numbers are used for aliases ("Sample" → "Sample1" →
      /// "Sample2"), and letters for acronyms, where suffix + 64 maps 1 to 'A', so "S" → "SA", then
      /// "SB" if "SA" is also taken.
      /// </summary>
      private string CheckIfExists(string name, System.Data.DataTable dt, System.Data.DataColumn col, bool AddNumber)
      {
        int suffix = 1;
        string actName = name;
        bool found;
        do
        {
          found = false;
          foreach (System.Data.DataRow r in dt.Rows)
          {
            if (r[col].ToString() == actName)
            {
              if (AddNumber)
                actName = name + Convert.ToChar(suffix++ + 64);
              else
                actName = name + suffix++;
              found = true;
              break;
            }
          }
        } while (found);
        return actName;
      }

      /// <summary>
      /// Removes from the in-memory list only; the row leaves the file when Save rebuilds the
      /// Controls table.
      /// </summary>
      public void RemoveControl(ApplicationControl ctrl)
      {
        if (_wellIdentifier.Contains(ctrl))
        {
          _wellIdentifier.Remove(ctrl);
        }
      }

      /// <summary>
      /// Adds to the in-memory list with alias and acronym possibly made unique by
      /// ControlRowExists; returns false without adding when the type name and category already
      /// exist as a row.
      /// </summary>
      public bool AddControl(string typeName, string acronym, System.Drawing.Color color, Apex.Extensibility.Layouts.IdentifierCategories ctrlType, string alias, int maxCount, bool onMultiLayout, bool onMultiFix, bool advanced, string advGroup)
      {
        if (ControlRowExists(typeName, ref acronym, color, ctrlType, ref alias))
        {
          return false;
        }
        _wellIdentifier.Add(new ApplicationControl(typeName, acronym, alias, color.Name, (int)ctrlType, maxCount, onMultiLayout, onMultiFix, advanced, advGroup));
        return true;
      }

      /// <summary>
      /// Same check as AddControl, but adds the row directly to the Controls table instead of the
      /// in-memory list.
      /// </summary>
      private bool AddControlRow(string typeName, string acronym, System.Drawing.Color color, Apex.Extensibility.Layouts.IdentifierCategories ctrlType, string alias, int maxCount, bool onMultiLayout, bool onMultiFix, bool advanced, string advGroup)
      {
        if (ControlRowExists(typeName, ref acronym, color, ctrlType, ref alias))
        {
          return false;
        }
        _dsApp.Controls.AddControlsRow(typeName, acronym, color.Name, (int)ctrlType, alias, maxCount, onMultiLayout, onMultiFix, advanced, advGroup);
        return true;
      }

      private bool ReadAppSettings()
      {
        // A missing file leaves the data set as it is and returns false; read errors are traced
        // and also return false.
        if (System.IO.File.Exists(_appName) == false) return false;
        try
        {
          // ReadXml merges into the existing data set, so the constructor clears it before
          // reading again after AddControlTable.
          _dsApp.ReadXml(_appName);
          return true;
        }
        catch (System.Exception ex)
        {
          System.Diagnostics.Trace.WriteLine("AnalysisApplication: ReadAppSettings: Can´t read " + _appName + " - " + ex.Message);
        }
        return false;
      }

      #endregion Private method(s)
    }

    /// <summary>
    /// Orders controls by acronym with String.Compare, which is culture-sensitive and sorts null
    /// before any string.
    /// </summary>
    class ApplicationControlItemComparer : System.Collections.Generic.IComparer<ApplicationControl>
    {
      public int Compare(ApplicationControl x, ApplicationControl y)
      {
        return String.Compare(x.Acronym, y.Acronym);
      }
    }



    /// <summary>
    /// Named set of data reductions, built from one DataReductionPool row and its child rows.
    /// </summary>
    [Serializable]
    public class ApplicationDataReductionGroup
    {
      private string _name;
      private System.Collections.Generic.List<ApplicationDataReduction> _r = new System.Collections.Generic.List<ApplicationDataReduction>();

      public ApplicationDataReductionGroup(string name)
      {
        _name = name;
      }


      public string Name { get { return _name; } }

      public bool AddReduction(string name, string typename)
      {
        return this.AddReduction(new ApplicationDataReduction(name, typename));
      }

      /// <summary>
      /// Returns false without adding when this same instance is already in the list.
      /// </summary>
      public bool AddReduction(ApplicationDataReduction reduction)
      {
        if (!_r.Contains(reduction))
        {
          _r.Add(reduction);
          return true;
        }
        return false;
      }

      /// <summary>
      /// Returns the live list, so callers' changes affect the group directly.
      /// </summary>
      public System.Collections.Generic.List<ApplicationDataReduction> Reductions { get { return _r; } }

      /// <summary>
      /// Case-insensitive lookup by name; null when not found.
      /// </summary>
      public ApplicationDataReduction Reduction(string name)
      {
        foreach (var red in _r)
        {
          if (red.Name.ToLower() == name.ToLower()) return red;
        }
        return null;
      }
    }



    /// <summary>
    /// Holds a named data reduction with its type name, units and data name; the shorter
    /// constructors chain to the four-argument one with default units and data name.
    /// </summary>
    [Serializable]
    public class ApplicationDataReduction
    {
      public ApplicationDataReduction(string name, string typeName)
        : this(name, typeName, "")
      {
      }
      public ApplicationDataReduction(string name, string typeName, string unitName)
        : this(name, typeName, unitName, "")
      {

      }

      private string _name;
      private string _typeName;
      private string _units = "";
      private string _dataName = "";

      public ApplicationDataReduction(string name, string typeName, string unitName, string dataName)
      {
        _name = name;
        _typeName = typeName;
        _units = unitName;
        _dataName = dataName;
      }

      public string Name { get { return _name; } set { _name = value; } }
      public string TypeName { get { return _typeName; } set { _typeName = value; } }
      public string Units { get { return _units; } set { _units = value; } }
      public string NameOfData { get { return _dataName; } set { _dataName = value; } }
    }
}
#endregion Control

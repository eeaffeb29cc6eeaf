using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

using Nordanix.Controls;
using Nordanix.Analysis;
using static Nordanix.ResourceReader.Resources;

namespace Apex.Extensibility.Layouts
{
  /// <summary>
  /// Represents the plate map in the method runs.
  /// </summary>
  [Serializable()]
  public class WellIdentifierMap : IEnumerable
  {
    /// <summary>
    /// Wells are stored 1-based: row and column 0 of this array are never filled by the fill
    /// methods, which add 1 to the 0-based selection indices of Platemap.
    /// </summary>
    WellIdentifier[,] _mwells;
    int _rows, _cols;
    BlankValidity _bval = BlankValidity.Plate;

    public WellIdentifierMap(int rows, int cols)
    {
      // Sized one larger in each dimension so that positions 1..rows and 1..cols are valid
      // indices; a 8x12 plate allocates a 9x13 array.
      _mwells = new WellIdentifier[rows + 1, cols + 1];
      _rows = rows;
      _cols = cols;
    }

    /// <summary>
    /// Clears  the map.
    /// </summary>
    public void Clear()
    {
      // Drops every well by replacing the array; BlankValidity and the dimensions are kept.
      _mwells = new WellIdentifier[_rows + 1, _cols + 1];
    }

    /// <summary>
    /// Gets  the number of rows in this map.
    /// </summary>
    public int Rows
    {
      get { return _rows; }
    }
    /// <summary>
    /// Gets  the number of columns in this map.
    /// </summary>
    public int Columns
    {
      get { return _cols; }
    }

    /// <summary>
    /// Gets or sets a well at teh specified position.
    /// </summary>
    public WellIdentifier this[int row, int column]
    {
      get
      {
        // Only indices past the upper bound return null; a negative row or column still throws
        // IndexOutOfRangeException.
        if (row >= _mwells.GetLength(0))
        {
          return null;
        }
        else if (column >= _mwells.GetLength(1))
        {
          return null;
        }
        return _mwells[row, column];
      }
      set
      {
        // Setting goes through SafeAddRemoveWell so replicate lists stay in step; assigning null
        // removes the well.
        SafeAddRemoveWell(row, column, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has a sample id.
    /// </summary>
    /// <value>
    ///		<c>true</c> if this instance has a sample id; otherwise, <c>false</c>.
    /// </value>
    public bool HasSID
    {
      get
      {
        foreach (WellIdentifier i in _mwells)
        {
          if (i != null)
          {
            if (!string.IsNullOrEmpty(i.SID)) return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Method checks if a row-column possition is taken.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <returns>True if a well with this position exists.</returns>
    public bool IsUsed(int row, int col)
    {
      // No bounds check here, unlike the indexer: a position outside the array throws.
      if (_mwells[row, col] != null) return true;
      return false;
    }
    public bool HasDilution()
    {
      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          // Both 0 and 1 count as undiluted, so a well with an unset factor does not make the map
          // report dilutions.
          if (i.DilutionFactor != 0 && i.DilutionFactor != 1)
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Method checks if there are blank wells.
    /// </summary>
    /// <returns>True if there are any blank wells.</returns>
    public bool HasBlanks()
    {
      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          if (i.Category == IdentifierCategories.Blank) return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Gets or sets the blank validity setting.
    /// </summary>
    /// <value>The blank validity setting.</value>
    public BlankValidity BlankValidity
    {
      get { return _bval; }
      set
      {
        // Blanks are rebuilt before the new value is stored, so ReAssingBlanks works from its
        // argument rather than the field.
        ReAssingBlanks(value);
        _bval = value;
      }
    }

    /// <summary>
    /// Detects if there are replicates in this method plate map.
    /// </summary>
    /// <returns>True if there are any replicates.</returns>
    public bool HasReplicates()
    {
      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          // Blanks are excluded because every blank shares the same name under plate validity and
          // would always look replicated.
          if (i.Category != IdentifierCategories.Blank &&
              GetReplicate(i.ToString()).Replicates.Count > 1)
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Detects if there are replicates on this type.
    /// </summary>
    /// <param name="typeName">Name of the type.</param>
    /// <returns>True if there are replicates.</returns>
    public bool HasReplicates(string typeName)
    {
      WellIdentifierCollection aa = GetWells(typeName);

      foreach (WellIdentifier i in aa)
      {
        if (i != null)
        {
          if (GetReplicate(i.ToString()).Replicates.Count > 1) return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Gets the count of the wells.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
      get { return GetCount(); }
    }

    /// <summary>
    /// Adds the specified row.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="type">The type.</param>
    /// <param name="id">The id.</param>
    public void Add(int row, int col, string type, int id)
    {
      Add(row, col, type, id, string.Empty);
    }

    /// <summary>
    /// Adds the specified row.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="type">The type.</param>
    /// <param name="id">The id.</param>
    /// <param name="sid">The sid.</param>
    public void Add(int row, int col, string type, int id, string sid)
    {
      Add(row, col, type, id, sid, 1);
    }

    /// <summary>
    /// Method adds a new well to the plate map.
    /// </summary>
    /// <param name="row">The row position.</param>
    /// <param name="col">The column position.</param>
    /// <param name="type">The type of the well.</param>
    /// <param name="id">The id of the well.</param>
    /// <param name="sid">The sample ID.</param>
    /// <param name="dilFactor">The dilution factor.</param>
    public void Add(int row, int col, string type, int id, string sid, int dilFactor)
    {
      // The well is placed first and then given SID and factor; SafeAddRemoveWell only sets Row,
      // Column and the replicate link.
      WellIdentifier res = WellIdentifier.CreateWellIdentifier(type, id);
      SafeAddRemoveWell(row, col, res);
      res.SID = sid;
      res.DilutionFactor = dilFactor;
    }

    /// <summary>
    /// Method adds a well copy to the plate map.
    /// </summary>
    /// <param name="wi">The well to be copied.</param>
    public void Add(WellIdentifier wi)
    {
      // A new identifier is built rather than storing wi itself, so the map never shares the
      // caller's instance or its replicate list.
      WellIdentifier w = WellIdentifier.CreateWellIdentifier(wi.IdentifierType, wi.ID);
      SafeAddRemoveWell(wi.Row, wi.Column, w);
      w.SID = wi.SID;
      w.DilutionFactor = wi.DilutionFactor;
      w.Status = wi.Status;
    }

    /// <summary>
    /// Method removes a well on the specified position.
    /// </summary>
    /// <param name="row">The row position.</param>
    /// <param name="col">The column position.</param>
    public void Remove(int row, int col)
    {
      SafeAddRemoveWell(row, col, null);
    }

    /// <summary>
    /// Method adds a group of wells.
    /// </summary>
    /// <param name="grid">Platemap with selections.</param>
    /// <param name="type">The type of wells.</param>
    /// <param name="horzfill">Fill horisontaly.</param>
    /// <param name="id">The ID od first well in the type.</param>
    public void AddGroup(Platemap grid, string type, bool horzfill, int id)
    {
      // This overload fills with replicates equal to the selection size, so all selected wells
      // receive one ID; horizontal fill passes true for replicate direction and vertical passes
      // false.
      if (horzfill)
        FillWellsHorizontal(grid, type, id, grid.SelectedWells.Length, true);
      else
        FillWellsVertical(grid, type, id, grid.SelectedWells.Length, false);
    }

    /// <summary>
    /// Method adds a group of wells.
    /// </summary>
    /// <param name="grid">Platemap with selections.</param>
    /// <param name="type">The type of wells.</param>
    /// <param name="horzfill">Fill </param>
    /// <param name="startid">The ID of the first well.</param>
    /// <param name="replicates">The number of replicates.</param>
    /// <param name="horzreplicates">Should replicates fill horisonaly.</param>
    /// <param name="skipReplicates">Should replicates skip position.</param>
    public void AddGroup(Platemap grid, string type, bool horzfill, int startid, int replicates, bool horzreplicates, bool skipReplicates)
    {
      AddGroup(grid, type, horzfill, startid, replicates, horzreplicates, skipReplicates, 1, false);
    }

    /// <summary>
    /// Method adds a group of wells.
    /// </summary>
    /// <param name="grid">Platemap with selections.</param>
    /// <param name="type">The type of wells.</param>
    /// <param name="horzfill">Fill </param>
    /// <param name="startid">The ID of the first well.</param>
    /// <param name="replicates">The number of replicates.</param>
    /// <param name="horzreplicates">Should replicates fill horisonaly.</param>
    /// <param name="skipReplicates">Should replicates skip position.</param>
    /// <param name="minID">Min allowed ID</param>
    public void AddGroup(Platemap grid, string type, bool horzfill, int startid, int replicates, bool horzreplicates, bool skipReplicates, int minID, bool suppressException)
    {
      try
      {
        // Checked before any fill so nothing is written when the count is invalid.
        if (replicates < 1)
          throw new ArgumentException(Text.GetText("WellIdentifierMap_Number_of_replicates_can_not_be_zero"));
        // skipReplicates takes precedence over both horzfill and the replicate count.
        if (skipReplicates)
          FillWellsHorizontalNoRepl(grid, type, startid, minID);
        else if (horzfill)
          FillWellsHorizontal(grid, type, startid, replicates, horzreplicates, minID);
        else
          FillWellsVertical(grid, type, startid, replicates, horzreplicates, minID);
      }
      catch (Exception ex)
      {
        // Rethrowing as a plain Exception keeps only the message; the original type and stack
        // trace are lost. With suppressException, wells already placed before the failure stay in
        // the map.
        if (!suppressException)
          throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Method dilutes a group of wells.
    /// </summary>
    /// <param name="grid">Platemap with selections.</param>
    /// <param name="factor">The dilution factor for selected wells.</param>
    /// <param name="horzfill">Fill horizontaly.</param>
    /// <param name="increment">Should the factor increment from well to well.</param>
    /// <param name="power">Should the dilution factor be a power of factor when inc=true.</param>
    public void DiluteGroup(Platemap grid, double factor, bool horzfill, bool increment, bool power)
    {
      // The power argument is forwarded to both directions.
      if (horzfill)
        DiluteWellsHorizontal(grid, factor, increment, power);
      else
        DiluteWellsVertical(grid, factor, increment, power);
    }

    /// <summary>
    /// Returns all wells of the specified category.
    /// </summary>
    /// <param name="cat">The category.</param>
    /// <returns>All wells of the specified category.</returns>
    public WellIdentifierCollection GetWells(IdentifierCategories cat)
    {
      WellIdentifierCollection res = new WellIdentifierCollection(false);
      System.Collections.ArrayList aWNames = new System.Collections.ArrayList();

      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          // Only the first well per name is returned, so a replicate group appears once.
          if (i.Category == cat && !aWNames.Contains(i.Name))
          {
            res.Add(i);
            aWNames.Add(i.Name);
          }
        }
      }
      return res;
    }

    /// <summary>
    /// Returns all wells.
    /// </summary>
    /// <returns>All wells in the collection.</returns>
    public WellIdentifierCollection GetAllWells()
    {
      WellIdentifierCollection res = new WellIdentifierCollection(false);
      // addedWells is filled but not consulted; unlike GetWells, every replicate is returned.
      ArrayList addedWells = new ArrayList();


      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          res.Add(i);
          addedWells.Add(i.ToString());
        }
      }
      return res;
    }
    /// <summary>
    /// Returns all wells of the specified type.
    /// </summary>
    /// <param name="typeName">Name of the type.</param>
    /// <returns>All wells of the specified type.</returns>
    public WellIdentifierCollection GetAllWells(string typeName)
    {
      WellIdentifierCollection res = new WellIdentifierCollection(false);
      ArrayList addedWells = new ArrayList();


      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          if (i.IdentifierType == typeName)
          {
            res.Add(i);
            addedWells.Add(i.ToString());
          }
        }
      }
      return res;
    }

    /// <summary>
    /// Returns all wells of the specified category.
    /// </summary>
    /// <param name="cat">The category.</param>
    /// <returns>All wells of the specified category.</returns>
    public WellIdentifierCollection GetAllWells(IdentifierCategories cat)
    {
      WellIdentifierCollection res = new WellIdentifierCollection(false);
      ArrayList addedWells = new ArrayList();


      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          if (i.Category == cat)
          {
            res.Add(i);
            addedWells.Add(i.ToString());
          }
        }
      }
      return res;
    }

    /// <summary>
    /// Returns all wells of the specified type.
    /// </summary>
    /// <param name="typeName">Name of the type.</param>
    /// <returns>All wells of the specified type.</returns>
    public WellIdentifierCollection GetWells(string typeName)
    {
      WellIdentifierCollection res = new WellIdentifierCollection(false);
      ArrayList addedWells = new ArrayList();


      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          if (i.IdentifierType == typeName && !addedWells.Contains(i.Name))
          {
            res.Add(i);
            addedWells.Add(i.Name);
          }
        }
      }
      return res;
    }

    /// <summary>
    /// Rebuilds all blanks for the given validity: remove every blank, re-add each with the number
    /// matching the row, column or 1, then link non-blank wells to each distinct blank, then carry
    /// over Rejected status.
    /// </summary>
    void ReAssingBlanks(BlankValidity value)
    {
      WellIdentifierCollection wiAll = GetAllWells(IdentifierCategories.Blank);
      // With no blanks nothing changes, so wells keep no blank links.
      if (wiAll.Count == 0) return; //No blanks defined
      foreach (WellIdentifier wi in wiAll)
        SafeAddRemoveWell(wi.Row, wi.Column, null);

      foreach (WellIdentifier wi in wiAll)
      {
        if (value == BlankValidity.Column)
          SafeAddRemoveWell(wi.Row, wi.Column, new Blank(wi.Column));
        else if (value == BlankValidity.Row)
          SafeAddRemoveWell(wi.Row, wi.Column, new Blank(wi.Row));
        else
          SafeAddRemoveWell(wi.Row, wi.Column, new Blank(1));
      }


      // GetWells returns one blank per name, so each group's BlankedWells is filled once, on the
      // group's first well.
      foreach (WellIdentifier wi in GetWells(IdentifierCategories.Blank))
      {
        switch (value)
        {
          case BlankValidity.Row:
            // Walks 1.._cols because the array is 1-based; index 0 is skipped.
            for (int xx = 1; xx <= _cols; xx++)
            {
              if (_mwells[wi.Row, xx] != null)
                if (_mwells[wi.Row, xx].Category != IdentifierCategories.Blank)
                  ((Blank)wi).BlankedWells.Add(_mwells[wi.Row, xx]);
            }
            break;
          case BlankValidity.Column:
            for (int xx = 1; xx <= _rows; xx++)
            {
              if (_mwells[xx, wi.Column] != null)
                if (_mwells[xx, wi.Column].Category != IdentifierCategories.Blank)
                  ((Blank)wi).BlankedWells.Add(_mwells[xx, wi.Column]);
            }
            break;
          case BlankValidity.Plate:
          default:
            for (int xx = 1; xx <= _rows; xx++)
            {
              for (int yy = 1; yy <= _cols; yy++)
              {
                if (_mwells[xx, yy] != null)
                  if (_mwells[xx, yy].Category != IdentifierCategories.Blank)
                    ((Blank)wi).BlankedWells.Add(_mwells[xx, yy]);
              }
            }
            break;
        }
      }

      // Status is read from the removed instances in wiAll; a rejected blank keeps that state on
      // its replacement at the same position.
      foreach (WellIdentifier wi in wiAll)
      {
        if (_mwells[wi.Row, wi.Column] != null)
          if (_mwells[wi.Row, wi.Column].Category == IdentifierCategories.Blank)
            if (wi.Status == AnalysisStatus.Rejected)
              _mwells[wi.Row, wi.Column].Status = AnalysisStatus.Rejected;
      }

    }

    void FillWellsHorizontalNoRepl(Platemap grid, string type, int startid)
    {
      FillWellsHorizontalNoRepl(grid, type, startid, 1);
    }

    /// <summary>
    /// Numbers each selected well with its own ID, row by row, taking the next free ID at or above
    /// minID once the start ID is used or taken.
    /// </summary>
    void FillWellsHorizontalNoRepl(Platemap grid, string type, int startid, int minID)
    {
      int acno = startid;
      Platemap selw = new Platemap(grid);
      for (int i = 0; i < _rows; i++)
      {
        for (int j = 0; j < _cols; j++)
        {
          if (selw[i, j])
          {
            // acno differs from startid only after the first placement, so later wells always look
            // up the next free ID.
            if (acno != startid)
            {
              acno = GetNextLegalID(WellIdentifier.GetAliasFromType(type), minID);
            }
            else
            {
              if (Contains(WellIdentifier.CreateAcronimID(type, acno)))
                acno = GetNextLegalID(WellIdentifier.GetAliasFromType(type), minID);  //Replace the startID if taken
            }

            int legalSample = GetMaxLegalIDHlp(type);
            // Throws if no free ID remains: GetNextLegalID returns the maximum itself when all are
            // taken, and that ID is then found in the map.
            if (acno > legalSample || Contains(WellIdentifier.CreateAcronimID(type, acno)))
              throw new ApplicationException(string.Format(Text.GetText("WellIdentifierMap_Maximum_id"), WellIdentifier.GetAliasFromType(type), legalSample));
            WellIdentifier w = WellIdentifier.CreateWellIdentifier(type, acno);
            SafeAddRemoveWell(i + 1, j + 1, w);
          }
        }
      }
    }


    void FillWellsHorizontal(Platemap grid, string type, int startid, int replicates, bool horzreplic)
    {
      FillWellsHorizontal(grid, type, startid, replicates, horzreplic, 1);
    }

    /// <summary>
    /// Rows are walked first; a selected well in a row either starts a vertical replicate block
    /// (when replicates run down the column) or takes the current ID until replicates copies are
    /// used.
    /// </summary>
    void FillWellsHorizontal(Platemap grid, string type, int startid, int replicates, bool horzreplic, int minID)
    {
      int acno = startid;
      int wID = startid;
      int repno = 1;
      // Works on a copy of the selection so cells claimed by a vertical block can be cleared
      // without touching the caller's grid.
      Platemap selw = new Platemap(grid);
      for (int i = 0; i < _rows; i++)
      {
        for (int j = 0; j < _cols; j++)
        {
          if (selw[i, j])
          {
            if ((repno == 1) && (replicates > 1) && !horzreplic)
            {
              // Ensures the replicates-1 cells below are selected and on the plate before anything
              // is written; otherwise throws.
              CheckIfPositionsAvalable(grid, i, j, (replicates - 1), false);

              while (repno <= replicates)
              {
                int legalSample = GetMaxLegalIDHlp(type);
                if (acno > legalSample)
                  throw new ApplicationException(string.Format(Text.GetText("WellIdentifierMap_Maximum_id"), WellIdentifier.GetAliasFromType(type), legalSample));

                WellIdentifier w = WellIdentifier.CreateWellIdentifier(type, acno);
                // i + repno covers rows i+1..i+replicates in 1-based map coordinates, directly
                // below the start cell.
                SafeAddRemoveWell(i + repno, j + 1, w);
                // Clearing the copied selection stops later rows from numbering these cells again.
                selw[i + repno - 1, j] = false;
                repno++;
              }
              repno = 1;
              acno++;
            }
            else
            {
              // repno counts uses of the current ID; with 3 replicates wells 1-3 get ID n and the
              // fourth moves to n+1 with repno reset to 2, since that well is the first copy.
              if (repno++ > replicates)
              {
                acno++;
                repno = 2;
              }

              int legalSample = GetMaxLegalIDHlp(type);
              if (acno > legalSample)
                throw new ApplicationException(string.Format(Text.GetText("WellIdentifierMap_Maximum_id"), WellIdentifier.GetAliasFromType(type), legalSample));
              WellIdentifier w = WellIdentifier.CreateWellIdentifier(type, acno);
              SafeAddRemoveWell(i + 1, j + 1, w);
            }
          }
        }
      }
    }

    void FillWellsVertical(Platemap grid, string type, int startid, int replicates, bool horzreplic)
    {
      FillWellsVertical(grid, type, startid, replicates, horzreplic, 1);
    }

    /// <summary>
    /// Mirror of FillWellsHorizontal walking columns first; blocks are laid out across the row when
    /// horzreplic is set.
    /// </summary>
    void FillWellsVertical(Platemap grid, string type, int startid, int replicates, bool horzreplic, int minID)
    {
      int acno = startid;
      int wID = startid;
      int repno = 1;
      Platemap selw = new Platemap(grid);
      for (int i = 0; i < _cols; i++)
      {
        for (int j = 0; j < _rows; j++)
        {
          if (selw[j, i])
          {
            if ((repno == 1) && (replicates > 1) && (horzreplic))
            {
              CheckIfPositionsAvalable(grid, j, i, (replicates - 1), horzreplic);
              while (repno <= replicates)
              {
                int legalSample = GetMaxLegalIDHlp(type);
                if (acno > legalSample)
                  throw new ApplicationException(string.Format(Text.GetText("WellIdentifierMap_Maximum_id"), WellIdentifier.GetAliasFromType(type), legalSample));
                WellIdentifier w = WellIdentifier.CreateWellIdentifier(type, acno);
                SafeAddRemoveWell(j + 1, i + repno, w);
                selw[j, i + repno - 1] = false;
                repno++;
              }
              repno = 1;
              // After a block the next ID is the first free one at or above the current, skipping
              // IDs already used in the map.
              acno = GetNextLegalID(WellIdentifier.GetAliasFromType(type), acno);
              // If the block's ID is still reported as free, advance anyway so the next block gets
              // a new ID.
              if (wID == acno) acno++;
              wID = acno;
            }
            else
            {
              if (repno++ > replicates)
              {
                acno++;
                repno = 2;
              }

              int legalSample = GetMaxLegalIDHlp(type);
              if (acno > legalSample)
                throw new ApplicationException(string.Format(Text.GetText("WellIdentifierMap_Maximum_id"), WellIdentifier.GetAliasFromType(type), legalSample));
              WellIdentifier w = WellIdentifier.CreateWellIdentifier(type, acno);
              SafeAddRemoveWell(j + 1, i + 1, w);
            }
          }
        }
      }
    }

    /// <summary>
    /// With increment, factors depend on the order of selected wells that exist: power gives
    /// factor^0, factor^1, ... so the first is 1 (factor 2 gives 1, 2, 4); otherwise factor,
    /// factor/2, factor/3.
    /// </summary>
    void DiluteWellsHorizontal(Platemap grid, double factor, bool increment, bool power)
    {
      int cc = 0;
      for (int i = 0; i < _rows; i++)
      {
        for (int j = 0; j < _cols; j++)
        {
          if (grid[i, j] && _mwells[i + 1, j + 1] != null)
          {
            // A single selected well always gets the plain factor. SelectedWells counts selected
            // cells, including empty ones, which are skipped without advancing cc.
            if (!increment || grid.SelectedWells.Length == 1)
              _mwells[i + 1, j + 1].DilutionFactor = factor;
            else
            {
              if (power)
                _mwells[i + 1, j + 1].DilutionFactor = Math.Pow(factor, cc++);
              else
                _mwells[i + 1, j + 1].DilutionFactor = factor / (1 + cc++);
            }
          }
        }
      }
    }

    void DiluteWellsVertical(Platemap grid, double factor, bool increment, bool power)
    {
      int cc = 0;
      for (int i = 0; i < _cols; i++)
      {
        for (int j = 0; j < _rows; j++)
        {
          if (grid[j, i] && _mwells[j + 1, i + 1] != null)
          {
            if (!increment || grid.SelectedWells.Length == 1)
              _mwells[j + 1, i + 1].DilutionFactor = factor;
            else
            {
              if (power)
                _mwells[j + 1, i + 1].DilutionFactor = Math.Pow(factor, cc++);
              else
                _mwells[j + 1, i + 1].DilutionFactor = factor / (1 + cc++);
            }
          }
        }
      }
    }

    /// <summary>
    /// r and c are 0-based selection indices, so a position is in range only while below grid.Rows
    /// or grid.Columns.
    /// </summary>
    void CheckIfPositionsAvalable(Platemap grid, int r, int c, int positions, bool horz)
    {
      for (int pos = 1; pos <= positions; pos++)
      {
        if (horz)
        {
          if (c + pos >= grid.Columns || !grid[r, c + pos])
            throw new ApplicationException(Text.GetText("WellIdentifierMap_Not_enough_positions_for_all_replicates"));
        }
        else
        {
          if (r + pos >= grid.Rows || !grid[r + pos, c])
            throw new ApplicationException(Text.GetText("WellIdentifierMap_Not_enough_positions_for_all_replicates"));

        }

      }
    }

    /// <summary>
    /// The single place where wells enter or leave the array; keeps each well's Replicates list
    /// consistent with its position.
    /// </summary>
    void SafeAddRemoveWell(int row, int col, WellIdentifier wi)
    {
      if (_mwells[row, col] != null)
      {
        // Detaches the old well from its replicate group before dropping it.
        _mwells[row, col].Replicates.Remove(_mwells[row, col]);
        _mwells[row, col] = null;
      }
      if (wi != null)
      {
        wi.Row = row;
        wi.Column = col;
        // Searched after the old well is removed and before wi is stored, so the lookup finds
        // another well with the same name, or none, in which case wi starts its own group.
        WellIdentifier aa = GetReplicate(wi.Name);
        if (aa != null)
          aa.Replicates.Add(wi);
        _mwells[row, col] = wi;
      }
    }

    /// <summary>
    /// Checks if an acromin id is already taken.
    /// </summary>
    /// <param name="acronymid">The acronym id.</param>
    public bool Contains(string acronymid)
    {
      return FindWithAcronymID(acronymid) != null;
    }

    /// <summary>
    /// Checks if a well identifier object already exists in the collection.
    /// </summary>
    /// <param name="wi">The well identifier.</param>
    public bool Contains(WellIdentifier wi)
    {
      return FindWithAcronymID(wi.ToString()) != null;
    }

    /// <summary>
    /// Gets the replicate.
    /// </summary>
    /// <param name="acronymid">The acronym id.</param>
    public WellIdentifier GetReplicate(string acronymid)
    {
      return FindWithAcronymID(acronymid);
    }

    /// <summary>
    /// Gets the next lowest ID used for selected category.
    /// </summary>
    /// <param name="cat">The identifiter category.</param>
    /// <returns>The next lowest ID used.</returns>
    public int GetMinIDOfCategory(IdentifierCategories cat)
    {
      // 99999 is a sentinel meaning no well seen; an empty category returns 0.
      int res = 99999;
      foreach (WellIdentifier i in GetWells(cat))
      {
        if (res > i.ID) res = i.ID;
      }
      if (res == 99999) res = 0;
      return res;
    }
    /// <summary>
    /// Gets the next highest ID used for selected category.
    /// </summary>
    /// <param name="cat">The identifiter category.</param>
    /// <returns>The next highest ID used.</returns>
    public int GetMaxIDOfCategory(IdentifierCategories cat)
    {
      int res = 0;
      foreach (WellIdentifier i in GetWells(cat))
      {
        if (res < i.ID) res = i.ID;
      }
      return res;
    }

    /// <summary>
    /// Returns the next unused identifier for selected category.
    /// </summary>
    /// <param name="alias">The category alias.</param>
    /// <returns>The next unused ID.</returns>
    public int GetNextLegalID(string alias)
    {
      return GetNextLegalID(alias, 1);
    }

    /// <summary>
    /// Returns the next unused identifier for selected category.
    /// </summary>
    /// <param name="alias">The category alias.</param>
    /// <returns>The next unused ID.</returns>
    public int GetNextLegalID(string alias, int minID)
    {
      string cat = WellIdentifier.GetTypeFromAlias(alias);
      int legalID = GetMaxLegalIDHlp(cat);
      // Returns the first unused ID from minID; if all are taken the loop ends and the maximum
      // legal ID is returned even though it is in use.
      for (int i = minID; i <= legalID; i++)
      {
        if (!Contains(WellIdentifier.CreateAcronimID(cat, i)))
        {
          legalID = i;
          break;
        }
      }
      return legalID;
    }

    /// <summary>
    /// Returns the maximum legal acronym id.
    /// </summary>
    /// <param name="alias">The wells category alias.</param>
    public int GetMaxLegalID(string alias)
    {
      return GetMaxLegalIDHlp(WellIdentifier.GetTypeFromAlias(alias));
    }

    private int GetMaxLegalIDHlp(string type)
    {
      int legalSample = WellIdentifier.GetMaxNumber(type);
      // GetMaxNumber of 0 is treated as no limit, capped at 9999.
      if (legalSample == 0) legalSample = 9999; //no limit
      return legalSample;
    }

    WellIdentifier FindWithAcronymID(string acid)
    {
      try
      {
        // An acronym ID that fails to parse yields null rather than an exception.
        WellIdentifier w = WellIdentifier.Parse(acid);
        foreach (WellIdentifier i in _mwells)
        {
          if (i != null)
          {
            if (i.IdentifierType == w.IdentifierType)
            {
              if (i.ID == w.ID) return i;
            }
          }
        }
      }
      catch (ArgumentException) { return null; }
      return null;
    }

    int GetCount()
    {
      int cc = 0;
      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          cc++;
        }
      }
      return cc;
    }

    #region IEnumerable Members

    /// <summary>
    /// Returns the enumerator for the collection.
    /// </summary>
    /// <returns>The collection enumerator.</returns>
    public IEnumerator GetEnumerator()
    {
      // Enumerates a snapshot, so the map can be changed while enumerating without invalidating
      // the enumerator.
      ArrayList sa = new ArrayList(GetCount());
      foreach (WellIdentifier i in _mwells)
      {
        if (i != null)
        {
          sa.Add(i);
        }
      }
      return sa.GetEnumerator();
    }

    #endregion
  }

  /// <summary>
  /// Orders by ID only; wells of different types with equal IDs compare as equal.
  /// </summary>
  internal class WellIdentidierItemComparer : IComparer<WellIdentifier>
  {
    public int Compare(WellIdentifier x, WellIdentifier y)
    {
      if (x.ID == y.ID)
        return 0;
      else if (x.ID < y.ID)
        return -1;
      else
        return 1;
    }
  }

}

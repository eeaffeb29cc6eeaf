/*
 * Drives a plate reader built on Fluoro whose optical cartridges sit in a top and a bottom carrier
 * (TopKeeper and BottomKeeper in V2Config). It turns detection methods into instrument command
 * fragments, picks a method controller for each method, and checks that the cartridges a method
 * depends on are installed where expected. Refresh sends "CC" and then "GPAR" over _conn to
 * rebuild the carrier contents, and most lookups here read the keepers filled by that call.
 * Connecting, locking and unlocking the plate transport, plate detection through "RP", and carrier
 * eject/load commands complete the instrument control. Many queries fall back to simulated or
 * default values when Connected is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Linq;
using Apex.Remoting;
using ComPort = Apex.Device.Communication.ComPort;
using Apex.Extensibility;
using Apex.Extensibility.Device;
using Apex.Extensibility.Layouts;
using Apex.Extensibility.Interfaces;
using ResourceReader = Nordanix.ResourceReader;
using Nordanix.Utilities;
using Apex.Device.Filters;
using Apex.Device.Methods;
using Apex.Device.Cartridges;
using Nordanix.ResourceReader;
using Apex.Device.Communication;

namespace Apex.Device
{
  /// <summary>
  /// Cartridge-based reader that answers the instrument queries from its V2Config cartridge pool
  /// and keepers and talks to the hardware through the inherited connection _conn.
  /// </summary>
  [Serializable]
  public class FluoroNG : Fluoro, ISupportTransportLocks, IAttenuationSource
  {
    /// <summary>
    /// The V2Config must be assigned to FluoroConfig before the event subscription, because the
    /// V2Config property only casts FluoroConfig; reversing the order would subscribe on a null
    /// reference.
    /// </summary>
    public FluoroNG(InstrumentSkin skin, Object parent) :
      base(skin, parent)
    {
      FluoroConfig = new V2Config(this,new ComPort("COM1",38400,PortParities.E,7,1,this), skin);
      V2Config.CartridgeAdded += ConfigCartridgeAdded;
      _shaker = new FluoroNGShaker(this, true);
    }

    /// <summary>
    /// Imports the protocol files that belong to a newly added cartridge. The folder is built from
    /// the skins directory as "T" plus the first space-separated word of the short coded name, then
    /// "V" plus the version; a cartridge "X 5" at version 2 gives "...\TX\V2\".
    /// </summary>
    private void ConfigCartridgeAdded(Cartridge c)
    {
      if (IsAutomated)
        return;


      // Import is skipped only when the setting reads "false" in any letter case; a missing
      // setting defaults to true, and any other value lets the import run.
      if (AppSetting.All.System["AllowAutoImport", true].ToString().ToLower() == bool.FalseString.ToLower())
      {
        return;
      }


      string path = DirectoryLookup.GetSkinsDir;

      path += String.Format("T{0}\\V{1}\\", c.ShortCodedName.Split(' ')[0], c.Version);
      ((IInstruments)_parent).AppMgr.ImportCartridgeProtocol(path, c.Name);
    }

    /// <summary>
    /// Flag union of every plate format this reader reports, including the MFilter format that
    /// CanScan does not accept.
    /// </summary>
    public override PlateFormats AllFormats
    {
      get
      {
        return (PlateFormats.P1536 | PlateFormats.P384 |
                      PlateFormats.P96 | PlateFormats.P48 |
                      PlateFormats.P24 | PlateFormats.P12 |
                      PlateFormats.P6 | PlateFormats.P1 | PlateFormats.MFilter); ;
      }
    }
    public void EjectCartridge()
    {
      System.Windows.Forms.MessageBox.Show("Got ya'!");
    }
    /// <summary>
    /// Returns null rather than throwing when FluoroConfig holds a different config type, since it
    /// uses an "as" cast.
    /// </summary>
    public V2Config V2Config
    {
      get { return FluoroConfig as V2Config; }
    }

    /// <summary>
    /// ORs the Technique flags of every provider built from the cartridge pool, so an empty pool
    /// yields 0 (no technique).
    /// </summary>
    public override MeasureTech GetSupportedTechniques(bool justDefinedFilters)
    {
      MethodProvider[] prvds = MethodProvider.GetProviders(V2Config.CartridgePool);
      MeasureTech ret = 0;
      foreach (MethodProvider p in prvds)
      {
        ret = ret | p.Technique;
      }
      return ret;
    }

    /// <summary>
    /// Indexing [0] is sound because GetDetectMethods either returns a non-empty array or throws
    /// ArgumentException.
    /// </summary>
    public override IDetectMethod GetDetectMethod(MeasureTech technique)
    {

      return this.GetDetectMethods(technique, "")[0];
    }

    /// <summary>
    /// Offline, the answer comes from the simulated flag that the eject/load methods keep. Online,
    /// bit 3 of the SGS reply decides, and any failure is rethrown as a plain Exception carrying
    /// only a resource-key style message.
    /// </summary>
    public bool IsUpperCartridgeDrawerInHomePosition()
    {
      if (!Connected) return mUpperCatridgeCarrierIsInHomePositionSimulated;

      try
      {
        return IsBitEnabledInSgsResponse(SendSgsToInstrument(), 3);
      }
      catch (Exception)
      {
        throw new Exception("CannotDetectUpperCartridgeCarrierPosition");
      }
    }
    
    /// <summary>
    /// Same scheme as the upper drawer check, but reads bit 5 of the SGS reply and the lower
    /// simulated flag.
    /// </summary>
    public bool IsLowerCartridgeDrawerInHomePosition()
    {
      if (!Connected) return mLowerCartridgeCarrierIsInHomePositionSimulated;

      try
      {
        return IsBitEnabledInSgsResponse(SendSgsToInstrument(), 5);
      }
      catch (Exception)
      {
        throw new Exception("CannotDetectLowerCartridgeCarrierPosition");
      }
    }

    /// <summary>
    /// Builds one method per filter set of each matching provider, or a single method with an empty
    /// filter set when the provider has none. A non-empty filterCarier first limits the providers
    /// to those whose main cartridge matches by name or coded name. If that yields nothing, every
    /// provider supporting the technique is used, and an empty final list throws ArgumentException.
    /// </summary>
    public override IDetectMethod[] GetDetectMethods(MeasureTech technique, string filterCarier)
    {
      List<IDetectMethod> mths = new List<IDetectMethod>();

      MethodProvider[] prvds = DetectionMethodProviders;
      if (!String.IsNullOrEmpty(filterCarier))
      {
        //cartridge serial numbers may never start with a number and we don't need for type filtering this effort
        Cartridge fC = null;
        // Only strings starting with a digit are tried as coded names; a failed parse leaves fC
        // null, so the name comparison alone decides the match.
        if (Char.IsDigit(filterCarier[0]))
        {
          try
          {
            fC = Cartridge.FromCodedName(filterCarier);
          }
          catch
          {
            //if not valid coded, take this as normal filter string and return empty list
          }
        }

        foreach (MethodProvider p in prvds)
        {
          // Technique is a flag set, so a provider qualifies when it shares any bit with the
          // requested technique.
          if ((p.Technique & technique) != 0)
          {
            if (p.MainCartridge.Name == filterCarier || p.MainCartridge == fC)
            {
              if (p.FilterSets.Length == 0)
                mths.Add(p.GetMethod("", this, ""));
              else
              {
                foreach (string fs in p.FilterSets)
                  mths.Add(p.GetMethod("", this, fs));
              }
            }
          }
        }
      }

      // Reached both when the filter matched nothing and when no filter was given; in both cases
      // the unfiltered pass below runs on the still-empty list.
      if (mths.Count > 0)
        return mths.ToArray();

      foreach (MethodProvider p in prvds)
      {
        if ((p.Technique & technique) != 0)
        {
          if (p.FilterSets.Length == 0)
            mths.Add(p.GetMethod("", this, ""));
          else
          {
            foreach (string fs in p.FilterSets)
              mths.Add(p.GetMethod("", this, fs));
          }
        }
      }

      if (mths.Count == 0)
        throw new ArgumentException(ResourceReader.Resources.Text.GetText("DetectTechNotSupported"));

      return mths.ToArray();
    }

    /// <summary>
    /// Derived classes can override this to narrow or extend the providers that GetDetectMethods
    /// searches.
    /// </summary>
    public virtual MethodProvider[] DetectionMethodProviders
    {
      get
      {
        return MethodProvider.GetProviders(V2Config.CartridgePool);
      }
    }

    /// <summary>
    /// First confirms the method's cartridge exists in the pool, then, only for connected
    /// instruments, checks its installed position. For methods with two depending cartridges, the
    /// second one is checked too.
    /// </summary>
    public override Exception CheckFilters(IDetectMethod mthd, bool onlyDefined, bool readFromdevice, bool exceptionOnError)
    {

      Cartridge cart;
      // Called before the early return so that even offline or onlyDefined calls report a
      // cartridge missing from the pool.
      Exception err =  CheckIfCartridgeDefined(mthd, out cart, exceptionOnError);

      //for non-connected instruments we have no information about the real instrument configuration -> do not check any further
      if (onlyDefined || !Connected || cart == null)
        return err;

      // Overwrites err from the definition check; this point is only reached when cart is
      // non-null, which in this method means that check returned null.
      GetCartridgePos(cart, this, mthd, exceptionOnError, out err);

      if (((DetectionMethodV2)mthd).DependingCartridges.Length > 1)
      {
        Exception err2;
        GetCartridgePos(((DetectionMethodV2)mthd).DependingCartridges[1], this, mthd, exceptionOnError, out err2);
        // When both lookups report a configuration problem and the second depending cartridge has
        // the same serial number as the main one, they describe the same cartridge, so only the
        // first error is returned. Otherwise the main cartridge's error takes precedence over the
        // second one's.
        if (err is InstrumentConfigurationException && err2 is InstrumentConfigurationException &&
            ((DetectionMethodV2)mthd).DependingCartridges[1].SerialNr == cart.SerialNr)
          return err;
        if (err != null)
          return err;
        if (err2 != null)
          return err2;
      }
      return err;
    }

    /// <summary>
    /// Resolves the cartridge a method needs, either from its "FilterCarrier" parameter or from the
    /// first filter value. It returns null and sets ret on success; on failure it returns or throws
    /// an ArgumentException with the cartridge name.
    /// </summary>
    private Exception CheckIfCartridgeDefined(IDetectMethod mth, out Cartridge ret, bool exceptionOnError)
    {
      
      ret = null;
      string cartFilter = "";
      foreach (MethodParameter par in mth.Parameters)
      {
        if (par.Name == "FilterCarrier")
        {
          cartFilter = par.Value.ToString();
          break;
        }
      }
      // Without an explicit carrier, the cartridge name is taken from the text after " SL " in the
      // first filter value; "485 SL Foo" gives "Foo". If " SL " is absent, IndexOf returns -1, so
      // the substring starts at index 3 and drops the first three characters.
      if (cartFilter == "")
      {
       
        var filters = GetMethodFilters(mth, this);

        //check filters if explicit filter carrier string is set. Use FilterCarrier, which is displayed on top of the filter settings as cartridge name
        var ctN = filters[0].Value.ToString();
        ctN = ctN.Substring(ctN.IndexOf(" SL ", StringComparison.InvariantCulture) + 4);

        // Prefix match: the first pool cartridge whose name starts with the extracted text wins,
        // so a short text can match several cartridges and pool order decides.
        foreach (Cartridge c in V2Config.CartridgePool)
        {
          if (c.Name.StartsWith(ctN))
          {
            ret = c;
            return null;
          }
        }

        if(exceptionOnError)
          throw new ArgumentException(String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____NotDefined"),ctN));
        return new ArgumentException(String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____NotDefined"), ctN));
      }

      // The coded-name path hands back the parsed cartridge rather than the pool entry. In this
      // branch a missing cartridge always throws, whatever exceptionOnError says.
      Cartridge ct = Cartridge.FromCodedName(cartFilter);

      foreach (Cartridge c in V2Config.CartridgePool)
      {
        if (c.IsSame(ct))
        {
          ret = ct;
          return null;
        }
      }
      throw new ArgumentException(String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____NotDefined"), ct.Name));
    }

    /// <summary>
    /// Absorbance, imaging and absorbance-scan cartridge types may only be mounted in the top
    /// carrier; every other type reports both levels as a flag combination.
    /// </summary>
    public virtual CartridgeLevel GetSupportedLevelByCartridge(Cartridge cartridge)
    {
      switch (cartridge.Type)
      {
        case CartridgeType.AbsFlash:
        case CartridgeType.AbsDet:
        case CartridgeType.ImageEm:
        case CartridgeType.ABSScanEx:
        case CartridgeType.ABSScanEm:
          return CartridgeLevel.Top;
        default:
          return CartridgeLevel.Bottom | CartridgeLevel.Top;
      }
    }

    /// <summary>
    /// The order of the checks matters: a CustomControllerAttribute on the method type overrides
    /// everything, then scan, tunable and active path-check methods get their own controllers, then
    /// kinetic non-scan absorbance. All remaining detect methods use MethodControllerV2. Non-detect
    /// methods are cast to PreparationMethodBase, which throws InvalidCastException for other
    /// types.
    /// </summary>
    public override IMethodController GetMethodController(IMethod method, ILayout lt)
    {
      if (method is IDetectMethod)
      {
        //is there a custom controller for this method?
        IMethodController iMCfromAtt = GetCustomController(method, lt);
        if (iMCfromAtt != null)
          return iMCfromAtt;

        if (method is TRFMembraneMethodV2)
          return new MethodControllerMembraneScan((DetectMethodBase)method, lt, this, _conn);
        if (method is AbsScanMethodV2)
          return new MethodControllerMembraneScan((DetectMethodBase)method, lt, this, _conn);
        if (method is TunableMethodV2)
          return new MethodControllerTunable((DetectMethodBase)method, lt, this, _conn);
        if (method is IPathCheck && PathCheckController.IsPathCheckActive(method as IPathCheck))
          return new MethodControllerPathCheckV2((DetectMethodBase)method, lt, this, _conn);
        // Kinetic is tested as a bit in MeasType, so any kinetic variant qualifies unless the
        // method is a wavelength scan.
        if (method is AbsMethodV2 && ((method as IDetectMethod).MeasType & MeasureTypes.Kinetic) != 0 &&
            !(method as IDetectMethod).IsWavelengthScan)
          return new MethodControllerV2MultiWLKinetic((DetectMethodBase)method, lt, this, _conn);

        return new MethodControllerV2((DetectMethodBase)method, lt, this, _conn);
      }
      else
        return new PrepMethodControllerV2((PreparationMethodBase)method, lt, this, _conn);
    }

    public override double TimeToStartMethode
    {
      get
      {
        return 6.0;
      }
    }

    public override bool HasLowerZTransport
    {
      get
      {
        return true;
      }
    }

    public override bool HasZTrasport
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Builds a two-column table of icon and tooltip for a carrier display. Each carrier
    /// contributes one label row ("Top"/"Bottom") followed by one row per position, prefilled as
    /// empty. For example, 6 top positions and 6 bottom positions give 14 rows.
    /// </summary>
    public override object[,] GetCarrierImages
    {
      get
      {
        List<Object> top = new List<Object>();
        List<Object> bottom = new List<Object>();
        List<Object> topTT = new List<Object>();
        List<Object> bottomTT = new List<Object>();

        String posStr = ResourceReader.Resources.Text.GetText("Position");
        String freeStr = ResourceReader.Resources.Text.GetText("Empty");

        top.Add("Top");
        topTT.Add(ResourceReader.Resources.Text.GetText("TopCartridgeCarrier"));

        for (int i = 0; i < V2Config.TopKeeper.TotalPositions; i++)
        {
          top.Add(Nordanix.ResourceReader.Resources.Images.GetImage("DeleteIcon"));
          topTT.Add(posStr + " " + (i + 1) + ": " + freeStr);
        }
        
        bottom.Add("Bottom");
        bottomTT.Add(ResourceReader.Resources.Text.GetText("BottomCartridgeCarrier")); 

        for (int i = 0; i < V2Config.BottomKeeper.TotalPositions; i++)
        {
          bottom.Add(Nordanix.ResourceReader.Resources.Images.GetImage("DeleteIcon"));
          bottomTT.Add(posStr + " " + (i + 1) + ": " + freeStr); 
        }
        // Installed cartridges overwrite list index c.Slot + j for each slot they occupy, so a
        // cartridge at Slot 2 needing 2 slots replaces indices 2 and 3. Index 0 holds the label
        // row. Unrecognized cartridges get the disabled image but still show their name.
        foreach (Cartridge c in V2Config.TopKeeper.Installed)
        {
          for (int j = 0; j < c.SlotsNeeded; j++)
          {
            if (c.Recognized)
              top[c.Slot + j] = Nordanix.ResourceReader.Resources.Images.GetImage(Cartridge.GetImageKey(c, "IconSmall"));
            else
              top[c.Slot + j] = Nordanix.ResourceReader.Resources.Images.GetImage("ColumnDisabledImage");
            
            topTT[c.Slot + j] = posStr + " " + (j + c.Slot) + ": " +  c.Name;

          }
        }
        foreach (Cartridge c in V2Config.BottomKeeper.Installed)
        {
          for (int j = 0; j < c.SlotsNeeded; j++)
          {
            if (c.Recognized)
              bottom[c.Slot + j] = Nordanix.ResourceReader.Resources.Images.GetImage(Cartridge.GetImageKey(c, "IconSmall"));
            else
              bottom[c.Slot + j] = Nordanix.ResourceReader.Resources.Images.GetImage("ColumnDisabledImage");
            
            bottomTT[c.Slot + j] = posStr + " " + (j + c.Slot) + ": " + c.Name;
          }
        }
        // Bottom rows are appended after the top rows, so bottom entries follow directly in the
        // same table.
        top.AddRange(bottom);
        topTT.AddRange(bottomTT);

        object[,] ret = new object[top.Count, 2];
        for (int i = 0; i < top.Count; i++)
        {
          // Null entries are replaced by a question-mark image and an empty tooltip.
          ret[i, 0] = top[i] ?? Nordanix.ResourceReader.Resources.Images.GetImage("QuestionMark");
          ret[i, 1] = topTT[i] ?? String.Empty;
        }
        return ret;
      }
    }

    /// <summary>
    /// Read-height optimization needs read height to be settable first. It is then allowed as soon
    /// as any V2 method is not a linear kinetic, or is a linear kinetic luminescence method. Non-V2
    /// methods are ignored, and a list with none returns false.
    /// </summary>
    public override bool CanOptimizeReadHeight(MeasureTech tech, IList<IDetectMethod> methods, bool readFromBottom)
    {
      if (!CanSetReadHeight(tech, methods, readFromBottom))
        return false;

      foreach (IDetectMethod m in methods)
      {
        DetectionMethodV2 mt = m as DetectionMethodV2;
        if (mt != null)
        {
          //no readheight-optimization on linear kinetics, except for lum-measurement
          if (!(mt.MeasType == MeasureTypes.LinearKinetic && mt.MeasTech != MeasureTech.Luminescence))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True as soon as one V2 method is neither absorbance nor spectral absorbance, does not use a
    /// Lumi or Injector main cartridge, and is not a membrane scan.
    /// </summary>
    public virtual bool CanSetReadHeight(MeasureTech tech, IList<IDetectMethod> methods, bool readFromBottom)
    {
      foreach (IDetectMethod m in methods)
      {
        DetectionMethodV2 mt = m as DetectionMethodV2;
        if (mt != null)
        {
          //no readheight adaptation on ABS and lum-measurement
          if (mt.MeasTech != MeasureTech.Absorbance &&
            mt.DependingCartridges[0].Type != CartridgeType.Lumi &&
            mt.DependingCartridges[0].Type != CartridgeType.Injector &&
            mt.MeasTech != MeasureTech.Absorbance_Spectral &&
            !(mt is TRFMembraneMethodV2))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// The layout must be applied before GetCommands so the generated command reflects it. The
    /// first command, with "MEAS " removed, is sent as "GETOPT Z ..."; "MEAS 1 2" becomes "GETOPT Z
    /// 1 2". Errors are only traced, so callers get no signal of failure.
    /// </summary>
    public override void BeginReadHeightOptimization(IDetectMethod m, ILayout layout)
    {
      if (!Connected)
        return;

      try
      {
        ((DetectMethodBase)m).OnLayoutChanged(layout);
        String[] cmds = ((DetectMethodBase)m).GetCommands(1, 1, 1, 1);
        String cmd = cmds[0].Replace("MEAS ", "");
        String res = _conn.Send(new InstrCmd("GETOPT Z " + cmd, 1, 20), true);
        //if no error
        if (res.StartsWith("+"))
        {
          res = res.Replace("+ ", "");
          ((DetectMethodBase)m).SetLWOptimizationParams(res);
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("FluoroNG::BeginReadHeightOptimization: " + ex.Message);
      }
    }

    public override bool CanDoLabwareOptimization(IDetectMethod meth, ILabware lw, IApplicationMgr appMgr)
    {
      bool opt = base.CanDoLabwareOptimization(meth, lw, appMgr);
      // Scans and linear kinetics always disable labware optimization, even when the base class
      // would allow it.
      if (meth is TRFMembraneMethodV2 || meth is AbsScanMethodV2 || meth.MeasType == MeasureTypes.LinearKinetic)
      {
        //no optimization for membrane scan
        opt = false;
      }
      return opt;
    }

    /// <summary>
    /// Prepares and runs plate optimization on the instrument and stores the returned parameters in
    /// the method. Offline calls do nothing, and exceptions are only traced.
    /// </summary>
    public override void BeginLabwareOptimization(IDetectMethod m, ILayout layout, ILabware labware)
    {
      if (!Connected)
        return;

      try
      {
        //flymode/cross-talk-suppr should be switched off for plate-optimization
        foreach (MethodParameter p in m.Parameters)
        {
          if (p.Name == "FlyMode")
            p.Value = false;
          if (p.Name == "CrosstalkSuppr")
            p.Value = false;
        }

        DetectMethodBase mtD = (DetectMethodBase)m;

        mtD.OnLayoutChanged(layout);
        SetCurrentLabware(labware, layout, mtD);

        //PMTGainForPlateOptimization
        MethodParameter mpPmtGain = ((DetectionMethodV2)m).GetCustomParameter("PMTGainForPlateOptimization", new MethodParameter("PMTGainForPlateOptimization", "", 4, 0, 5, 1));
        PmtGainType gainType;
        // The TryParse result is not checked; an unparsable value leaves gainType at the enum's
        // default value.
        Enum.TryParse(mpPmtGain.Value.ToString(), out gainType);

        IPmtGain gain = m.PmtGain;
        // Only an automatic gain is replaced; a fixed gain chosen by the user is kept for
        // optimization.
        if (gain != null && gain.GainType == PmtGainType.Auto)
        {
          gain.GainType = gainType;
        }

        //instrument optimization
        String[] cmds = mtD.GetCommands(1, 1, 1, 1);
        String cmd = cmds[0].Replace("MEAS ", "");
        String res = _conn.Send(new InstrCmd("GETOPT P " + cmd, 1, 20), true);
        //if no error
        if (res.StartsWith("+"))
        {
          res = res.Replace("+ ", "");
          mtD.SetLWOptimizationParams(res);
        }
        else
        {
          //... instrument optimization failed. Plate-optimization return params do not work then
          //... so return empty string for plate-optimization params
          mtD.SetLWOptimizationParams(string.Empty);
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("FluoroNG::BeginLabwareOptimization: " + ex.Message);
      }
    }

    public override void EndLabwareOptimization()
    {
    }

    public override MeasureTech GetLabwareOptimizationTechnique(MeasureTech tech)
    {
      return tech;
    }

    /// <summary>
    /// Looks up only the first CustomControllerAttribute on the method's own type (inherited
    /// attributes are not searched) and instantiates its TypeName by reflection. The type needs a
    /// constructor accepting (method, layout, this instrument, _conn). An unresolvable type or a
    /// failing constructor is swallowed, and null makes the caller fall back to the built-in
    /// controllers.
    /// </summary>
    protected IMethodController GetCustomController(IMethod method, ILayout lt) {
      object[] customTMAttributes = method.GetType().GetCustomAttributes(typeof(CustomControllerAttribute), false);
      if (customTMAttributes.Length == 0)
        return null;

      IMethodController ret = null;
      Object[] context = new Object[] { method, lt, this, _conn };

      try
      {
        Type t = Type.GetType(((CustomControllerAttribute)customTMAttributes[0]).TypeName);

        ret = (IMethodController)Activator.CreateInstance(t, context);
      }
      catch (Exception)
      {
      }
      return ret;
    }

    public override void CheckSetFilters(IDetectMethod mthd)
    {
      //do nothing since the fluoro does not support filter-settings through CEMT
    }

    #region Helper-Static-Functions

    /// <summary>
    /// Picks a numeric scan-mode code from fly mode, processing mode and plate orientation. The
    /// last "FlyMode" parameter wins. Example: fly mode on, WellScan, portrait orientation gives
    /// "3". For processing modes other than WellScan and MatrixScan, the orientation mapping is
    /// reversed compared with WellScan.
    /// </summary>
    public static String GetCommandParameter(ProcModes pm, PlateOrientation po, IDetectMethod dm)
    {
      Boolean isFlymode = false;
      foreach (MethodParameter prm in dm.Parameters)
      {
        if (prm.Name == "FlyMode")
          isFlymode = (Boolean)prm;
      }

      if (isFlymode)
      {
        switch (pm)
        {
          case ProcModes.WellScan:
            if (po == PlateOrientation.Landscape || po == PlateOrientation.OppositeLandscape)
              return "4";
            else
              return "3";
          case ProcModes.MatrixScan:
            // Detection area larger than one in X or Y selects the multi-point code; a 1x1 area
            // shares "9" with the non-fly branch below.
            if (dm.DetectionArea.X > 1 || dm.DetectionArea.Y > 1)
              return "10";
            else
              return "9";

        }

        if (po == PlateOrientation.Landscape || po == PlateOrientation.OppositeLandscape)
          return "3";
        else
          return "4";
      }

      switch (pm)
      {
        case ProcModes.WellScan:
          if (po == PlateOrientation.Landscape || po == PlateOrientation.OppositeLandscape)
            return "7";
          else
            return "6";
        case ProcModes.MatrixScan:
          if (dm.DetectionArea.X > 1 || dm.DetectionArea.Y > 1)
            return "13";
          else
            return "9";

      }

      if (po == PlateOrientation.Landscape || po == PlateOrientation.OppositeLandscape)
        return "6";
      else
        return "7";
    }

    /// <summary>
    /// Returns "&lt;main slot&gt; &lt;second slot&gt;". The definition check throws when the
    /// cartridge is unknown, while position errors are discarded and yield slot 0. Absorbance pairs
    /// the main cartridge with its detection cartridge (DependingCartridges[1]), searched in the
    /// bottom carrier for absorbance scans. Every other technique sends 0 as the second number.
    /// </summary>
    public virtual String GetCartridgeParams(IDetectMethod meth)
    {
      Cartridge mainCart;
      CheckIfCartridgeDefined(meth, out mainCart, true);
      Exception err;            
      if (meth.MeasTech == MeasureTech.Absorbance)
        return String.Format("{0} {1}", GetCartridgePos(mainCart, this, meth, false, out err), GetAbsDetCartridgePos(((DetectionMethodV2)meth).DependingCartridges[1], mainCart, this, meth is AbsScanMethodV2));

      return String.Format("{0} 0", GetCartridgePos(mainCart, this, meth, false, out err));
    }
    #endregion
    #region DatastorageMembers

    public override void Refresh()
    {
      Refresh(false);
    }

    /// <summary>
    /// Uses the throwing Refresh variant to learn the carrier state. A DeviceException with code
    /// "49" reports the carrier as open; every other error is traced and treated as closed.
    /// </summary>
    public bool IsCartCarrierClosed()
    {
      try
      {
        Refresh(true);

      }
      catch (DeviceException dEx)
      {
        Trace.WriteLine("IsCartrCarrierClosed: " + dEx.Message, "FluoroNG");
        if (dEx.DeviceCode == "49")
          return false;
      }
      catch (Exception ex)
      {
        Trace.WriteLine("IsCartrCarrierClosed: " + ex.Message, "FluoroNG");
      }
      return true;
    }

    /// <summary>
    /// Offline this is a no-op. Online, "CC" rebuilds the keepers and "GPAR" is only sent if CC
    /// succeeded. With excOnError false, every error is swallowed and the previous cartridge state
    /// stays in place.
    /// </summary>
    internal void Refresh(bool excOnError)
    {
      if (!Connected)
        return;

      try
      {
        String ret = _conn.Send(new InstrCmd("CC", 1, 10), true);
        V2Config.InitCartridges(ret);
        CheckAdditionalFeatures();
      }
      catch
      {
        if (excOnError)
          throw;
      }
    }

    /// <summary>
    /// The modal dialog returns before the settings event fires; the refresh then re-reads the
    /// cartridges, and the dialog is disposed last.
    /// </summary>
    public override void Edit()
    {
      MainDeviceSettingsV2 sd = new MainDeviceSettingsV2(this);
      sd.StartPosition = FormStartPosition.CenterParent;
      sd.ShowDialog();
      OnSettingsChanged();

      Refresh();
      sd.Dispose();
    }
    #endregion

    #region CartrigeCarrierHandling

    /// <summary>
    /// Ejects the lower cartridge carrier out of the drawer.
    /// </summary>
    public virtual void EjectLowerCartridgeCarrier()
    {
      try
      {
        // The simulated flag changes before the command, so offline displays follow the eject even
        // though the send fails or is swallowed.
        mLowerCartridgeCarrierIsInHomePositionSimulated = false;
        SendCmdWithBusyForm("E B", 6, 30);
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Ejects the upper cartridge cartridge out of the drawer.
    /// </summary>
    public virtual void EjectUpperCartridgeCarrier()
    {
      try
      {
        mUpperCatridgeCarrierIsInHomePositionSimulated = false;
        SendCmdWithBusyForm("E A", 6, 30);
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Polls "STAT" up to nrOfRetries times and returns true on the first reply starting with
    /// "READY". It sleeps msPerRetry after each miss, so 5 retries at 200 ms wait at least 1 s
    /// before returning false. Offline it returns true at once; zero retries returns false.
    /// </summary>
    public bool WaitForInstrumentIsReadyForNextCommand(int nrOfRetries, int msPerRetry)
    {
      if (!Connected)
        return true;

      for (int i = 0; i < nrOfRetries; i++)
      {
        try
        {
          Trace.WriteLine("Testing Instrument for next command: " + (i + 1) + " of " + nrOfRetries);
          String result = SendSimpleCmd("STAT", 1, 1);
          if(!String.IsNullOrEmpty(result))
          {
            if (result.StartsWith("READY"))
            {
              return true;
            }
          }
        }
        catch (Exception ex)
        {
          Trace.WriteLine("WaitForInstrumentIsReadyForNextCommand Exception: " + ex.Message);

        }
        System.Threading.Thread.Sleep(msPerRetry);
      }
      return false;
    }
    
    /// <summary>
    /// Loads the lower cartridge carrier back into the instrument from an outside position
    /// </summary>
    public virtual void LoadLowerCartridgeCarrier()
    {
      try
      {
        // After loading, Refresh re-reads which cartridges are now installed; errors are only
        // traced here.
        mLowerCartridgeCarrierIsInHomePositionSimulated = true;
        SendCmdWithBusyForm("L B", 6, 30);
        Refresh();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message);
      }
    }

    /// <summary>
    /// Loads the upper cartridge carrier back into the instrument from an outside position
    /// </summary>
    public virtual void LoadUpperCartridgeCarrier()
    {
      try
      {
        // Unlike the other carrier methods, device errors propagate to the caller, and only other
        // exceptions are traced.
        mUpperCatridgeCarrierIsInHomePositionSimulated = true;
        SendCmdWithBusyForm("L A", 6, 50);
        Refresh();
      }
      catch (DeviceException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message);
      }
    }
    #endregion

    #region StaticMethods
    /// <summary>
    /// Finds the detection cartridge paired with a main absorbance cartridge. It builds a probe
    /// with the detection type and version plus the main cartridge's serial number and looks it up
    /// in the chosen keeper. Bottom slots are reported with +6, so bottom slot 2 becomes 8; top
    /// slots are returned unchanged. An unmatched pair returns 0 offline and throws when connected.
    /// </summary>
    private static int GetAbsDetCartridgePos(Cartridge carType, Cartridge mainAbs, FluoroNG instr, bool bottomKeeper)
    {
      if (instr == null)
        return 0;

      int pos;
      Cartridge cart = new Cartridge(carType.Type, carType.Version,
        bottomKeeper ? CartridgeLevel.Bottom : CartridgeLevel.Top, 1);
      cart.InitCartridge(String.Format("1 {0} {1} {2}", (int)carType.Type, carType.Version, mainAbs.SerialNr));

      if (bottomKeeper)
      {
        pos = instr.V2Config.BottomKeeper.PositionOf(cart);
        if (pos != -1 && instr.V2Config.BottomKeeper[pos].Recognized)
          return instr.V2Config.BottomKeeper[pos].Slot + 6;
      }
      else
      {
        pos = instr.V2Config.TopKeeper.PositionOf(cart);
        if (pos != -1 && instr.V2Config.TopKeeper[pos].Recognized)
          return instr.V2Config.TopKeeper[pos].Slot + 0;
      }

      //for invalid SN/VN results in dummy det-cart sn/vn 
      if (!instr.Connected)
        return 0;

      throw new ArgumentException("ABS-MONO/ABS-DET detection cartridges must always be used as a set. Check the instrument configuration!");
    }

    /// <summary>
    /// Returns the installed slot of a cartridge, with bottom-carrier slots shifted by 6. Search
    /// order: exact match in the top keeper (not for WhiteLightImaging), exact match in the bottom
    /// keeper (not for Injecting), then the same type and version with any serial number in the top
    /// and then the bottom keeper. Mismatches still return a slot but set err. Only "not installed"
    /// or a null instrument leaves slot 0.
    /// </summary>
    protected static int GetCartridgePos(Cartridge car2Find, FluoroNG instr, IDetectMethod method, bool throwExceptionOnError,out Exception err)
    {
      err = null;
      int slot = 0;
      if (instr != null)
      {
        int pos = instr.V2Config.TopKeeper.PositionOf(car2Find);
        if (pos != -1 && method.MeasTech != MeasureTech.WhiteLightImaging && instr.V2Config.TopKeeper[pos].Recognized)
        {
          // A serialized cartridge whose Level is not Top yet found in the top carrier is reported
          // as wrongly mounted, but its slot is still used.
          if (car2Find.SerialNr != String.Empty && car2Find.Level != CartridgeLevel.Top)
          {
            err = new InstrumentConfigurationException(ConfigurationProblems.WrongCarrierMounting, instr.V2Config.TopKeeper[pos].LongCodedName,String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____WasInBtm"), car2Find.Name));
          }
          slot = instr.V2Config.TopKeeper[pos].Slot;
        }
        else
        {
          pos = instr.V2Config.BottomKeeper.PositionOf(car2Find);
          if (pos != -1 && method.MeasTech != MeasureTech.Injecting && instr.V2Config.BottomKeeper[pos].Recognized)
          {
            if (car2Find.SerialNr != String.Empty && car2Find.Level != CartridgeLevel.Bottom)
            {
              err = new InstrumentConfigurationException(ConfigurationProblems.WrongCarrierMounting, instr.V2Config.BottomKeeper[pos].LongCodedName,
                                                         String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____WasInTop"),
                                                                       car2Find.Name));
            }
            slot = instr.V2Config.BottomKeeper[pos].Slot + 6;
          }
          else
          {
            bool found = false;
            //try to find the same cartridge in any keeper, but with different serial number
            foreach (Cartridge c in instr.V2Config.TopKeeper.Installed)
            {
              // Only the first recognized cartridge of the same type and version is taken; the
              // error type depends on whether its Level equals the requested one.
              if (c.Type == car2Find.Type && c.Version == car2Find.Version && c.Recognized)
              {
                // For white-light imaging the top keeper is skipped here; found stays false, so
                // the bottom keeper is searched next.
                if (method.MeasTech == MeasureTech.WhiteLightImaging)
                  break;

                if (c.Level == car2Find.Level)
                  err = new InstrumentConfigurationException(ConfigurationProblems.DifferentCarrierSN, c.LongCodedName,
                                                             String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____HadDiffSN___1____"),
                                                                           car2Find.Name, c.Name));
                else
                  err = new InstrumentConfigurationException(ConfigurationProblems.HasWrongLevel, c.LongCodedName,
                                                             String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____HadDiffSN___0____AndWasInBtm"),
                                                                           car2Find.Name, c.Name));
                slot = c.Slot;
                found = true;
                break;
              }
            }
            if (!found)
            {
              foreach (Cartridge c in instr.V2Config.BottomKeeper.Installed)
              {
                if (c.Type == car2Find.Type && c.Version == car2Find.Version && c.Recognized)
                {
                  if (method.MeasTech == MeasureTech.Injecting)
                    break;

                  if (c.Level == car2Find.Level)
                    err = new InstrumentConfigurationException(ConfigurationProblems.DifferentCarrierSN, c.LongCodedName,
                                                               String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____HadDiffSN___1____"),
                                                                             car2Find.Name, c.Name));
                  else
                    err = new InstrumentConfigurationException(ConfigurationProblems.HasWrongLevel, c.LongCodedName,
                                                               String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____HadDiffSN___0____AndWasInTop"),
                                                                             car2Find.Name, c.Name));
                  slot = c.Slot + 6;
                  found = true;
                  break;
                }
              }
            }

            if (!found)
              err = new ApplicationException(String.Format(Nordanix.ResourceReader.Resources.Text.GetText("Cartridge___0____NotInstalled"),
                                                           car2Find.Name));
          }
        }
      }

      // The error is thrown only on request; otherwise callers read it from err alongside the
      // slot.
      if (throwExceptionOnError && err != null)
        throw err;

      return slot;
    }

    /// <summary>
    /// Concatenates the excitation and emission filter names of the first cartridge of every
    /// provider that shares a bit with the technique. Duplicates across providers are kept.
    /// </summary>
    public void GetFilterArrays(MeasureTech technique, out string[] exFilters, out string[] emFilters)
    {
      List<String> lstExFilters = new List<String>();//all ex.-filters
      List<String> lstEmFilters = new List<String>();//all em.-filters
      MethodProvider[] prvds = MethodProvider.GetProviders(V2Config.CartridgePool);
      foreach (MethodProvider p in prvds)
      {
        if ((p.Technique & technique) != 0)
        {
          lstExFilters.AddRange(p.Cartridges[0].ExFilters.GetFilterArray(MeasFilter.GetTech4Tech(technique), false));
          lstEmFilters.AddRange(p.Cartridges[0].EmFilters.GetFilterArray(MeasFilter.GetTech4Tech(technique), false));
        }
      }
      exFilters = lstExFilters.ToArray();
      emFilters = lstEmFilters.ToArray();
    }

    /// <summary>
    /// Time-based fluorescence result types map to "T"; every other result type maps to "O".
    /// </summary>
    public static String GetCommandParameter(ResultTypes rt)
    {
      if (rt == ResultTypes.FluorescenceTimeAbsorbance || rt == ResultTypes.FluorescenceTimeCounts)
        return "T";
      return "O";
    }

    /// <summary>
    /// Produces "&lt;count&gt; &lt;values...&gt;" for the instrument command. Kinetic absorbance
    /// counts only non-empty parameter values, so "405", "", "620" gives "2 405 620 " with a
    /// trailing space. Dual fluorescence repeats parameter 1, giving "3 a b b". Non-kinetic
    /// fluorescence sends "2 ex em".
    /// </summary>
    public static String GetFilterParams(IDetectMethod meth, InstrumentBase instr)
    {
      if ((meth.MeasType & MeasureTypes.Kinetic) != 0)
      {
        if (meth.MeasTech == MeasureTech.TimeResolvedFluorescence)
          return String.Format("2 {0} {1}", meth.Parameters[0].Value, meth.Parameters[1].Value);
        if (meth.MeasTech == MeasureTech.FluorescenceIntensityDual)
          return String.Format("3 {0} {1} {1}", meth.Parameters[0].Value, meth.Parameters[1].Value);
        if (meth.MeasTech == MeasureTech.Absorbance)
        {

          int cnt = 0;
          String filters = "";
          for (int i = 0; i < meth.Parameters.Length; i++)
          {
            if (meth.Parameters[i].Value.ToString() != String.Empty)
            {
              filters += meth.Parameters[i].Value + " ";
              cnt++;
            }
          }
          return string.Format("{0} {1}", cnt, filters);
        }
        if (meth.MeasTech == MeasureTech.LBA)
          return String.Format("4 {0} {1} {2} {3}", meth.Parameters[0].Value, meth.Parameters[1].Value, meth.Parameters[2].Value, meth.Parameters[3].Value);

        return String.Format("3 {0} {1} {2}", meth.Parameters[0].Value, meth.Parameters[1].Value, meth.Parameters[2].Value);
      }
      else
      {
        if ((meth.MeasType & MeasureTypes.WavelengthScan) != 0)
          return String.Format("2 {0} {1}", meth.Parameters[0].Value, meth.Parameters[1].Value);

        if (meth.MeasTech == MeasureTech.Absorbance)
          return String.Format("1 {0}", meth.Parameters[0].Value);

        if (meth.MeasTech == MeasureTech.Luminescence)
          return String.Format("1 {0}", meth.Parameters[0].Value);

        return String.Format("2 {0} {1}", meth.Parameters[0].Value, meth.Parameters[1].Value);
      }
    }

    /// <summary>
    /// Selects the same parameters whose values GetFilterParams formats, except dual fluorescence
    /// returns two parameters where the command repeats one. It is indexed positionally, so methods
    /// with fewer parameters throw IndexOutOfRangeException.
    /// </summary>
    public static MethodParameter[] GetMethodFilters(IDetectMethod meth, InstrumentBase instr)
    {
      if ((meth.MeasType & MeasureTypes.Kinetic) != 0)
      {
        if (meth.MeasTech == MeasureTech.TimeResolvedFluorescence)
          return new MethodParameter[] { meth.Parameters[0], meth.Parameters[1] };
        if (meth.MeasTech == MeasureTech.FluorescenceIntensityDual)
          return new MethodParameter[] { meth.Parameters[0], meth.Parameters[1] };
        if (meth.MeasTech == MeasureTech.Absorbance)
          return meth.Parameters;

        return new MethodParameter[] { meth.Parameters[0], meth.Parameters[1], meth.Parameters[2] };
      }
      else
      {
        if ((meth.MeasType & MeasureTypes.WavelengthScan) != 0)
          return new MethodParameter[] { meth.Parameters[0], meth.Parameters[1] };

        if (meth.MeasTech == MeasureTech.Absorbance)
          return new MethodParameter[] { meth.Parameters[0] };
        if (meth.MeasTech == MeasureTech.Luminescence)
          return new MethodParameter[] { meth.Parameters[0] };

        return new MethodParameter[] { meth.Parameters[0], meth.Parameters[1] };
      }
    }

    /// <summary>
    /// Kinetic TRF methods yield "5" or "2" depending on IsKinetic; all others yield "3" or "0".
    /// </summary>
    public static String GetMeasureID(IDetectMethod meth)
    {
      if (((meth.MeasType & MeasureTypes.Kinetic) != 0) && meth.MeasTech == MeasureTech.TimeResolvedFluorescence)
      {
        if (meth.IsKinetic)
          return "5";
        return "2";
      }
      if (meth.IsKinetic)
        return "3";
      return "0";
    }
    #endregion

    #region Instrument-Control
    /// <summary>
    /// Offline shows alias plus status text; online shows alias and serial number instead.
    /// </summary>
    public override String ToString()
    {
      String stat = Connected ? Resources.Text.GetText("InstrumentConnected") : Resources.Text.GetText("InstrumentOffline");
      if (!Connected)
        return _dev.Alias + " - " + stat;
      return String.Format("{0} S/N:{1}", _dev.Alias, _dev.SerialNr);
    }

    /// <summary>
    /// Lines are separated by a bare carriage return, and empty firmware or PIC versions show the
    /// localized "Unknown".
    /// </summary>
    public override String ToString(Boolean info)
    {
      StringBuilder sb = new StringBuilder();

      sb.Append(String.Format("{0}: {1}\r", ResourceReader.Resources.Text.GetText("Firmware"),
                              Config.FWVersion == String.Empty ? ResourceReader.Resources.Text.GetText("Unknown") : Config.FWVersion));
      sb.Append(String.Format("{0}: {1}\r", ResourceReader.Resources.Text.GetText("PIC"),
                              V2Config.PICVersion == String.Empty ? ResourceReader.Resources.Text.GetText("Unknown") : V2Config.PICVersion));
      sb.Append(String.Format("{0}: {1}\r", ResourceReader.Resources.Text.GetText("SerialNumber"),
                              Config.SerialNr));
      return sb.ToString();
    }

    /// <summary>
    /// MFilter, although listed in AllFormats, is not scannable here.
    /// </summary>
    public override Boolean CanScan(PlateFormats pltFormat)
    {
      switch (pltFormat)
      {
        case PlateFormats.P384:
        case PlateFormats.P96:
        case PlateFormats.P48:
        case PlateFormats.P1536:
        case PlateFormats.P24:
        case PlateFormats.P12:
        case PlateFormats.P6:
        case PlateFormats.P1:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// The GPAR reply updates cartridge parameters; any failure is swallowed so that Refresh still
    /// succeeds.
    /// </summary>
    protected override void CheckAdditionalFeatures()
    {
      try
      {
        String ret = _conn.Send(new InstrCmd("GPAR", 1, 10), true);
        V2Config.RefreshCartridgeParameters(ret);
      }
      catch {}
    }
    #endregion

    #region I/O-Control

    /// <summary>
    /// Cartridge EEPROMs are read through a dedicated command; other EEPROM types use the base
    /// implementation.
    /// </summary>
    internal override string ReadEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, bool word)
    {
      if (eeprom == EEPROMTypes.Cartridge)
        return SendCmdWithBusyForm(ReadCartridgeEEPROM(unit,addr,word),5,10);
      
      return base.ReadEEPROMAddress(eeprom, unit, addr, word);
    }

    internal override void WriteEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, int val, bool word)
    {
      if (eeprom == EEPROMTypes.Cartridge)
        SendCmdWithBusyForm(WriteCartridgeEEPROM(unit, addr, val,word),5,10);
      else
        base.WriteEEPROMAddress(eeprom, unit, addr, val, word);
    }

    /// <summary>
    /// Formats invariant-culture numbers, so "EERE C 2 16" reads address 16 at position 2, and the
    /// word variant uses "EEREW C".
    /// </summary>
    private string ReadCartridgeEEPROM(int pos, int addr, bool word)
    {
      string sWord = word?"EEREW C":"EERE C";
      return string.Format("{0} {1} {2}", sWord, pos.ToString(System.Globalization.CultureInfo.InvariantCulture), addr.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    private string WriteCartridgeEEPROM(int pos, int addr, int val, bool word)
    {
      string sWord = word ? "EEWRW C" : "EEWR C";
      return string.Format("{0} {1} {2} {3}", sWord, pos.ToString(System.Globalization.CultureInfo.InvariantCulture), addr.ToString(System.Globalization.CultureInfo.InvariantCulture), val.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    #endregion

    #region ISupportTransportLocks Members

    /// <summary>
    /// Queries "STAT" on every read and reports locked when the reply contains "LOCKED" in a
    /// case-sensitive search.
    /// </summary>
    public bool TransportLocked
    {
      get
      {
        var result = _conn.Send(new InstrCmd("STAT", 1, 5), true);
        if (result.IndexOf("LOCKED", StringComparison.InvariantCulture) != -1)
          return true;
        return false;
      }
    }

    //this is a helper function to automate the locking procedure on the unlocked device
    public void PrepareForLocking()
    {
      // Prepares the device for locking: loads filters and configuration, parses the "CC" reply
      // into a separate config, and refuses to continue while any cartridge or a plate is present.
      // Only then is the transport moved with "TPOS L". Device code "56" from that move is
      // tolerated, and any other device error is rethrown.
      V2Config insConfig = new V2Config(new ParadigmIdentity());

      LoadEmissionFilters();
      LoadExcitationFilters();
      Load();

      //Empty Eject inserts?
      string eject = SendCmdWithBusyForm("CC", 3, 4);
      //exclude first char which represents the status (not interesting right now)
      eject = eject.Substring(1);
      insConfig.InitCartridges(eject);
      if (insConfig.TopKeeper.Count > 0 || insConfig.BottomKeeper.Count > 0)
        throw new InvalidOperationException(ResourceReader.Resources.Text.GetText("RQRemoveAllCartridgesError"));

      PlateOrientation pl;
      int h;
      if (IsPlateInserted(out pl, out h))
        throw new InvalidOperationException(ResourceReader.Resources.Text.GetText("RQRemovePlateError"));

      //bring transport into lock position
      try
      {
        SendCmdWithBusyForm("TPOS L", 10, 25);
      }
      catch (DeviceException dEx)
      {
        if (dEx.DeviceCode != "56")//collision with jam sensor not allowed?
          throw dEx;
      }
    }

    /// <summary>
    /// The base result is discarded; the RP query below alone decides.
    /// </summary>
    public override bool IsPlateInserted()
    {
      base.IsPlateInserted();
      PlateOrientation pl;
      int h;
      return IsPlateInserted(out pl, out h);
    }

    /// <summary>
    /// The RP height is in hundredths, so 1450 becomes 14.5. A height of 0 returns 0 rather than
    /// defaultHeight.
    /// </summary>
    public override Double GetMeasuredPlateHeight(Double defaultHeight = 0)
    {
      base.GetMeasuredPlateHeight();
      PlateOrientation pl;
      int h;
      IsPlateInserted(out pl, out h);
      //Means no plate was inserted
      if (h == 0)
      {
        return 0;
      }
      else
      {
        return h / 100.0;
      }
    }

    /// <summary>
    /// Parses the "RP" reply after skipping its first two characters, as "&lt;orientation&gt;
    /// &lt;height&gt;". An orientation of "-1" means none was reported and defaults pl to
    /// Landscape. Example: "1 1450" after the skip parses orientation 1 and height 1450 and returns
    /// true. Any parse error becomes an InvalidOperationException.
    /// </summary>
    private bool IsPlateInserted(out PlateOrientation pl, out int height)
    {
      string ret = _conn.Send(new InstrCmd("RP", 1, 3), true);

      //allow operational state "ready" and...
      bool picReady = false;

      try
      {
        var att = ret.Substring(2).Split(' ');
        if (att[0] != "-1")
        {
          pl = (PlateOrientation)Enum.Parse(typeof(PlateOrientation), att[0]);
          picReady = true;
        }
        else
          pl = PlateOrientation.Landscape;

        height = Int32.Parse(att[1]);

        // Non-short-circuit AND: both operands are evaluated, and a plate only counts as inserted
        // when the height is greater than zero and the orientation was reported.
        return (height > 0) & picReady;
      }
      catch (Exception)
      {
        throw new InvalidOperationException("Automatic plate detection returns an unexpected result");
      }
    }

    public override bool CanLockPlateTransport
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// The reply must equal "LOCKED" exactly; anything else throws.
    /// </summary>
    public void LockTransport()
    {
      if (!CanLockPlateTransport)
        return;

      string ret = SendCmdWithBusyForm("LOCK", 3, 4);

      if (ret != "LOCKED")
        throw new InvalidOperationException("Instrument locking returns an unexpected result");
    }

    /// <summary>
    /// After "UNLOCK" the instrument is initialized. Device code "4" during initialization relocks
    /// the transport and throws; any other initialization error is returned in err while the
    /// transport stays unlocked.
    /// </summary>
    public void UnlockTransport(out Exception err)
    {
      string ret = SendCmdWithBusyForm("UNLOCK", 3, 4);

      //should not happen, since before unlocking the lock state simple is checked
      if (ret != "UNLOCKED")
        throw new InvalidOperationException("Instrument unlocking returns an unexpected result");

      try
      {
        Initialize();
        err = null;
      }
      catch (Exception ex)
      {
        //if init receives safety error, lock again?
        if (ex is DeviceException && (ex as DeviceException).DeviceCode == "4")
        {
          LockTransport();
          throw new InvalidOperationException("Instrument unlocking was not possible due to the following problem: " + ex.Message);
        }
        else
          err = ex;
      }
    }

    public void StartUnlockProcedure()
    {
      UnlockProcedure unlocker = new UnlockProcedure(this);
      unlocker.ShowDialog();
    }

    #endregion
    /// <summary>
    /// The temperature controller is created twice: first with a default before the configuration
    /// is read, then again from the loaded TempControl setting. ErrorMsgHandler is a static hook,
    /// so this instance's CheckDeviceMessage then handles error messages for every InstrCmd.
    /// </summary>
    protected override void ConnectAndReadConfig(Boolean noInit)
    {
      _tempContr = new FluoroTemperizer(this, true);
      ICmdConnectorFactory factory = CmdConnectorFactory.GetDefaultFactory();
      ConnectHlp(factory.CreateConnector(this, RemoteCmdConnector.GetServerProxy()));
      InstrCmd.ErrorMsgHandler = CheckDeviceMessage;
      InitConfig(noInit);
      _tempContr = new FluoroTemperizer(this, GetConfig().TempControl);
      _modified = true;

      try
      {
        // A locked transport aborts the connect with a DeviceException, but the finally block
        // still raises the Open status event.
        if (TransportLocked)
        {
          throw new DeviceException(Resources.Text.GetText("InstrumentLockedError"),"","",0);
        }

        if (noInit) 
          return;

        if (!IsAutomated)
        {
          // Initialization on connect needs a non-automated run, a setting equal to "true" in any
          // letter case, and a live connection.
          String setting = (string) AppSetting.All.Instrument["InitializeOnConnect", "true"];
          if (setting.Length > 0)
          {
            if (setting.ToLower() == "true" && Connected)
              Initialize();
          }
        }
      }
      finally
      {
        OnInstrumentStatusChanged(new InstrumentStatusArgs(this, ConnectionStatus.Open));
      }
    }

    /// <summary>
    /// Translates a device error code into localized text. When no resource exists, GetText returns
    /// the key unchanged, and the base handler is used instead.
    /// </summary>
    public override DeviceException CheckDeviceMessage(string msg)
    {
      string det;
      int code;
      GetInfoFromErrorMsg(msg, out det, out code);
      string lookupKey = GetLookupKey(code);
      string localizedText = Resources.Text.GetText(lookupKey);
      if (lookupKey != localizedText)
      {
        if (det == string.Empty)
          det = Resources.Text.GetText("N/A");

        return new DeviceException(localizedText, det, code.ToString(CultureInfo.InvariantCulture),0);
      }

      return base.CheckDeviceMessage(msg);
    }

    /// <summary>
    /// Codes 15 and 59 map to the older "DeviceFluoroError" keys 14 and 453. Code 148 reuses the
    /// "DeviceFluoroNGError145" text, and any other code uses its own "DeviceFluoroNGError" key.
    /// </summary>
    private static string GetLookupKey(int code)
    {
      int fluoroCode = 0;

      switch (code)
      {
        case 15:
          fluoroCode = 14;
          break;
        case 59:
          fluoroCode = 453;
          break;

        case 148:
          code = 145;
          break;
      }

      return fluoroCode != 0 ? string.Format("DeviceFluoroError{0}", fluoroCode) : string.Format("DeviceFluoroNGError{0}", code);
    }

    //derived class can override this function to calculate devive specific readheights
    protected override Double GetReadHeight(ILabware lab, ILayout lay, MethodBase mth)
    {
      DetectionMethodV2 meth = mth as DetectionMethodV2;
      if (meth == null)
        return base.GetReadHeight(lab, lay, mth);

      //for lumi, ALPHA and Injector carts, 5 mm
      if (meth.DependingCartridges[0].Type == CartridgeType.Lumi || 
        meth.DependingCartridges[0].Type == CartridgeType.ALPHA || 
        meth.DependingCartridges[0].Type == CartridgeType.Injector)
        return 0.05;
      //for ABS-meths a tenth of the max. read height
      if (meth is AbsMethodV2)
        return MaxReadHeight / 10.0;
      //rest go do device default
      return base.GetReadHeight(lab, lay, mth);
    }

    /// <summary>
    /// Creates a reader without a parent and fills its pool with every known cartridge, so method
    /// lists can be built without an instrument.
    /// </summary>
    public static FluoroNG CreateReaderObjectWithAllCartridges(InstrumentSkin skin)
    {
      FluoroNG reader = new FluoroNG(skin, null);

      reader.V2Config.UpdateCartridgePool(V2Config.GetAllCartridges(false, reader.Config.InstrumentIdentity));

      return reader;
    }
    
    /// <summary>
    /// The cartridge lock is checked first, so a reply containing both texts reports
    /// CartridgesLocked.
    /// </summary>
    public InstrumentStatus GetInstrumentStatus()
    {
      var result = _conn.Send(new InstrCmd("STAT", 1, 5), true);

      if (result.Contains("Cartridge Locked"))
        return InstrumentStatus.CartridgesLocked;
      if (result.Contains("LOCKED"))
        return InstrumentStatus.TransportLocked;

      return InstrumentStatus.Ready;
    }
    /// <summary>
    /// A new empty list is returned on each read, so this reader offers no attenuation levels.
    /// </summary>
    public virtual IEnumerable<object> SupportedAttenuationLevels
    {
      get { return new List<object>(); }
    }
  }
}

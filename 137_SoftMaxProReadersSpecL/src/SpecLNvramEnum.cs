namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// SpecL NVRAM Items Enums.
    /// </summary>
    public enum SpecLNvramEnum
    {
        /// <summary>
        /// Drawer reference values for off (horiz.) axis, landscape orientation.
        /// </summary>
        xalign,
        /// <summary>
        /// Drawer reference values for in/out axis, landscape orientation.
        /// </summary>
        yalign,   
        /// <summary>
        /// A1 positions for landscape and portrait  on off axis.
        /// </summary> 
        a1xport,
        /// <summary>
        /// A1 positions for landscape and portrait  on out/in axis.
        /// </summary>   
        a1yport,  
        /// <summary>
        ///  A1 positions for landscape and portrait  on off axis.
        /// </summary>     
        a1xland,  
        /// <summary>
        /// A1 positions for landscape and portrait  on out/in axis.
        /// </summary>
        a1yland,
        /// <summary>
        /// normalizing coefficient. 
        /// </summary>      
        knorm,    
        /// <summary>
        /// LED1 intensity (0.0 to 1.0). 
        /// </summary>      
        knist1,   
        /// <summary>
        /// LED2 intensity (0.0 to 1.0). 
        /// </summary>      
        knist2,
        /// <summary>
        /// LED3 intensity (0.0 to 1.0). 
        /// </summary>      
        knist3,   
        /// <summary>
        /// LED4 intensity (0.0 to 1.0). 
        /// </summary>      
        knist4,   
        /// <summary>
        /// Dc additive offset to substract from data. 
        /// </summary>      
        darkoffadd,
        /// <summary>
        /// Overall data scaling factor to not make data too high 
        /// and thus go over the maximum count rate limit. 
        /// </summary>
        scalefact,
        /// <summary>
        /// Bar code scanning distances. 
        /// </summary>     
        barcodescandist,
        /// <summary>
        /// Bar code reader start position of scanning (arm rotation).
        /// </summary>
        barcodestartx,    
        /// <summary>
        /// Bar code reader start position of scanning (arm 
        /// extension/retraction).
        /// </summary>
        barcodestarty,
        /// <summary>
        /// On-board injector priming speed, in uL/sec. 
        /// </summary>   
        primespeed,    
        /// <summary>
        /// On-board injector priming volume, in uL. 
        /// </summary>   
        primevol ,        
        /// <summary>
        /// Delay between pumps while priming, in milliseconds. 
        /// </summary>
        pumpdelay,
        /// <summary>
        /// Injector 1 nozzle location (x-axis, in steps). 
        /// </summary>
        primepos1x,
        /// <summary>
        /// Injector 1 nozzle location (y-axis, in steps).
        /// </summary>
        primepos1y, 
        /// <summary>
        /// Injector 2 nozzle location (x-axis, in steps). 
        /// </summary>
        primepos2x,
        /// <summary>
        /// Injector 2 nozzle location (y-axis, in steps).
        /// </summary>
        primepos2y, 
        /// <summary>
        /// Injection clockwise rotation of photodiode sensor (x-coordinates) 
        /// for taking injection data, in steps. 
        /// </summary>
        injlumipoffx, 
        /// <summary>
        /// Injection clockwise rotation of photodiode sensor (x-coordinates) 
        /// for taking injection data, in steps. 
        /// </summary>
        injlumipoffy,     
        /// <summary>
        /// Number of reads in cycle when in the correction calibration 
        /// state (done once per cycle). 
        /// </summary>
        callednumreads,       
        /// <summary>
        /// LUMI measurement integration time during calibration state i.e. 
        /// plate not seated on drawer. 
        /// </summary>
        calledinttime,
        /// <summary>
        /// Center of PMT detector with no plate on drawer. 
        /// Units are clockwise rotation, in steps. 
        /// </summary>
        calledx,
        /// <summary>
        /// Center of PMT detector with no plate on drawer. 
        /// Units are extend/retract, in steps. 
        /// </summary>
        calledy,       
        /// <summary>
        /// LUMI measurement integration time during calibration state 
        /// i.e. measuring the dark noise. 
        /// </summary>
        calleddark,   
        /// <summary>
        /// Center of PMT detector with no plate on drawer for measuring 
        /// the dark noise. Units are clockwise rotation, in steps. 
        /// </summary>
        caldarkinttime,
        /// <summary>
        /// How much to thermally adapt before measuring dark noise, in steps. 
        /// </summary>
        darkadapt,        
        /// <summary>
        /// 96-well or 384-well luminometer module installed?. 
        /// </summary>
        aperturex,        
        /// <summary>
        /// 96-well or 384-well luminometer module installed?. 
        /// </summary>
        aperturey,            
        /// <summary>
        /// Custom filter number 1.  
        /// </summary>
        Kcust1 ,          
        /// <summary>
        /// Custom filter number 2.  
        /// </summary>
        Kcust2 ,          
        /// <summary>
        /// A2 positions for landscape and portrait on off axis. 
        /// </summary>
        opticX ,              
        /// <summary>
        /// Members take their integer values from their order, starting at 0 with xalign. Inserting
        /// or reordering entries shifts the value of every later member, including this one, and
        /// breaks any stored or exchanged numbers that rely on them. Where these names are turned
        /// into text with ToString, they must keep the exact spelling and case shown here, since
        /// the enum names themselves are what gets produced.
        /// </summary>
        opticY ,          
        /// <summary>
        /// Instrument-specific calibrations methods are grouped 
        /// under a (strictly speaking nonsensical) "correction method 0". 
        /// </summary>
        KinstLedDig96,     
        /// <summary>
        ///  Instrument-specific calibrations methods are grouped 
        /// under a (strictly speaking nonsensical) "correction method 0". 
        /// </summary>
        KinstLedDig384,   
        /// <summary>
        ///  Instrument-specific calibrations methods are grouped 
        /// under a (strictly speaking nonsensical) "correction method 0". 
        /// </summary>
        KinstLedAnaPlat96 ,    
        /// <summary>
        ///  Instrument-specific calibrations methods are grouped 
        /// under a (strictly speaking nonsensical) "correction method 0". 
        /// </summary>
        KinstLedAnaPlat384 ,  
        /// <summary>
        /// Instrument-specific calibrations methods are grouped under a 
        /// (strictly speaking nonsensical) "correction method 0". 
        /// </summary>
        KinstLedAnaLow96 ,   
        ///<summary>
        ///  Instrument-specific calibrations methods are grouped under a 
        /// (strictly speaking nonsensical) "correction method 0". 
        /// </summary>
        KinstLedAnaLow384 ,    
        ///<summary>
        ///  LUMI LED intensity (currently calibrated over the range of 20-100%) 
        ///  at a nominal plate-setpoint luminescence. 
        /// </summary>
        intensLedLumi,                        
        /// <summary>
        /// PMT dead time, in microseconds. 
        /// </summary>
        DetDeadTime ,         
        /// <summary>
        /// Number of occurrences with no photons under dark conditions, 
        /// for a cumulative  measurement time of 5 seconds. 
        /// </summary>
        DetDarkCounts,        
        /// <summary>
        /// Dark current added to latest measured dark current  
        /// when subtracting dark current. 
        /// </summary>
        DetDarkOffAdd ,      
        /// <summary>
        /// For data correction, dark photon counting producing zero counts 
        /// in 5 seconds. 
        /// </summary>
        DetDarkCurrentLow ,  
        /// <summary>
        /// For data correction, dark photon counting producing zero counts 
        /// in 5 seconds. 
        /// </summary>
        DetDarkCurrentPlat ,  
        /// <summary>
        /// Correction factor between analog and digital for high signal 
        /// levels. This is derived from an analog platinum solution.
        /// </summary>
        DetCrossRluHigh ,   
        /// <summary>
        /// PMT analog-to-digital-converter reference calibration, in RLU. 
        /// </summary>
        DetCrossRluLow ,      
        /// <summary>
        /// Clockwise rotation step size, in motor steps (approximately 1/57 deg). 
        /// </summary>
        stepul ,              
        /// <summary>
        /// Ultubecate prior to instrument change (for USW). 
        /// </summary>
        ultubechange ,    
        /// <summary>
        /// Ultubecate upper tubing life limit (for USW). 
        /// </summary>
        ultot,
        // Items the calibration code reads and writes.
        custcala,
        custcalb,
        detectorRLU1DigPerM2s,
        detectorRLU2DigPerM2s,
        DetKCust1Cal,
        DetKCust2Cal,
        DetDarkOffPlsLow,
        DetDarkOffPlsPlat              
    }
}

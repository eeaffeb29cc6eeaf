/*
 * Holds a fixed table of NVRAM key/value strings for a simulated reader and answers lookups
 * against it. The constructor fills a private dictionary once through InitializeNvramDictionary,
 * and GetNvramValue is the only read path; nothing in the class changes the table afterwards.
 * Lookups are exact, case-sensitive string matches, and any non-null key not in the table yields
 * the string "0.000" instead of an error. Values are kept and returned as the literal strings
 * written here, with whatever precision each literal has.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Manages the values returned from the NVRAM_VALUES virtual command for simulated readers, which
    /// are used for instruments that attempt to do comm with the instrument.
    /// </summary>
    class SimulatedNvramValues
    {
        /// <summary>
        /// Stores the keys and values for NVRAM_VALUES 
        /// </summary>
        private Dictionary<string, string> mStoredNvramValues;

        /// <summary>
        /// Default constructor for the NVRAM value manager. Automatically populates the dictionary of NVRAM values.
        /// </summary>
        public SimulatedNvramValues()
        {
            // GetNvramValue reads the field directly, so the table must exist before any lookup;
            // filling it here guarantees that for every instance, and each instance gets its own
            // dictionary.
            InitializeNvramDictionary();
        }

        /// <summary>
        /// Put all of the nvram values in the nvram dictionary so that we can have a key and retreive an Nvram value
        /// </summary>
        private void InitializeNvramDictionary()
        {
            // A new dictionary is assigned before any Add, so a repeated call would start from an
            // empty table instead of throwing on keys already present. The default string comparer
            // is used, which is ordinal and case-sensitive.
            mStoredNvramValues = new Dictionary<string, string>();
            // Every key goes through Add, which throws ArgumentException on a duplicate, so a key
            // added twice anywhere in this list would make the constructor fail; a new entry needs
            // a name not used elsewhere, including in the letter-suffixed groups further down.
            mStoredNvramValues.Add("xalign", "79.192");
            mStoredNvramValues.Add("yalign", "65.897");
            mStoredNvramValues.Add("a1xport", "-36.000");
            mStoredNvramValues.Add("a1yport", "-169.250");
            mStoredNvramValues.Add("a1xland", "-64.750");
            mStoredNvramValues.Add("a1yland", "-66.000");
            // Values are stored verbatim with differing precision, such as twelve decimal places
            // here against three on the lines above; GetNvramValue hands back the exact string, so
            // any formatting a consumer relies on comes from these literals.
            mStoredNvramValues.Add("knorm", "75000000.000000000000");
            mStoredNvramValues.Add("knist1","0.000003753236");
            mStoredNvramValues.Add("knist2","0.000006219545");
            mStoredNvramValues.Add("knist3","0.000020076865");
            mStoredNvramValues.Add("knist4","0.000000553683");
            // Some values have no decimal point at all, such as "47" and "1" here; they are
            // returned as written and are not normalised to the three-decimal style of the
            // fallback.
            mStoredNvramValues.Add("darkoffadd","47");
            mStoredNvramValues.Add("scalefact","1");
            mStoredNvramValues.Add("barcodescandist","45.000");
            mStoredNvramValues.Add("barcodestartx","-14.000");
            mStoredNvramValues.Add("barcodestarty","0.000");
            mStoredNvramValues.Add("primespeed","230");
            mStoredNvramValues.Add("primevol","1000");
            mStoredNvramValues.Add("pumpdelay","5.000");
            mStoredNvramValues.Add("primepos1x","79.000");
            mStoredNvramValues.Add("primepos1y","66.000");
            mStoredNvramValues.Add("primepos2x","-14.000");
            mStoredNvramValues.Add("primepos2y","0.000");
            mStoredNvramValues.Add("injlumipoffx","14.100");
            mStoredNvramValues.Add("injlumipoffy","0.000");
            // Keys without a letter suffix, like this run, are single flat entries, so the caller
            // must pass the whole name exactly: "callednumreads" is found, while "CalledNumReads"
            // misses and falls through to "0.000".
            mStoredNvramValues.Add("callednumreads","5");
            mStoredNvramValues.Add("calledinttime","100.000");
            mStoredNvramValues.Add("calledx","-55.000");
            mStoredNvramValues.Add("calledy","-47.000");
            mStoredNvramValues.Add("calleddark","384");
            mStoredNvramValues.Add("caldarkinttime","1000.000");
            mStoredNvramValues.Add("darkadapt","60");
            mStoredNvramValues.Add("aperturex","60.000");
            mStoredNvramValues.Add("aperturey","50.000");
            // From here the keys fall into groups sharing a trailing letter, A through F. Each
            // group has KcustLumi<letter>1 and 2, opticLumi<letter>x and y, and
            // Kinstled<n>{dig,anaplat,analow}{96,384}Lumi<letter> for n from 1 to 4; groups E and
            // F add further keys of their own.
            mStoredNvramValues.Add("KcustLumiA1","1.000000000000");
            mStoredNvramValues.Add("KcustLumiA2","1.000000000000");
            mStoredNvramValues.Add("opticLumiAx","36.000");
            mStoredNvramValues.Add("opticLumiAy","80.000");
            // In groups A through D every Kinstled and KcustLumi string is a 1 written with
            // trailing zeros, so those groups differ from one another only in their opticLumi x
            // and y values and in the intensled keys that group A alone carries.
            mStoredNvramValues.Add("Kinstled1dig96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled1dig384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow384LumiA","1.000000000000");
            // The intensled<n>lumi keys appear only in group A, each placed right after the
            // Kinstled<n> entries for the same n; no other group has them, so a lookup such as
            // "intensled1lumiB" gets the "0.000" fallback.
            mStoredNvramValues.Add("intensled1lumi","4095");
            mStoredNvramValues.Add("Kinstled2dig96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow384LumiA","1.000000000000");
            mStoredNvramValues.Add("intensled2lumi","4095");
            mStoredNvramValues.Add("Kinstled3dig96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow384LumiA","1.000000000000");
            mStoredNvramValues.Add("intensled3lumi","3595");
            mStoredNvramValues.Add("Kinstled4dig96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat384LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow96LumiA","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow384LumiA","1.000000000000");
            mStoredNvramValues.Add("intensled4lumi","3295");
            // Group B repeats group A's layout without the intensled keys and with a different
            // opticLumi y value; the letter B must be part of the key string, since nothing maps a
            // bare name to a group.
            mStoredNvramValues.Add("KcustLumiB1","1.000000000000");
            mStoredNvramValues.Add("KcustLumiB2","1.000000000000");
            mStoredNvramValues.Add("opticLumiBx","36.000");
            mStoredNvramValues.Add("opticLumiBy","116.000");
            mStoredNvramValues.Add("Kinstled1dig96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled1dig384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat384LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow96LumiB","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow384LumiB","1.000000000000");
            // Groups C and D follow the same layout as B; their opticLumi x values are "0.000",
            // which a caller cannot tell apart from the fallback returned for a missing key.
            mStoredNvramValues.Add("KcustLumiC1","1.000000000000");
            mStoredNvramValues.Add("KcustLumiC2","1.000000000000");
            mStoredNvramValues.Add("opticLumiCx","0.000");
            mStoredNvramValues.Add("opticLumiCy","80.000");
            mStoredNvramValues.Add("Kinstled1dig96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled1dig384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat384LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow96LumiC","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow384LumiC","1.000000000000");
            mStoredNvramValues.Add("KcustLumiD1","1.000000000000");
            mStoredNvramValues.Add("KcustLumiD2","1.000000000000");
            mStoredNvramValues.Add("opticLumiDx","0.000");
            mStoredNvramValues.Add("opticLumiDy","116.000");
            mStoredNvramValues.Add("Kinstled1dig96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled1dig384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled1anaplat384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled1analow384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled2dig384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled2anaplat384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled2analow384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled3dig384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat96LumiD","1.0000000000000");
            mStoredNvramValues.Add("Kinstled3anaplat384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled3analow384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled4dig384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled4anaplat384LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow96LumiD","1.000000000000");
            mStoredNvramValues.Add("Kinstled4analow384LumiD","1.000000000000");
            // Groups E and F also carry keys containing spaces, such as "DET LumiE deadtime"; the
            // spaces are part of the key, so that exact string is found, while "DET LumiEdeadtime"
            // or a version with a doubled space returns "0.000".
            mStoredNvramValues.Add("KcustLumiE1","1.000000000000");
            mStoredNvramValues.Add("KcustLumiE2","1.000000000000");
            mStoredNvramValues.Add("DET LumiE deadtime","5.200");
            mStoredNvramValues.Add("DET LumiE darkcounts","20");
            mStoredNvramValues.Add("DET LumiE darkoffadd","46");
            mStoredNvramValues.Add("DET LumiE darkcurrentlow","9862.805");
            mStoredNvramValues.Add("DET LumiE darkcurrentplat","9862.805");
            mStoredNvramValues.Add("DET LumiE crossrluhigh","16.000");
            mStoredNvramValues.Add("DET LumiE crossrlulow","4.000");
            mStoredNvramValues.Add("opticLumiEx","-36.000");
            mStoredNvramValues.Add("opticLumiEy","80.000");
            // Unlike groups A to D, the Kinstled values in E and F vary, but each 96 entry and its
            // 384 partner with the same n and the same dig/anaplat/analow part hold identical
            // strings, e.g. Kinstled1dig96LumiE and Kinstled1dig384LumiE both give 0.004570178222.
            mStoredNvramValues.Add("Kinstled1dig96LumiE","0.004570178222");
            mStoredNvramValues.Add("Kinstled1dig384LumiE","0.004570178222");
            mStoredNvramValues.Add("Kinstled1anaplat96LumiE","0.156411319971");
            mStoredNvramValues.Add("Kinstled1anaplat384LumiE","0.156411319971");
            mStoredNvramValues.Add("Kinstled1analow96LumiE","1.440972208977");
            mStoredNvramValues.Add("Kinstled1analow384LumiE","1.440972208977");
            mStoredNvramValues.Add("Kinstled2dig96LumiE","0.002559185959");
            mStoredNvramValues.Add("Kinstled2dig384LumiE","0.002559185959");
            mStoredNvramValues.Add("Kinstled2anaplat96LumiE","0.085337206721");
            mStoredNvramValues.Add("Kinstled2anaplat384LumiE","0.085337206721");
            mStoredNvramValues.Add("Kinstled2analow96LumiE","0.741219401360");
            mStoredNvramValues.Add("Kinstled2analow384LumiE","0.741219401360");
            mStoredNvramValues.Add("Kinstled3dig96LumiE","0.000718896685");
            mStoredNvramValues.Add("Kinstled3dig384LumiE","0.000718896685");
            mStoredNvramValues.Add("Kinstled3anaplat96LumiE","0.023544434458");
            mStoredNvramValues.Add("Kinstled3anaplat384LumiE","0.023544434458");
            mStoredNvramValues.Add("Kinstled3analow96LumiE","0.231616735458");
            mStoredNvramValues.Add("Kinstled3analow384LumiE","0.231616735458");
            mStoredNvramValues.Add("Kinstled4dig96LumiE","0.001079408335");
            mStoredNvramValues.Add("Kinstled4dig384LumiE","0.001079408335");
            mStoredNvramValues.Add("Kinstled4anaplat96LumiE","0.035361420363");
            mStoredNvramValues.Add("Kinstled4anaplat384LumiE","0.035361420363");
            mStoredNvramValues.Add("Kinstled4analow96LumiE","0.346296846867");
            mStoredNvramValues.Add("Kinstled4analow384LumiE","0.346296846867");
            // Group F mirrors group E key for key with its own DET, opticLumi and Kinstled values;
            // the two groups share the same deadtime, crossrluhigh and crossrlulow strings and the
            // same opticLumi x value.
            mStoredNvramValues.Add("KcustLumiF1","1.000000000000");
            mStoredNvramValues.Add("KcustLumiF2","1.000000000000");
            mStoredNvramValues.Add("DET LumiF deadtime","5.200");
            mStoredNvramValues.Add("DET LumiF darkcounts","24");
            mStoredNvramValues.Add("DET LumiF darkoffadd","50");
            mStoredNvramValues.Add("DET LumiF darkcurrentlow","33632.438");
            mStoredNvramValues.Add("DET LumiF darkcurrentplat","33632.438");
            mStoredNvramValues.Add("DET LumiF crossrluhigh","16.000");
            mStoredNvramValues.Add("DET LumiF crossrlulow","4.000");
            mStoredNvramValues.Add("opticLumiFx","-36.000");
            mStoredNvramValues.Add("opticLumiFy","116.000");
            mStoredNvramValues.Add("Kinstled1dig96LumiF","0.004174257629");
            mStoredNvramValues.Add("Kinstled1dig384LumiF","0.004174257629");
            mStoredNvramValues.Add("Kinstled1anaplat96LumiF","0.159765645862");
            mStoredNvramValues.Add("Kinstled1anaplat384LumiF","0.159765645862");
            mStoredNvramValues.Add("Kinstled1analow96LumiF","1.533148050308");
            mStoredNvramValues.Add("Kinstled1analow384LumiF","1.533148050308");
            mStoredNvramValues.Add("Kinstled2dig96LumiF","0.002398325829");
            mStoredNvramValues.Add("Kinstled2dig384LumiF","0.002398325829");
            mStoredNvramValues.Add("Kinstled2anaplat96LumiF","0.089052155614");
            mStoredNvramValues.Add("Kinstled2anaplat384LumiF","0.089052155614");
            mStoredNvramValues.Add("Kinstled2analow96LumiF","0.818854808807");
            mStoredNvramValues.Add("Kinstled2analow384LumiF","0.818854808807");
            mStoredNvramValues.Add("Kinstled3dig96LumiF","0.000721554621");
            mStoredNvramValues.Add("Kinstled3dig384LumiF","0.000721554621");
            mStoredNvramValues.Add("Kinstled3anaplat96LumiF","0.026163749397");
            mStoredNvramValues.Add("Kinstled3anaplat384LumiF","0.026163749397");
            mStoredNvramValues.Add("Kinstled3analow96LumiF","0.243863224983");
            mStoredNvramValues.Add("Kinstled3analow384LumiF","0.243863224983");
            mStoredNvramValues.Add("Kinstled4dig96LumiF","0.000961724727");
            mStoredNvramValues.Add("Kinstled4dig384LumiF","0.000961724727");
            mStoredNvramValues.Add("Kinstled4anaplat96LumiF","0.034515399486");
            mStoredNvramValues.Add("Kinstled4anaplat384LumiF","0.034515399486");
            mStoredNvramValues.Add("Kinstled4analow96LumiF","0.317683875561");
            mStoredNvramValues.Add("Kinstled4analow384LumiF","0.317683875561");
            // The inj keys exist only for groups E and F, each in a p and an m variant with
            // stepul, ultubechange and ultot entries; the long fractional tails on some stepul
            // strings are returned unchanged like every other value.
            mStoredNvramValues.Add("inj p LumiE stepul","90.199996948242");
            mStoredNvramValues.Add("inj p LumiE ultubechange","75000000");
            mStoredNvramValues.Add("inj p LumiE ultot","374600");
            mStoredNvramValues.Add("inj m LumiE stepul","92.800003051758");
            mStoredNvramValues.Add("inj m LumiE ultubechange","75000000");
            mStoredNvramValues.Add("inj m LumiE ultot","1370000");
            mStoredNvramValues.Add("inj p LumiF stepul","92.000000000000");
            mStoredNvramValues.Add("inj p LumiF ultubechange","75000000");
            mStoredNvramValues.Add("inj p LumiF ultot","48075");
            mStoredNvramValues.Add("inj m LumiF stepul","93.199996948242");
            mStoredNvramValues.Add("inj m LumiF ultubechange","75000000");
            // This is the last Add; once it completes the table is full and nothing in this class
            // modifies it again.
            mStoredNvramValues.Add("inj m LumiF ultot","66000");
        }

        /// <summary>
        /// Retreive an Nvram value for a specific key
        /// </summary>
        /// <param name="key">The key that will be used to access the Nvram value</param>
        /// <returns>The Nvram value, if it exists, for the specified key</returns>
        public string GetNvramValue(string key)
        {
            // ContainsKey guards the indexer, which would throw KeyNotFoundException for an absent
            // key; a null key throws ArgumentNullException at this check, so the fallback below
            // covers only non-null keys that are missing.
            if(mStoredNvramValues.ContainsKey(key))
            {
                // The result is the literal from the table, e.g. "callednumreads" gives "5" and
                // "calledinttime" gives "100.000", not a parsed or reformatted number.
                return mStoredNvramValues[key];
            }
            else
            {
                // A missing key and a stored zero look the same to the caller: "barcodestarty" is
                // stored as "0.000" and an unknown key such as "nosuchkey" falls back to the same
                // string, so this method cannot report whether a key exists.
                return "0.000";  //Important for MultiMode plates because this will return something for those keys (and this is an acceptable nvram value)
            }
        }

    }
}

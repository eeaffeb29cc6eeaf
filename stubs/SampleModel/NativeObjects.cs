// Stand-in for the objects of the native sample model that DocumentModelWrapper wraps: the
// document manager, documents, experiments, sections, wells, formulas, columns, samples and plots.
// Each object the code creates or asks for is a block of zeroed native memory, so the wrapper's
// own reads at fixed offsets (the calculator flags of a section at 204 to 211, of a formula or a
// column at 5 and 6) find zeros, and the block's address is registered with the state the object
// holds; NativeFunctions finds that state again by the address. Nothing here calculates.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SampleModel
{
    /// <summary>
    /// One native object: its block, the name the code gave it through a native call, and the
    /// list of its parent that holds it.
    /// </summary>
    internal class NativeObject
    {
        /// <summary>Room for the furthest fixed offset the wrapper reads, a plot's at 300.</summary>
        private const int BlockSize = 512;

        private static readonly Dictionary<IntPtr, NativeObject> sObjects = new Dictionary<IntPtr, NativeObject>();

        public readonly IntPtr Address;
        public string Name;
        private List<NativeObject> mOwner;

        public NativeObject() : this(BlockSize)
        {
        }

        protected NativeObject(int size)
        {
            Address = Allocate(size);
            lock (sObjects)
                sObjects.Add(Address, this);
        }

        /// <summary>The object registered at the address, or null when there is none of that kind.</summary>
        public static unsafe T Find<T>(void* address) where T : NativeObject
        {
            NativeObject found;
            lock (sObjects)
                sObjects.TryGetValue((IntPtr)address, out found);
            return found as T;
        }

        public static unsafe IntPtr Allocate(int size)
        {
            IntPtr block = Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++)
                ((byte*)block)[i] = 0;
            return block;
        }

        /// <summary>Inserts the object at the index, or at the end when the index lies past it.</summary>
        public static T Insert<T>(List<NativeObject> list, uint index, T item) where T : NativeObject
        {
            list.Insert((int)Math.Min(index, (uint)list.Count), item);
            item.mOwner = list;
            return item;
        }

        public static T Add<T>(List<NativeObject> list, T item) where T : NativeObject
        {
            return Insert(list, uint.MaxValue, item);
        }

        public static void Move(List<NativeObject> list, uint fromIndex, uint toIndex)
        {
            NativeObject item = list[(int)fromIndex];
            list.RemoveAt((int)fromIndex);
            list.Insert((int)toIndex, item);
        }

        public static NativeObject Named(List<NativeObject> list, string name, StringComparison comparison = StringComparison.Ordinal)
        {
            return list.Find(item => string.Equals(item.Name, name, comparison));
        }

        /// <summary>
        /// Takes the object out of its parent's list and forgets its address. The block stays
        /// allocated, so a wrapper that still holds the address reads zeros, not freed memory.
        /// </summary>
        public void Remove()
        {
            if (mOwner != null)
                mOwner.Remove(this);
            mOwner = null;
            lock (sObjects)
                sObjects.Remove(Address);
        }

        public static void Clear(List<NativeObject> list)
        {
            foreach (NativeObject item in list.ToArray())
                item.Remove();
        }
    }

    internal class DocumentManagerObject : NativeObject
    {
        public readonly List<NativeObject> Documents = new List<NativeObject>();
        public bool CalculationsEnabled;
    }

    internal class DocumentObject : NativeObject
    {
        public readonly List<NativeObject> Experiments = new List<NativeObject>();
    }

    internal class ExperimentObject : NativeObject
    {
        public readonly List<NativeObject> Sections = new List<NativeObject>();
    }

    /// <summary>A section of an experiment, with its named formulas in the order added.</summary>
    internal class SubsectionObject : NativeObject
    {
        public readonly List<NativeObject> Formulas = new List<NativeObject>();
    }

    internal class NoteObject : SubsectionObject
    {
    }

    internal unsafe class FormulaObject : NativeObject
    {
        public string Text;
        public readonly NumberFormat* Format = (NumberFormat*)Allocate(sizeof(NumberFormat));

        public FormulaObject(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }

    /// <summary>A column of a group: its name is the name of its formula.</summary>
    internal class ColumnObject : NativeObject
    {
        public readonly FormulaObject Formula;

        public ColumnObject(string name, string text)
        {
            Name = name;
            Formula = new FormulaObject(name, text);
        }
    }

    internal struct SampleWell
    {
        public IntPtr Container;
        public ushort Row;
        public ushort Column;
    }

    internal class SampleObject : NativeObject
    {
        public readonly Dictionary<uint, double> Values = new Dictionary<uint, double>();
        public readonly List<SampleWell> Wells = new List<SampleWell>();
    }

    internal class GroupObject : SubsectionObject
    {
        public readonly List<NativeObject> Columns = new List<NativeObject>();
        public readonly List<NativeObject> Samples = new List<NativeObject>();
        public readonly List<NativeObject> Descriptors = new List<NativeObject>();
        public readonly SampleObject Blank = new SampleObject();
    }

    internal class StringVectorObject : NativeObject
    {
        public string[] Items = new string[0];
    }

    /// <summary>The settings of one fit parameter of a graph or a plot.</summary>
    internal class FitParameter
    {
        public ParameterSettings.FormulaRole Role;
        public bool CalculateConfidenceInterval;
        public string Formula = string.Empty;
    }

    /// <summary>
    /// A graph or a plot: its fit settings block, laid out as the wrapper reads it (the model at
    /// 0, the parameter vector at 4, the global fit flag at 40, the reference plot at 44, the
    /// confidence method at 48, the significance at 56, two more flags at 64 and 65), and the
    /// settings of its parameters by index. Which parameters a model has only the engine knows.
    /// </summary>
    internal unsafe class FitObject : SubsectionObject
    {
        public readonly byte* FitSettings = (byte*)Allocate(72);
        private readonly Dictionary<uint, FitParameter> mParameters = new Dictionary<uint, FitParameter>();

        public FitParameter Parameter(uint index)
        {
            FitParameter parameter;
            if (!mParameters.TryGetValue(index, out parameter))
                mParameters[index] = parameter = new FitParameter();
            return parameter;
        }
    }

    internal class GraphObject : FitObject
    {
        public readonly List<NativeObject> Plots = new List<NativeObject>();
    }

    internal class PlotObject : FitObject
    {
        /// <summary>The X, Y and weight formulas.</summary>
        public readonly string[] DataFormulas = { string.Empty, string.Empty, string.Empty };
        public string FunctionName = string.Empty;
        public bool UseWeighting;
        public bool WeightsAreInverseVariances;
    }

    /// <summary>
    /// The data of one well or cuvette: its measurements by time and spectral index (unread ones
    /// are NaN), the reference measurements of a cuvette, its time reference and time origins.
    /// </summary>
    internal unsafe class WellObject : NativeObject
    {
        public ushort TimeSamples;
        public ushort SpectralSamples;
        public Measurement* Data;
        public ushort ReferenceTimeSamples;
        public ushort ReferenceSpectralSamples;
        public Measurement* Reference;
        public CTimePoint* TimeOrigins;
        public ushort TimeReferenceIndex;
        public uint PointsRead;
        public bool Masked;
        public double[] External = new double[0];

        /// <summary>The time reference is the well's own block.</summary>
        public CTimePoint* TimeReference
        {
            get { return (CTimePoint*)Address; }
        }

        public WellObject(ushort timeSamples, ushort spectralSamples) : base(sizeof(CTimePoint))
        {
            Initialize(timeSamples, spectralSamples);
        }

        public void Initialize(ushort timeSamples, ushort spectralSamples)
        {
            Marshal.FreeHGlobal((IntPtr)Data);
            Marshal.FreeHGlobal((IntPtr)TimeOrigins);
            Data = NewMeasurements(timeSamples * spectralSamples);
            TimeOrigins = (CTimePoint*)Allocate(Math.Max(1, (int)spectralSamples) * sizeof(CTimePoint));
            TimeSamples = timeSamples;
            SpectralSamples = spectralSamples;
            PointsRead = 0;
        }

        public void InitializeReference(ushort timeSamples, ushort spectralSamples)
        {
            Marshal.FreeHGlobal((IntPtr)Reference);
            Reference = NewMeasurements(timeSamples * spectralSamples);
            ReferenceTimeSamples = timeSamples;
            ReferenceSpectralSamples = spectralSamples;
        }

        /// <summary>Grows the time axis to the new total; the samples already there are kept.</summary>
        public void Extend(ushort timeSamples)
        {
            if (timeSamples <= TimeSamples)
                return;
            Measurement* data = NewMeasurements(timeSamples * SpectralSamples);
            for (int i = 0; i < TimeSamples * SpectralSamples; i++)
                data[i] = Data[i];
            Marshal.FreeHGlobal((IntPtr)Data);
            Data = data;
            TimeSamples = timeSamples;
        }

        /// <summary>The measurement at the indices, or null outside the data.</summary>
        public Measurement* Sample(ushort timeIndex, ushort spectralIndex)
        {
            return (timeIndex < TimeSamples && spectralIndex < SpectralSamples) ? Data + timeIndex * SpectralSamples + spectralIndex : null;
        }

        public Measurement* ReferenceSample(ushort timeIndex, ushort spectralIndex)
        {
            return (timeIndex < ReferenceTimeSamples && spectralIndex < ReferenceSpectralSamples) ? Reference + timeIndex * ReferenceSpectralSamples + spectralIndex : null;
        }

        public CTimePoint* TimeOrigin(ushort spectralIndex)
        {
            return (spectralIndex < SpectralSamples) ? TimeOrigins + spectralIndex : null;
        }

        /// <summary>Frees the well's data and forgets it, once its section no longer has it.</summary>
        public void Release()
        {
            Marshal.FreeHGlobal((IntPtr)Data);
            Marshal.FreeHGlobal((IntPtr)Reference);
            Marshal.FreeHGlobal((IntPtr)TimeOrigins);
            Data = Reference = null;
            TimeOrigins = null;
            Remove();
        }

        /// <summary>A block of measurements with every field NaN, for data not read yet.</summary>
        public static Measurement* NewMeasurements(int count)
        {
            Measurement* block = (Measurement*)Allocate(Math.Max(1, count) * sizeof(Measurement));
            for (int i = 0; i < Math.Max(1, count); i++)
                block[i] = NotRead;
            return block;
        }

        public static readonly Measurement NotRead = new Measurement { mValue = double.NaN, mValueB = double.NaN, mTime = double.NaN, mTimeB = double.NaN, mTemperature = float.NaN };
    }

    /// <summary>
    /// A plate section or a cuvette set: its wells row by row (a cuvette set has one column and a
    /// row per cuvette), the data sizes new wells get, its flags, properties, blanks and read
    /// details.
    /// </summary>
    internal unsafe class SampleContainerObject : SubsectionObject
    {
        public ushort Columns;
        public ushort TimeSamples;
        public ushort SpectralSamples;
        public readonly List<WellObject> Wells = new List<WellObject>();
        public bool DataTimed;
        public bool TimeIntervalIsConstant;
        public bool DataSpectral;
        public bool DataIsFP;
        public bool DataIsWellScan;
        public bool DataIsDualRead;
        public double TimeInterval;
        public double TemperatureSetPoint;
        public double PathCheck900;
        public double PathCheck998;
        public string ReadStartTime = string.Empty;
        public string ReadByUserName = string.Empty;
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        public readonly List<IntPtr> Blanks = new List<IntPtr>();
        public readonly StringVectorObject ExternalDataTypes = new StringVectorObject();

        public ushort Rows
        {
            get { return (ushort)(Columns == 0 ? 0 : Wells.Count / Columns); }
        }

        public WellObject Well(ushort rowIndex, ushort colIndex)
        {
            return (rowIndex < Rows && colIndex < Columns) ? Wells[rowIndex * Columns + colIndex] : null;
        }

        /// <summary>New wells, each with the data sizes last given; the old ones are released.</summary>
        public void SetDimensions(ushort rows, ushort columns)
        {
            foreach (WellObject well in Wells)
                well.Release();
            Wells.Clear();
            Columns = columns;
            for (int i = 0; i < rows * columns; i++)
                Wells.Add(new WellObject(TimeSamples, SpectralSamples));
        }

        public void Initialize(ushort timeSamples, ushort spectralSamples)
        {
            TimeSamples = timeSamples;
            SpectralSamples = spectralSamples;
            foreach (WellObject well in Wells)
                well.Initialize(timeSamples, spectralSamples);
        }

        public void AddBlank(ushort rowIndex, ushort colIndex)
        {
            foreach (IntPtr blank in Blanks)
            {
                if (((WellLocation*)blank)->mRowIndex == rowIndex && ((WellLocation*)blank)->mColIndex == colIndex)
                    return;
            }
            WellLocation* location = (WellLocation*)Allocate(sizeof(WellLocation));
            location->mRowIndex = rowIndex;
            location->mColIndex = colIndex;
            Blanks.Add((IntPtr)location);
        }
    }
}

/*
 * Holds a plate's grid size, its reading and instrument settings, and a map of well identifiers.
 * The map is built in one of three ways: by numbering sample wells at construction, by reading a
 * DataRow whose wells come from child rows or from a gzip-compressed binary blob, or by copying
 * another layout. SetMinMax must run after the map changes, because it refreshes the used-well
 * count and the bounding rows and columns that the read-only properties return. Only the well map
 * takes part in binary serialization; SerialzeContainer writes it out compressed, and LoadData
 * reads it back through a binder that limits which types may be created.
 */
namespace Apex.Extensibility.Layouts
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using Apex.Extensibility.Interfaces;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using Nordanix.Analysis;
    using Nordanix.Controls;
    using ResourceReader = Nordanix.ResourceReader;
    using Utilities = Nordanix.Utilities;

    /// <summary>
    /// Describes the layout of the wells on a plate for a specific group of samples.
    /// </summary>
    [Serializable]
    public class Layout : ILayout
    {
        /// <summary>
        /// Bounds of the occupied wells, 1-based and inclusive. They stay 0 until SetMinMax finds
        /// at least one used well.
        /// </summary>
        [NonSerialized()] private int _minrow = 0;
        [NonSerialized()] private int _maxrow = 0;
        [NonSerialized()] private int _mincol = 0;
        [NonSerialized()] private int _maxcol = 0;
        /// <summary>
        /// Number of entries in the well map as of the last SetMinMax call or the numbering
        /// constructor. Direct edits through Wells are not reflected until SetMinMax runs again.
        /// </summary>
        [NonSerialized()] private int _wellsused = 0;
        /// <summary>
        /// Rows times columns, fixed when the layout is built or loaded. The Rows and Cols setters
        /// do not recompute it, and PlateFormat is derived from it.
        /// </summary>
        [NonSerialized()] private int _wellcount;
        [NonSerialized()] private PlateLabel _label;
        /// <summary>
        /// True after the numbering constructor and after LoadData. LoadData returns true whenever
        /// it completes, including when decompression or deserialization failed and was only
        /// traced.
        /// </summary>
        [NonSerialized()] private bool _isloaded;
        [NonSerialized()] private bool _multiLayout;

        [NonSerialized()] private int _idlayout;
        [NonSerialized()] private string _pid = "";
        [NonSerialized()] private string _name = "";
        [NonSerialized()] private int _rows = 8;
        [NonSerialized()] private int _cols = 12;
        /// <summary>
        /// The only field without NonSerialized, so a serialized Layout carries just this map.
        /// Every other setting must come from the DataRow columns or the constructors.
        /// </summary>
        private WellIdentifierMap _wells; // contains WellIdentifier object
        [NonSerialized()] private bool _lidded;
        [NonSerialized()] private ProcModes _filldirection = ProcModes.Row;
        [NonSerialized()] private ProcModes _measdir = ProcModes.Row;
        [NonSerialized()] private ProcModes _repldir = ProcModes.Row;
        /// <summary>
        /// Defaults to 1 here, but LoadData sets 0 when the ReplicatesCount column is null.
        /// </summary>
        [NonSerialized()] private int _replcount = 1;
        [NonSerialized()] private int _repeatcount = 1;
        /// <summary>
        /// LoadData uses the same -1.0 for a null StartReadingHeight column.
        /// </summary>
        [NonSerialized()] private double _startReadingHeight = -1.0;
        [NonSerialized()] private PlateOrientation _orient;
        [NonSerialized()] private MeasureTech _optimizationTechnic = MeasureTech.Absorbance;
        [NonSerialized()] private string _instrumentName;
        [NonSerialized()] private string _instrumentClass;
        [NonSerialized()] private string _instrumentSerialNr;
        /// <summary>
        /// LoadData falls back to the same value for a null DateReadingHeight column.
        /// </summary>
        [NonSerialized()] private DateTime _readingHeight = new DateTime(2007, 1, 1);

        /// <summary>
        /// Selects every cell with direction 0 under the name STANDARD. For example, 8 rows by 12
        /// columns number 96 sample wells, S1 to S96.
        /// </summary>
        public Layout(Int32 rows, Int32 cols)
            : this(rows, cols, (rows * cols), 0, "STANDARD")
        { }

        /// <summary>
        /// Validates the size, then numbers the first selectedwells cells as sample identifiers S1,
        /// S2, and so on, in the order chosen by direction, which is cast straight to ProcModes.
        /// Passing 0 selected wells gives an empty map, which GetTempLayout and CopyLayout use
        /// before adding their own wells. A localized exception is thrown for non-positive rows or
        /// columns and for more selected wells than cells.
        /// </summary>
        public Layout(Int32 rows, Int32 cols, Int32 selectedwells, Int32 direction, string name)
        {
            this._rows = rows;
            this._cols = cols;
            if (rows <= 0)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_Rows_not_set_on_Layout")));
            }
            if (cols <= 0)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_Columns_not_set_on_Layout")));
            }
            // A null name falls back to STANDARD; any other value is kept as given.
            _name = name == null ? "STANDARD" : name;

            _measdir = (ProcModes)direction;

            _wellsused = selectedwells;
            _wellcount = _rows * _cols;
            // Checked before the map is built. For example, 2 rows by 3 columns with 7 selected
            // wells throws, while 6 fills every cell.
            if (_wellsused > _wellcount)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_Used_Wells_greater_than_available_Well_count")));
            }

            _wells = new WellIdentifierMap(rows, cols);
            // updn is both the running sample number and the stop condition of both loops, so
            // numbering ends exactly after selectedwells cells.
            int updn = 0;
            // With Row the outer loop walks columns, so numbering runs down each column first. For
            // example, 2 rows, 3 columns and 4 wells give (1,1)=S1, (2,1)=S2, (1,2)=S3, (2,2)=S4.
            if (_measdir == ProcModes.Row)
            {
                for (int col = 1; (col <= _cols) && (updn < _wellsused); col++)
                {
                    for (int row = 1; (row <= _rows) && (updn < _wellsused); row++)
                    {
                        updn++;
                        _wells.Add(row, col, "S", updn);
                    }
                }
            }
            else
            {
                // Any other direction walks each row first. The same 2 by 3 plate with 4 wells
                // gives (1,1)=S1, (1,2)=S2, (1,3)=S3, (2,1)=S4.
                for (int row = 1; (row <= _rows) && (updn < _wellsused); row++)
                {
                    for (int col = 1; (col <= _cols) && (updn < _wellsused); col++)
                    {
                        updn++;
                        _wells.Add(row, col, "S", updn);
                    }
                }
            }

            // Sets WellsUsed and the bounds from the new map; the column-first example above
            // yields rows 1 to 2 and columns 1 to 2.
            SetMinMax();

            _isloaded = true;
        }

        /// <summary>
        /// LoadData throws for a missing DataSet, table or row before any field is set; otherwise
        /// isLoaded takes its result.
        /// </summary>
        public Layout(DataSet ds)
        {
            _isloaded = LoadData(ds);
        }

        /// <summary>
        /// Loads straight from a single Layout row without the DataSet checks; a null row throws.
        /// </summary>
        public Layout(DataRow dr)
        {
            _isloaded = LoadData(dr);
        }


        /// <summary>
        /// Scans every cell from column 1 to Cols and row 1 to Rows. It narrows the bounds around
        /// cells holding an identifier whose IdentifierType is not null. The start values are
        /// inverted (the minimum at the far edge, the maximum at 1), so the first hit sets both.
        /// For example, on 8 by 12, wells at row 2 column 3 and row 4 column 1 give MinRow 2,
        /// MaxRow 4, MinCol 1 and MaxCol 3.
        /// </summary>
        public void SetMinMax()
        {
            int miny = _rows;
            int maxy = 1;
            int minx = _cols;
            int maxx = 1;
            // Taken from the map's Count; it also decides below whether the bounds are written.
            _wellsused = _wells.Count;

            for (int x = 1; x <= _cols; x++)
            {
                for (int y = 1; y <= _rows; y++)
                {
                    if (_wells[y, x] != null && _wells[y, x].IdentifierType != null &&
                        _cols >= x && _rows >= y)
                    {
                        if (y < miny)
                        {
                            miny = y;
                        }

                        if (x < minx)
                        {
                            minx = x;
                        }

                        if (y > maxy)
                        {
                            maxy = y;
                        }

                        if (x > maxx)
                        {
                            maxx = x;
                        }
                    }
                }
            }

            // An empty map keeps the previous bounds instead of writing the inverted start values.
            if (_wellsused > 0)
            {
                this._minrow = miny;
                this._maxrow = maxy;
                this._mincol = minx;
                this._maxcol = maxx;
            }
        }

        /// <summary>
        /// Copies the plate settings from the Layout row, using a fixed default for each null
        /// column. It then fills the well map from one of two sources chosen by UnCompressedSize:
        /// child rows when that column is null or 0, otherwise the compressed Serialized blob. A
        /// missing column or a cell of the wrong type throws out of this method. Failures inside
        /// the two well-loading paths are caught and traced, and SetMinMax runs at the end either
        /// way.
        /// </summary>
        protected bool LoadData(DataRow lr)
        {
            if (lr == null)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_DataRow_not_set")));
            }

            _pid = (lr["PlateID"] == Convert.DBNull) ? "" : (string)lr["PlateID"];
            _name = (lr["LabwareName"] == Convert.DBNull) ? "" : (string)lr["LabwareName"];
            _rows = (lr["Wells_Y"] == Convert.DBNull) ? 8 : (Int32)lr["Wells_Y"];
            _cols = (lr["Wells_X"] == Convert.DBNull) ? 12 : (Int32)lr["Wells_X"];
            _label = (lr["LabelType"] == Convert.DBNull) ? PlateLabel.Alpha : (PlateLabel)lr["LabelType"];
            // These two columns go through ToString and Enum.Parse, so they may hold the member
            // name or its number as text. MeasDirection below is unboxed directly and must hold a
            // boxed ProcModes or a value of its underlying type.
            _repldir = (lr["ReplicatesDirection"] == Convert.DBNull) ? ProcModes.Row :
                       (ProcModes)Enum.Parse(typeof(ProcModes), lr["ReplicatesDirection"].ToString());
            _filldirection = (lr["FillingDirection"] == Convert.DBNull) ? ProcModes.Row :
                             (ProcModes)Enum.Parse(typeof(ProcModes), lr["FillingDirection"].ToString());
            _lidded = (lr["Lidded"] == Convert.DBNull) ? false : (bool)lr["Lidded"];
            _replcount = (lr["ReplicatesCount"] == Convert.DBNull) ? 0 : (Int32)lr["ReplicatesCount"];
            _repeatcount = (lr["RepeatNumber"] == Convert.DBNull) ? 1 : (Int32)lr["RepeatNumber"];
            // bool.Parse on the text accepts a boxed bool or the words True and False in any case.
            // It throws on anything else.
            _multiLayout = (lr["MultiLayout"] == Convert.DBNull) ? false : bool.Parse(lr["MultiLayout"].ToString());
            _measdir = (lr["MeasDirection"] == Convert.DBNull) ? ProcModes.Row : (ProcModes)lr["MeasDirection"];
            _orient = (lr["PlateOrientation"] == Convert.DBNull) ? PlateOrientation.Landscape : (PlateOrientation)lr["PlateOrientation"];
            _optimizationTechnic = (lr["OptimizationTechnic"] == Convert.DBNull) ? MeasureTech.Absorbance :
                                   (MeasureTech)lr["OptimizationTechnic"];
            _instrumentName = (lr["InstrumentName"] == Convert.DBNull) ? "" : (string)lr["InstrumentName"];
            _instrumentClass = (lr["InstrumentClass"] == Convert.DBNull) ? "" : (string)lr["InstrumentClass"];
            _instrumentSerialNr = (lr["InstrumentSerialNr"] == Convert.DBNull) ? "" : (string)lr["InstrumentSerialNr"];
            // A fresh empty map sized to the loaded grid replaces any earlier one, so both paths
            // below start empty and a failed path leaves no wells.
            this._wellsused = 0;
            this._wellcount = _rows * _cols;
            this._wells = new WellIdentifierMap(_rows, _cols);

            _startReadingHeight = lr["StartReadingHeight"] == Convert.DBNull ? -1.0 : (double)lr["StartReadingHeight"];
            _readingHeight = (lr["DateReadingHeight"] == Convert.DBNull) ? new DateTime(2007, 1, 1) :
                             (DateTime)lr["DateReadingHeight"];
            // A null size or a size of 0 selects the row-by-row path; any other number is taken as
            // the byte length of the decompressed blob.
            if (lr["UnCompressedSize"] == Convert.DBNull || Int64.Parse(lr["UnCompressedSize"].ToString()) == 0)
            {
                // act counts only the child rows that fail and fall back to AddOldIdentifier.
                // Those legacy wells therefore become S1, S2, and so on, in child-row order.
                Int32 act = 1;
                foreach (DataRow dr in lr.GetChildRows("LayoutWells"))
                {
                    try
                    {
                        // The cell is assigned before its Status, SID and dilution are set. If a
                        // later step throws, the parsed identifier stays in place unless
                        // AddOldIdentifier overwrites it.
                        this._wells[(Int32)dr["Well_Y"], (Int32)dr["Well_X"]] = WellIdentifier.Parse(dr["Name"].ToString());
                        this._wells[(Int32)dr["Well_Y"], (Int32)dr["Well_X"]].Status = (dr["AnalysisState"] == Convert.DBNull) ? AnalysisStatus.OK : (AnalysisStatus)dr["AnalysisState"];
                        this._wells[(Int32)dr["Well_Y"], (Int32)dr["Well_X"]].SID = dr["IdentifikationNr"].ToString();

                        // Only results of type DilFactor are read. When several detail rows carry
                        // a value, the last one read wins.
                        foreach (DataRow resCase in dr.GetChildRows("WellsResult"))
                        {
                            if (resCase["ResultType"].ToString() == "DilFactor")
                            {
                                foreach (DataRow resCaseDetail in resCase.GetChildRows("ResultWellData"))
                                {
                                    if (resCaseDetail["Value"] != null && resCaseDetail["Value"] != Convert.DBNull)
                                    {
                                        this._wells[(Int32)dr["Well_Y"], (Int32)dr["Well_X"]].DilutionFactor = (double)resCaseDetail["Value"];
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception exc)
                    {
                        this.AddOldIdentifier(dr["Name"].ToString(), (Int32)dr["Well_Y"], (Int32)dr["Well_X"], act++);
                        Trace.WriteLine("Layout: LoadData: " + exc.Message);
                    }
                }
                // Only this path reads the BlankValidity column; a null value gives Plate.
                this._wells.BlankValidity = (BlankValidity)(lr["BlankValidity"] == Convert.DBNull ? BlankValidity.Plate : lr["BlankValidity"]);
            }
            else
            {
                DateTime time = DateTime.Now;
                try
                {
                    GZipStream container = new GZipStream(new MemoryStream((byte[])lr["Serialized"]), CompressionMode.Decompress, false);
                    // The buffer length comes from the stored UnCompressedSize. Read may return
                    // fewer bytes than asked, so the loop continues until the buffer is full or
                    // the stream ends.
                    Byte[] buffer = new Byte[Int64.Parse(lr["UnCompressedSize"].ToString())];
                    int totalRead = 0;
                    int bytesRead;
                    while (totalRead < buffer.Length && (bytesRead = container.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                    {
                        totalRead += bytesRead;
                    }
                    // Read before Close, because closing the GZipStream with leaveOpen false
                    // disposes the MemoryStream beneath it, and its Length would then throw.
                    Int64 sizeCompressed = container.BaseStream.Length;
                    container.Close();
                    TimeSpan d1 = DateTime.Now.Subtract(time);
                    Trace.WriteLine("UnZipping Layout: Time: " + string.Format("{0} ms", d1.TotalMilliseconds.ToString("0")) +
                              "  Size: " + sizeCompressed.ToString() + " -> " + buffer.Length.ToString() + " Bytes");

                    DateTime timeDeserialize = DateTime.Now;
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter myDeSerializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The binder is consulted for each type named in the stream. Any type outside
                    // its allow list throws, which aborts deserialization into the catch below.
                    myDeSerializer.Binder = new LayoutBinder();
                    // A decompressed buffer shorter than 2 bytes, as with an UnCompressedSize of
                    // 1, makes the raw Serialized bytes be deserialized instead.
                    Layout diagnosticsLayoutDataObject = (Layout)myDeSerializer.Deserialize(new MemoryStream
                                                                                                            ((buffer == null || buffer.Length < 2 ? ((byte[])lr["Serialized"]) : buffer)));
                    TimeSpan timeDeserializeSpan = DateTime.Now.Subtract(timeDeserialize);
                    Trace.WriteLine(string.Format("Deserializing RawData: Time: {0} ms, Size: {1} - {2} Bytes, Saved: {3}",
                                                                     timeDeserializeSpan.TotalMilliseconds.ToString("0"),
                                                                            sizeCompressed, buffer.Length, buffer.Length - sizeCompressed));

                    // Only the well map is taken from the deserialized object, which matches the
                    // single serialized field.
                    this._wells = diagnosticsLayoutDataObject.Wells;

                    TimeSpan timeComplete = DateTime.Now.Subtract(timeDeserialize);
                    Trace.WriteLine(string.Format("Deserializing Completed: Time: {0} ms",
                                                                     timeComplete.TotalMilliseconds.ToString("0")));


                }
                catch (Exception exc)
                {
                    // On failure the empty map from above remains, so the layout ends up with no
                    // wells and LoadData still returns true.
                    Trace.WriteLine("RawDataContainer::Deserialization: " + exc.Message);
                }
            }
            // Recomputes WellsUsed and the bounds from whichever map was loaded; an empty map
            // leaves the bounds at their previous values.
            this.SetMinMax();

            Trace.WriteLine("Layout Selections:" +
                      "  Min row :" + _minrow +
                      " min col :" + _mincol +
                      " max row :" + _maxrow +
                      " max col :" + _maxcol +
                      " WellCount :" + _wellcount +
                      " WellsUsed :" + this.WellsUsed);

            return true;
        }

        /// <summary>
        /// Requires at least one table, a General table, and a Layout table with at least one row,
        /// throwing a localized exception otherwise. The General table is only checked for
        /// presence; only the first Layout row is loaded.
        /// </summary>
        protected bool LoadData(DataSet ds)
        {
            if (ds == null)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_DataSet_not_set")));
            }
            if (ds.Tables.Count == 0)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_No_Table_in_DataSet")));
            }
            if (ds.Tables["General"] == null)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_General_Table_not_found_in_DataSet")));
            }
            if (ds.Tables["Layout"] == null)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_Table_not_found_in_DataSet")));
            }
            if (ds.Tables["Layout"].Rows.Count < 1)
            {
                throw (new Exception(ResourceReader.Resources.Text.GetText("Layout_No_Rows_in_Layout_Table")));
            }
            return LoadData(ds.Tables["Layout"].Rows[0]);
        }

        /// <summary>
        /// Binary-serializes this layout, which writes only the well map, and gzips the bytes into
        /// a new MemoryStream. size receives the uncompressed length, so the pair has the shape
        /// LoadData reads back from UnCompressedSize and Serialized. On any exception the error is
        /// traced and null is returned. size then holds 0, or the uncompressed length if
        /// serialization had already finished.
        /// </summary>
        public MemoryStream SerialzeContainer(out Int64 size)
        {
            size = 0;
            MemoryStream rawDataStream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter mySerializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            try
            {
                DateTime timeSerialize = DateTime.Now;
                mySerializer.Serialize(rawDataStream, this);
                size = rawDataStream.Length;
                TimeSpan timeSerializeSpan = DateTime.Now.Subtract(timeSerialize);
                Trace.WriteLine("Serializing Layout: Time: " + string.Format("{0} ms", timeSerializeSpan.TotalMilliseconds.ToString("0")
                                ) + "  Size: " + rawDataStream.Length.ToString() + " Bytes");

                DateTime ctime = DateTime.Now;
                MemoryStream container = new MemoryStream();
                // leaveOpen true keeps container usable after the GZipStream closes. Close must
                // come before returning, because it flushes the remaining compressed data. The
                // position is left at the end, so a reader must rewind or call ToArray.
                GZipStream comprStrem = new GZipStream(container, CompressionMode.Compress, true);
                comprStrem.Write(rawDataStream.ToArray(), 0, (int)rawDataStream.Length);
                comprStrem.Close();
                TimeSpan cspan = DateTime.Now.Subtract(ctime);
                Trace.WriteLine("Compressing Layout: Time: " + string.Format("{0} ms", cspan.TotalMilliseconds.ToString("0")) +
                          "  Size: " + rawDataStream.Length.ToString() + " -> " + container.Length.ToString() + " Bytes");

                return container;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Layout::Serialization: " + exc.Message);
            }
            return null;
        }


        /// <summary>
        /// Restricts deserialization to types that resolve by name and pass IsAllowed; anything
        /// else raises SerializationException.
        /// </summary>
        private sealed class LayoutBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The false argument makes an unknown name return null instead of throwing, so
                // unresolved names reach the same exception as rejected ones.
                Type t = Type.GetType(typeName + ", " + assemblyName, false);
                if (t == null || !IsAllowed(t))
                {
                    throw new System.Runtime.Serialization.SerializationException("Type not permitted: " + typeName);
                }
                return t;
            }

            /// <summary>
            /// Checks the type recursively. Arrays are judged by their element type, and a closed
            /// generic needs both its definition and every argument allowed. For example,
            /// List&lt;int&gt; passes, because List&lt;&gt; is a core-library type in
            /// System.Collections.Generic and int is primitive. Nullable&lt;int&gt; passes only
            /// through the explicit typeof(Nullable&lt;&gt;) check, since Nullable&lt;&gt; lives in
            /// the System namespace. Dictionary&lt;string, object&gt; fails, because object is a
            /// core-library type outside the two collection namespaces.
            /// </summary>
            private static bool IsAllowed(Type t)
            {
                if (t.IsArray)
                {
                    return IsAllowed(t.GetElementType());
                }
                if (t.IsEnum || t.IsPrimitive || t == typeof(string) || t == typeof(decimal) ||
                    t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid))
                {
                    return true;
                }
                if (t.IsGenericType && !t.IsGenericTypeDefinition)
                {
                    if (!IsAllowed(t.GetGenericTypeDefinition()))
                    {
                        return false;
                    }
                    foreach (Type arg in t.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // Every type from these assemblies is accepted, whatever its namespace.
                if (t.Assembly == typeof(Layout).Assembly || t.Assembly == typeof(WellIdentifierMap).Assembly ||
                    t.Assembly == typeof(WellIdentifier).Assembly)
                {
                    return true;
                }
                if (t.Assembly == typeof(object).Assembly)
                {
                    return t.Namespace == "System.Collections" || t.Namespace == "System.Collections.Generic" ||
                           t == typeof(Nullable<>);
                }
                return false;
            }
        }

        /// <summary>
        /// Fallback for child rows whose Name does not parse. The names Measure and Sample become
        /// the sample identifier S plus i, any other name leaves the cell untouched, and a failure
        /// here is only traced.
        /// </summary>
        private void AddOldIdentifier(string name, Int32 y, Int32 x, Int32 i)
        {
            try
            {
                if (name == "Measure" || name == "Sample")
                {
                    this._wells[y, x] = WellIdentifier.Parse("S" + i.ToString());
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Layout: AddOldIdentifier: " + exc.Message);
            }
        }
        public int MinSampleNr
        {
            get
            {
                // Asks the map for the lowest sample ID on each call, so the value follows later
                // edits to Wells.
                return _wells.GetMinIDOfCategory(IdentifierCategories.Sample);
            }
        }
        public int MaxSampleNr
        {
            get
            {
                // Asks the map for the highest sample ID on each call; GetTempLayout uses the same
                // query to number new samples after it.
                return _wells.GetMaxIDOfCategory(IdentifierCategories.Sample);
            }
        }
        /// <summary>
        /// Builds a new layout with the source's size and settings. The fixed-category wells stay
        /// where they are in the source, and every other cell is refilled with sample wells
        /// numbered after the source's highest sample ID. Only source is read; this instance's own
        /// wells play no part.
        /// </summary>
        public ILayout GetTempLayout(ILayout source, string[] fixPositions, bool moveToBeginning)
        {
            DateTime t1 = DateTime.Now;
            var n1 = source.Wells.GetMinIDOfCategory(IdentifierCategories.Sample);
            var n2 = source.Wells.GetMaxIDOfCategory(IdentifierCategories.Sample);
            // A minimum below 1, such as when the map holds no samples, is raised to 1 before the
            // search for the first sample.
            if (n1 < 1)
            {
                n1 = 1;
            }

            Layout tempLayout = new Layout(source.Rows, source.Cols, 0, 0, source.Name);
            tempLayout.IDGeneral = source.IDGeneral;
            tempLayout.LabelType = source.LabelType;
            tempLayout.MeasurementDirection = source.MeasurementDirection;
            tempLayout.Orientation = source.Orientation;
            tempLayout.StartingReadingHeight = source.StartingReadingHeight;
            tempLayout.FillingDirection = source.FillingDirection;
            tempLayout.DateReadingHeight = source.DateReadingHeight;
            tempLayout.InstrumentClass = source.InstrumentClass;
            tempLayout.InstrumentName = source.InstrumentName;
            tempLayout.InstrumentSerialNr = source.InstrumentSerialNr;
            tempLayout.Lidded = source.Lidded;
            tempLayout.MultiLayout = source.MultiLayout;
            tempLayout.OptimizationTechnic = source.OptimizationTechnic;
            tempLayout.ReplicateCount = source.ReplicateCount;
            tempLayout.ReplicateDirection = source.ReplicateDirection;
            tempLayout.StartingReadingHeight = source.StartingReadingHeight;

            // This writes back into the caller's source layout: a ReplicateCount of 0 becomes 1.
            // tempLayout already copied the 0 above, and only the no-sample branch below copies
            // the corrected 1.
            if (source.ReplicateCount == 0)
            {
                source.ReplicateCount = 1;
            }

            // With samples, the replicate settings come from the sample whose ID is n1. The count
            // is its Replicates count, and the direction becomes Column when another replicate
            // shares its column; otherwise the direction stays as copied. If no sample has ID n1,
            // both settings stay as copied from source.
            if (source.Wells.GetWells(IdentifierCategories.Sample).Count > 0)
            {
                foreach (WellIdentifier sw in source.Wells.GetWells(IdentifierCategories.Sample))
                {
                    if (sw.ID == n1)
                    {
                        tempLayout.ReplicateCount = sw.Replicates.Count;
                        foreach (WellIdentifier sr in sw.Replicates)
                        {
                            if (!sw.Equals(sr) && sw.Column == sr.Column)
                            {
                                tempLayout.ReplicateDirection = ProcModes.Column;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                tempLayout.ReplicateCount = source.ReplicateCount;
                tempLayout.ReplicateDirection = source.ReplicateDirection;
                // With no samples, numbering starts at n2 + 1 = 1.
                n2 = 0;
            }

            // Every cell starts selected. The first SetFixPositions pass deselects cells of the
            // fixed categories before the map goes to AddGroup. The second pass then writes the
            // fixed identifiers into tempLayout. For example, a source holding S1 to S10 makes the
            // new samples start at 11.
            Platemap samplemap = new Platemap(tempLayout.Rows, tempLayout.Cols);
            samplemap.SelectAll(true);
            SetFixPositions(source, tempLayout, fixPositions, moveToBeginning, samplemap, false);
            // Passes the fill and replicate directions as Row flags, n2 + 1 for both numeric
            // arguments, and the replicate count settled above.
            tempLayout.Wells.AddGroup(samplemap, WellIdentifier.GetAcronymFromCategory(IdentifierCategories.Sample),
                                      tempLayout.FillingDirection == ProcModes.Row,
                                      n2 + 1, tempLayout.ReplicateCount, tempLayout.ReplicateDirection == ProcModes.Row, false,
                                      n2 + 1, true);
            SetFixPositions(source, tempLayout, fixPositions, moveToBeginning, samplemap, true);
            tempLayout.SetMinMax();

            TimeSpan ts99 = DateTime.Now.Subtract(t1);
            Trace.WriteLine("Creating TempLayout, Time 3: " + string.Format("{0} ms", ts99.TotalMilliseconds.ToString("0")));
            return tempLayout;
        }

        public ILayout CopyLayout()
        {
            // Starts from an empty map of the same size and copies the settings one by one.
            // PlateID and RepeatNumber are not assigned, so they keep the defaults of an empty
            // string and 1.
            Layout tl = new Layout(this.Rows, this.Cols, 0, 0, this.Name);
            tl.IDGeneral = this.IDGeneral;
            tl.LabelType = this.LabelType;
            tl.MeasurementDirection = this.MeasurementDirection;
            tl.Orientation = this.Orientation;
            tl.StartingReadingHeight = this.StartingReadingHeight;
            tl.FillingDirection = this.FillingDirection;
            tl.DateReadingHeight = this.DateReadingHeight;
            tl.InstrumentClass = this.InstrumentClass;
            tl.InstrumentName = this.InstrumentName;
            tl.InstrumentSerialNr = this.InstrumentSerialNr;
            tl.Lidded = this.Lidded;
            tl.MultiLayout = this.MultiLayout;
            tl.OptimizationTechnic = this.OptimizationTechnic;
            tl.ReplicateCount = this.ReplicateCount;
            tl.ReplicateDirection = this.ReplicateDirection;

            tl.StartingReadingHeight = this.StartingReadingHeight;
            tl.ReplicateCount = this.ReplicateCount;
            tl.ReplicateDirection = this.ReplicateDirection;
            // The map's enumeration can yield null for empty cells, which are skipped. Each well
            // is re-added from only its row, column, type, ID and SID.
            foreach (WellIdentifier source in this.Wells)
            {
                if (source != null)
                {
                    tl.Wells.Add(source.Row, source.Column, source.IdentifierType, source.ID, source.SID);
                }
            }
            tl.SetMinMax();
            // Copied after SetMinMax; it does not affect the bounds.
            tl.Wells.BlankValidity = this.Wells.BlankValidity;
            return tl;
        }
        /// <summary>
        /// Handles the fixed categories in one of two modes. With setPosition false, it deselects
        /// in map every cell where source holds a well of a listed category. With setPosition true,
        /// it writes a new identifier of that category and ID into temp at the same cell.
        /// </summary>
        private void SetFixPositions(ILayout source, ILayout temp, string[] fixPositions, bool moveToBeginning, Platemap map,
                                                   bool setPosition)
        {
            try
            {
                // If fixPositions is null or any step throws, the catch below silently ends the
                // whole pass, keeping whatever was already done.
                foreach (string category in fixPositions)
                {
                    if (setPosition)
                    {
                        foreach (WellIdentifier standard in source.Wells)
                        {
                            if (standard != null && standard.IdentifierType == category)
                            {
                                temp.Wells[standard.Row, standard.Column] = new WellIdentifier(category, standard.ID);
                            }
                        }
                    }
                    else
                    {
                        foreach (WellIdentifier standard in source.Wells)
                        {
                            if (standard != null && standard.IdentifierType == category)
                            {
                                // The 1-based Column and Row are shifted to zero-based x and y for
                                // the map, and false deselects the cell.
                                map.Select(new Rectangle(standard.Column - 1, standard.Row - 1, 0, 0), false);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// A given layout wins; otherwise the row count comes from the format table, with Custom
        /// giving 2 and any unlisted value giving 8. For example, P384 yields 16 rows and, from
        /// GetCols, 24 columns.
        /// </summary>
        public static Int32 GetRows(PlateFormats pf, ILayout lay)
        {
            if (lay != null)
            {
                return lay.Rows;
            }
            switch (pf)
            {
                case PlateFormats.P1:
                    return 1;
                case PlateFormats.P6:
                    return 2;
                case PlateFormats.P12:
                    return 3;
                case PlateFormats.P24:
                    return 4;
                case PlateFormats.P48:
                    return 6;
                case PlateFormats.P96:
                    return 8;
                case PlateFormats.P384:
                    return 16;
                case PlateFormats.P1536:
                    return 32;
                case PlateFormats.P3456:
                    return 48;
                case PlateFormats.Custom:
                    return 2;
                default:
                    return 8;
            }
        }
        /// <summary>
        /// Pairs with GetRows so that rows times columns equals the format's well count, such as 2
        /// by 3 for P6 and 32 by 48 for P1536. Custom gives 2 by 2, and any unlisted value gives
        /// 12.
        /// </summary>
        public static Int32 GetCols(PlateFormats pf, ILayout lay)
        {
            if (lay != null)
            {
                return lay.Cols;
            }
            switch (pf)
            {
                case PlateFormats.P1:
                    return 1;
                case PlateFormats.P6:
                    return 3;
                case PlateFormats.P12:
                    return 4;
                case PlateFormats.P24:
                    return 6;
                case PlateFormats.P48:
                    return 8;
                case PlateFormats.P96:
                    return 12;
                case PlateFormats.P384:
                    return 24;
                case PlateFormats.P1536:
                    return 48;
                case PlateFormats.P3456:
                    return 72;
                case PlateFormats.Custom:
                    return 2;
                default:
                    return 12;
            }
        }
        public Int32 IDGeneral
        {
            get
            {
                // Not set by LoadData; CopyLayout and GetTempLayout carry it across by assignment.
                return this._idlayout;
            }
            set
            {
                this._idlayout = value;
            }
        }
        /// <summary>
        /// Gets or sets the number of rows the layout was created for.
        /// </summary>
        public int Rows
        {
            get
            {
                return this._rows;
            }
            // Changing the row count does not resize Wells or update WellCount or the bounds.
            set
            {
                this._rows = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of columns the layout was created for.
        /// </summary>
        public int Cols
        {
            get
            {
                return this._cols;
            }
            // Changing the column count does not resize Wells or update WellCount or the bounds.
            set
            {
                this._cols = value;
            }
        }

        /// <summary>
        /// Gets the minimum row containing used wells.
        /// </summary>
        public int MinRow
        {
            get
            {
                return this._minrow;
            }
        }

        /// <summary>
        /// Gets the minimum column containing used wells.
        /// </summary>
        public int MinCol
        {
            get
            {
                return this._mincol;
            }
        }

        /// <summary>
        /// Gets the maximum row containing used wells.
        /// </summary>
        public int MaxRow
        {
            get
            {
                return this._maxrow;
            }
        }

        /// <summary>
        /// Gets the maximum column containing used wells.
        /// </summary>
        public int MaxCol
        {
            get
            {
                return this._maxcol;
            }
        }

        /// <summary>
        /// Gets the number of wells on a family of plate.
        /// </summary>
        public int WellCount
        {
            get
            {
                // Rows times columns as computed at construction or load, not the current Rows *
                // Cols after a setter call.
                return this._wellcount;
            }
        }

        /// <summary>
        /// Gets the number of wells in use.
        /// </summary>
        public int WellsUsed
        {
            get
            {
                // Stale until SetMinMax runs after any change to the map.
                return this._wellsused;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the datalayout was loaded.
        /// </summary>
        public bool isLoaded
        {
            get
            {
                return _isloaded;
            }
        }

        /// <summary>
        /// Gets or sets the label type (alpha or numeric).
        /// </summary>
        public PlateLabel LabelType
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
            }
        }

        public double StartingReadingHeight
        {
            get
            {
                return _startReadingHeight;
            }
            set
            {
                _startReadingHeight = value;
            }
        }

        public DateTime DateReadingHeight
        {
            get
            {
                return _readingHeight;
            }
            set
            {
                _readingHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the measurement direction.
        /// </summary>
        public ProcModes MeasurementDirection
        {
            get
            {
                return _measdir;
            }
            set
            {
                _measdir = value;
            }
        }

        /// <summary>
        /// Gets or sets if the plate has a lid.
        /// </summary>
        public bool Lidded
        {
            get
            {
                return _lidded;
            }
            set
            {
                _lidded = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction in which wells where filled in a plate family.
        /// </summary>
        public ProcModes FillingDirection
        {
            get
            {
                return _filldirection;
            }
            set
            {
                _filldirection = value;
            }
        }

        /// <summary>
        /// Gets or sets the replicate direction.
        /// </summary>
        public ProcModes ReplicateDirection
        {
            get
            {
                return _repldir;
            }
            set
            {
                _repldir = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of wells that belong to each replicate.
        /// </summary>
        public int ReplicateCount
        {
            get
            {
                return _replcount;
            }
            set
            {
                _replcount = value;
            }
        }


        /// <summary>
        /// Gets or sets the number of measurements per plate.
        /// </summary>
        public int RepeatNumber
        {
            get
            {
                return _repeatcount;
            }
            set
            {
                _repeatcount = value;
            }
        }

        /// <summary>
        /// Gets or sets if the layout can be used for a multilayout.
        /// </summary>
        public bool MultiLayout
        {
            get { return _multiLayout; }
            set { _multiLayout = value; }
        }

        /// <summary>
        /// Gets or sets the name of the layout.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the barcode of the plate.
        /// </summary>
        public string PlateID
        {
            get
            {
                return _pid;
            }
            set
            {
                _pid = value;
            }
        }



        /// <summary>
        /// Returns the map of well identifiers.
        /// </summary>
        public WellIdentifierMap Wells
        {
            set
            {
                _wells = value;
            }
            get
            {
                return _wells;
            }
        }

        /// <summary>
        /// An empty cell gives an empty string; otherwise the well's Name.
        /// </summary>
        public string JS_WellAcronym(int row, int column)
        {
            if (Wells[row, column] == null)
                return string.Empty;
            return Wells[row, column].Name;
        }

        /// <summary>
        /// An empty cell reports Unused; otherwise the well's own status as text.
        /// </summary>
        public string JS_WellStatus(int row, int column)
        {
            if (Wells[row, column] == null)
                return AnalysisStatus.Unused.ToString();
            return Wells[row, column].Status.ToString();
        }
        /// <summary>
        /// Gets or sets the orientation of the plate.
        /// </summary>
        public PlateOrientation Orientation
        {
            get
            {
                return _orient;
            }
            set
            {
                _orient = value;
            }
        }

        public MeasureTech OptimizationTechnic
        {
            get
            {
                return _optimizationTechnic;
            }
            set
            {
                _optimizationTechnic = value;
            }
        }

        public string InstrumentName
        {
            get
            {
                return _instrumentName;
            }
            set
            {
                _instrumentName = value;
            }
        }

        public string InstrumentClass
        {
            get
            {
                return _instrumentClass;
            }
            set
            {
                _instrumentClass = value;
            }
        }

        public string InstrumentSerialNr
        {
            get
            {
                return _instrumentSerialNr;
            }
            set
            {
                _instrumentSerialNr = value;
            }
        }

        /// <summary>
        /// Only the total well count is considered: 8 by 12 gives 96 and so P96, and a 4 by 24 grid
        /// reports P96 too. Any unlisted count, including the 4 wells of the 2 by 2 size that
        /// GetRows and GetCols return for Custom, gives Custom.
        /// </summary>
        public PlateFormats PlateFormat
        {
            get
            {
                switch (this.WellCount)
                {
                    case 1:
                        return PlateFormats.P1;
                    case 6:
                        return PlateFormats.P6;
                    case 12:
                        return PlateFormats.P12;
                    case 24:
                        return PlateFormats.P24;
                    case 48:
                        return PlateFormats.P48;
                    case 96:
                        return PlateFormats.P96;
                    case 384:
                        return PlateFormats.P384;
                    case 1536:
                        return PlateFormats.P1536;
                    case 3456:
                        return PlateFormats.P3456;
                    default:
                        return PlateFormats.Custom;

                }
            }
        }



        /// <summary>
        /// Returns if a well has to be measured.
        /// </summary>
        /// <param name="y">Vertical position, i.e. Row.</param>
        /// <param name="x">Horizontal position, i.e. Column.</param>
        /// <returns>True if the well has to be measured.</returns>
        public bool MeasureWell(Int32 y, Int32 x)
        {
            // Any non-null cell counts as measured, whatever its type. An exception from the map's
            // indexer is swallowed and reported as false.
            try
            {
                if (_wells[y, x] != null)
                {
                    return (true);
                }
            }
            catch (Exception)
            {
            }
            return (false);
        }

        /// <summary>
        /// Gets the description of a dilution well.
        /// </summary>
        /// <param name="y">Vertical position, i.e. Row.</param>
        /// <param name="x">Horizontal position, i.e. Column.</param>
        public string WellDescription(Int32 y, Int32 x)
        {
            try
            {
                // Unlike MeasureWell, a cell also needs an IdentifierType here. Failures return an
                // empty string.
                if (_wells[y, x] != null && _wells[y, x].IdentifierType != null)
                {
                    return (_wells[y, x].ToString());
                }
            }
            catch (Exception)
            {
            }
            return ("");
        }

        /// <summary>
        /// Gets the well's name. I.e. A1 or A.1
        /// </summary>
        /// <param name="y">Vertical position, i.e. Row.</param>
        /// <param name="x">Horizontal position, i.e. Column.</param>
        /// <returns></returns>
        public string WellLabel(Int32 y, Int32 x)
        {
            // For row 3 and column 5, Alpha gives RowLabel(3) followed by 5, and any other label
            // type gives 3.5.
            if (LabelType == PlateLabel.Alpha)
            {
                return (RowLabel(y) + x.ToString());
            }
            return (RowLabel(y) + "." + x.ToString());
        }

        /// <summary>
        /// Gets the row's name. I.e. A or 1
        /// </summary>
        /// <param name="row">Vertical position, i.e. Row.</param>
        /// <returns></returns>
        public string RowLabel(Int32 row)
        {
            // Alpha passes the zero-based row to the formatter; any other label type uses the
            // 1-based number as text.
            if (LabelType == PlateLabel.Alpha)
            {
                return (Utilities.StringFormatter.ToCharacter(row - 1));
            }
            return (row.ToString());
        }
    }
}

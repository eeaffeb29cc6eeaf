/*
 * Holds a plate's evaluation results as an ordered list of named ResultLayer grids, plus a name, a
 * plate number and two dates. Every layer added through AddLayer gets the plate's row and column
 * count. Layers are added, found and removed by reference or by name, and name lookups take the
 * first match. The output helpers walk the layers in list order and use each layer's Print bit
 * mask, through PrintLayer, to decide which data and status columns appear. GetWellLegend builds
 * the headers and GetWellResultList builds the per-well values in that same layer order.
 * SerialzeContainer binary-serializes the whole object and returns it gzip-compressed.
 */
using System;
using System.Collections.Generic;
using Apex.Extensibility.Interfaces;

using System.Drawing;
using System.Windows.Forms;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using Nordanix.Analysis;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using Nordanix.Controls;
using Apex.Extensibility.Layouts;

namespace Apex.Extensibility.Data
{
    [Serializable]
    public class ResultData
    {
        /// <summary>
        /// Static, so it is read once from the text resource when the type is first used and is not
        /// part of a serialized object; WellResult.Text returns it for NaN or infinite values.
        /// </summary>
        public static string NoValueText = PropertieClass.GetText("NrValue");

        /// <summary>
        /// Fixed at construction; AddLayer passes these to every layer it creates.
        /// </summary>
        private int _r, _c;
        private string _name;
        /// <summary>
        /// Both dates default to the moment the object is constructed; a deserialized object keeps
        /// the dates that were stored.
        /// </summary>
        private DateTime _evalDate = DateTime.Now;
        private DateTime _measDate = DateTime.Now;
        private int _plateNumber;
        /// <summary>
        /// List order is the order in which layers appear in legends and well result lists.
        /// </summary>
        private List<ResultLayer> _layers;

        public ResultData(int rows, int cols, int plateNumber)
        {
            _r = rows;
            _c = cols;
            
            _plateNumber = plateNumber;

            _layers = new List<ResultLayer>();
        }
        
        /// <summary>
        /// Linear search that returns the first layer whose Name equals the key (case-sensitive) or
        /// null when none does, so a later layer with a duplicate name is never found here.
        /// </summary>
        public ResultLayer this[string layer]
        {
            get
            {
                foreach (ResultLayer l in _layers)
                {
                    if (l.Name == layer)
                        return l;
                }

                return null;
            }
        }

        public List<ResultLayer> Layers
        {
            get { return _layers; }
        }

        public int Rows
        {
            get { return _r; }
        }

        public int Columns
        {
            get { return _c; }
        }

        public int PlateNumber
        {
            get
            {
                return _plateNumber;
            }
            set
            {
                _plateNumber = value;
            }
        }

        public ResultLayer AddLayer(string name)
        {
            // Uses the current layer count as the layer's Count, so the first layer gets 0, the
            // second 1; after a removal the next layer can get a number already in use.
            ResultLayer l = new ResultLayer(name, _r, _c, _layers.Count, false);
            _layers.Add(l);

            return l;
        }

        public ResultLayer AddLayer(string name, int count)
        {
           // Count comes from the caller instead of the list position.
           ResultLayer l = new ResultLayer(name, _r, _c, count, false);
            _layers.Add(l);

            return l;
        }

        public void RemoveLayer(ResultLayer value)
        {
            // Checked first so that a missing layer raises ArgumentException with the localized
            // message, instead of List.Remove quietly returning false.
            if (_layers.Contains(value))
            {
                _layers.Remove(value);
                return;
            }
            throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("ResultData_The_specified_result_layer_was_not_found")); 
        }

        public void RemoveLayer(string name)
        {
            foreach (ResultLayer l in _layers)
            {
                if (l.Name == name)
                {
                    // Returning right after the removal is required, because continuing the
                    // foreach over the modified list would throw InvalidOperationException; only
                    // the first layer with the name is removed.
                    _layers.Remove(l);
                    return;
                }
            }

            throw new ArgumentException(Nordanix.ResourceReader.Resources.Text.GetText("ResultData_The_specified_result_layer_was_not_found"));
        }

        public void Clear()
        {
            _layers.Clear();
        }

        public bool ContainsLayer(ResultLayer value)
        {
            return _layers.Contains(value);
        }

        public bool ContainsLayer(string name)
        {
            foreach (ResultLayer l in _layers)
            {
                if (l.Name == name)
                    return true;
            }

            return false;
        }

        public string Name
        {
            get
            {
                // A null name is replaced by the literal "Name" and stored, so this getter does
                // not return null.
                if (_name == null)
                    _name = "Name";

                return _name;
            }
            set { _name = value; }
        }

        public DateTime MeasurementDate
        {
            get { return _measDate; }
            set { _measDate = value; }
        }

        public DateTime EvaluationDate
        {
            get { return _evalDate; }
            set { _evalDate = value; }
        }

        /// <summary>
        /// Adds the text and status of the given well for every
        /// result layer that is printed with the given option.
        /// </summary>
        public bool GetWellResultList(int y, int x, OutputOptions option, List<string> arl, IdentifierCategories cat)
        {
            // For each layer, appends up to two entries, the well's text and then its status. y
            // and x go to the layer's 1-based indexer, so the top-left well is (1,1). For the
            // Blank category, only layers named Measurement or ReducedData add real values, and
            // other layers add empty strings so that the entry positions stay the same. The method
            // returns true in every case.
            for (int l = 0; l < _layers.Count; l++)
            {
                //check well-layer if it is printed

                if (PrintLayer(_layers[l], false, option))
                {
                    //Identifier
                    if (cat != IdentifierCategories.Blank ||
                        _layers[l].Name == "Measurement" ||
                        _layers[l].Name == "ReducedData")
                    {
                        arl.Add(_layers[l][y, x].Text);
                    }
                    else
                        arl.Add("");
                }
                if (PrintLayer(_layers[l], true, option))
                {
                    //Status
                    if (cat != IdentifierCategories.Blank ||
                        _layers[l].Name == "Measurement" ||
                        _layers[l].Name == "ReducedData")
                    {
                        arl.Add(_layers[l][y, x].Status.ToString());
                    }
                    else
                        arl.Add("");
                }
            }
            return true;
        }

        private bool PrintLayer(ResultLayer layer, bool status, OutputOptions option)
        {
            // The data column needs the layer's Print mask to share a bit with option, and the
            // status column also needs the PrintStatus bit. For example, a mask of option |
            // PrintStatus gives both columns, option alone gives only data, and a mask without
            // option's bit gives neither.
            if ((layer.Print & (int)option) != 0)
            {
                if (status)
                {
                    if ((layer.Print & (int)OutputOptions.PrintStatus) != 0)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetWellLegend(OutputOptions option, List<string> arl, bool originalName)
        {
            return GetWellLegend(option, arl, originalName, false);
        }

        public bool GetWellLegend(OutputOptions option, List<string> arl, bool originalName, bool both)
        {
            // Combined header: UnitName, followed by the Name in parentheses when the two differ,
            // e.g. unit "OD" with name "Measurement" gives "OD (Measurement)". UnitName falls back
            // to Name, so a layer with no unit shows just its name.
            if (both)
            {
                for (int l = 0; l < _layers.Count; l++)
                {
                    if (PrintLayer(_layers[l], false, option))
                    {
                        if (_layers[l].UnitName == _layers[l].Name)
                        {
                            arl.Add(_layers[l].UnitName);
                        }
                        else
                        {
                            arl.Add(_layers[l].UnitName + " (" + _layers[l].Name + ")");
                        }
                    }
                    if (PrintLayer(_layers[l], true, option))
                    {
                        arl.Add("Status");
                    }
                }
                return true;
            }
            // Raw layer names, with the status header written as the name plus "Status".
            if (originalName)
            {
                for (int l = 0; l < _layers.Count; l++)
                {
                    //check well-layer if it is printed (without statusDummy qualifier!! test for "normal" data should suffice)
                    if (PrintLayer(_layers[l], false, option))
                    {
                        arl.Add(_layers[l].Name);
                    }
                    if (PrintLayer(_layers[l], true, option))
                    {
                        arl.Add(_layers[l].Name + "Status");
                    }
                }
                return true;
            }
            for (int l = 0; l < _layers.Count; l++)
            {
                //check well-layer if it is printed (without statusDummy qualifier!! test for "normal" data should suffice)
                if (PrintLayer(_layers[l], false, option))
                {
                    // For these two steps the header comes from the layer Text after its first " -
                    // ". "Replicates - Mean" has the separator at index 10 and length 17, so the
                    // first 13 characters are removed, leaving "Mean". When exactly one character
                    // follows, as in "Mean - A" (index 4, length 8), the separator is simply
                    // deleted, giving "MeanA". Text without " - " adds no data header for the
                    // layer.
                    if (_layers[l].StepName == "DataReductionStep" ||
                        _layers[l].StepName == "ReplicateMeanStep")
                    {
                        string result = _layers[l].Text;
                        if (result.Contains(" - "))
                        {
                            if (result.Length == result.IndexOf(" - ") + 4)
                                result = result.Replace(" - ", "");
                            else
                                result = result.Remove(0, result.IndexOf(" - ") + 3);

                            // A unit named mean in any letter case is put in front, e.g. unit
                            // "Mean" with remaining text "Sample1" gives "Mean - Sample1".
                            if (_layers[l].UnitName.ToLower() == "mean")
                                arl.Add(_layers[l].UnitName + " - " + result);
                            else
                                arl.Add(result);
                        }
                    }
                    else
                    {
                        // Every other layer uses its unit name, which falls back to the layer
                        // name.
                        arl.Add(_layers[l].UnitName);
                    }
                }
                if (PrintLayer(_layers[l], true, option))
                {
                    arl.Add("Status");
                }
            }

            return true;
        }

        public float GetMaxTextSize(Graphics g, Font font, bool data, bool status)
        {
            float result = 0, size = 0;
            bool bStatus = false;
            foreach (ResultLayer layer in _layers)
            {
                try
                {
                    // Only layers whose Print mask includes the Excel output bit are measured.
                    if ((layer.Print & (int)OutputTypes.Excel) == 0)
                        continue;

                    // bStatus is declared outside the loop and is not reset, so once a layer with
                    // PrintStatus sets it, every later layer is also measured with the status
                    // flag.
                    if ((layer.Print & (int)OutputOptions.PrintStatus) != 0)
                    {
                        bStatus = status;
                    }
                    // Keeps the widest result over all layers; an exception from one layer is
                    // traced, that layer is skipped, and 0 is returned if no layer qualifies.
                    size = layer.GetMaxTextSize(g, font, data, bStatus);

                    if (result < size)
                        result = size;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ResultData: GetMaxSize: " + layer.Name + " - " + ex.Message);
                }
            }
            return result;
        }

        public string[] GetLayerNames
        {
            get
            {
                // Skips null entries and layers with an empty name; ToArray(typeof(string)) turns
                // the rest into a string[] in list order.
                System.Collections.ArrayList layerNames = new System.Collections.ArrayList();
                foreach (ResultLayer l in _layers)
                {
                    if (l != null && l.Name != string.Empty)
                        layerNames.Add(l.Name);
                }

                return ((string[])(layerNames.ToArray(typeof(string))));
            }
        }

        public MemoryStream SerialzeContainer(out long size)
        {
            // size reports the uncompressed serialized length and stays 0 if serialization throws.
            size = 0;
            MemoryStream stream = new MemoryStream();
            BinaryFormatter bFormatter = new BinaryFormatter();
            try
            {
                DateTime dt1 = DateTime.Now;
                // Binary serialization walks the whole object graph, so every layer and well
                // object must be serializable; ResultLayer and WellResult carry the attribute.
                bFormatter.Serialize(stream, this);
                size = stream.Length;
                TimeSpan diff = DateTime.Now.Subtract(dt1);
                Trace.WriteLine("Serializing ResultData: Time: " + string.Format("{0} ms", diff.TotalMilliseconds.ToString("0")) + "  Size: " + stream.Length.ToString() + " Bytes");
                DateTime dt2 = DateTime.Now;
                MemoryStream stream2 = new MemoryStream();
                // leaveOpen is true, so closing the GZipStream writes the remaining compressed
                // data into stream2 without closing it. The returned stream is left at its end, so
                // a reader must seek to 0 before reading.
                GZipStream zipStream = new GZipStream(stream2, CompressionMode.Compress, true);
                zipStream.Write(stream.ToArray(), 0, (int)stream.Length);
                zipStream.Close();
                diff = DateTime.Now.Subtract(dt2);
                Trace.WriteLine("Compressing ResultData: Time: " + string.Format("{0} ms", diff.TotalMilliseconds.ToString("0")) + "  Size: " + stream.Length.ToString() + " -> " + stream2.Length.ToString() + " Bytes");
                return stream2;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Layout::Serialization: " + ex.Message);
            }
            // Any failure is traced and produces null; the uncompressed stream is only used as the
            // input for compression.
            return null;
        }
    }
}

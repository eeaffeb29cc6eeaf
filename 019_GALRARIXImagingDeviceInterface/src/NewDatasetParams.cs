/*
 * Describes datasets to create within an experiment: CreateDataSetParams gives the index, image
 * count, channels, serialized settings and save and process flags, while NewDatasetParams names a
 * dataset by experiment path and dataset name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GALRARIX.ImagingDeviceInterface
{
  public class CreateDataSetParams : CommandParams
  {
    [DataMember]
    public string ExperimentPath
    {
      get;
      set;
    }

    [DataMember]  //dataset index
    public int Index
    {
      get;
      set;
    }
    
    [DataMember]  //image count
    public int ImageCount{ get; set; }

    [DataMember]
    public List<int> Channels
    {
      get;
      set;

    }

    [DataMember] //Serialized dataset parameters
    public string DatasetParams
    {
      get;
      set;
    }

    [DataMember]
    public bool ToSave{ get; set; }

    [DataMember]
    public bool ToProcess{ get; set; }

    protected CreateDataSetParams()
    {
      
    }
    /// <summary>
    /// Only ImageCount and DatasetParams are set; ExperimentPath stays null, Index 0, Channels
    /// null, and ToSave and ToProcess false.
    /// </summary>
    public CreateDataSetParams(int imageCount, string datasetParams)
    {
      ImageCount = imageCount;
      DatasetParams = datasetParams;
    }

  }

  public class NewDatasetParams : CommandParams
  {
    [DataMember]
    public string DatasetName
    {
      get;
      set;
    }

    [DataMember]
    public string ExperimentPath
    {
      get;
      set;
    }

    protected NewDatasetParams()
    {
      
    }

    public NewDatasetParams(string experimentPath)
    {
      ExperimentPath = experimentPath;
    }

    public override string ToString()
    {
      // Null members read as empty: path "E1" with no DatasetName gives "Exp: E1, Dataset: ".
      return "Exp: " + ExperimentPath + ", Dataset: " + DatasetName;
    }
  }
}

/*
 * Records the parameters a dataset was created from, exposing their Index and a settable Name, and
 * sets up per-image flag lists sized by the image count.
 */
using GALRARIX.ImagingDeviceInterface;
using System.Collections.Generic;


namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    public class Dataset
    {
        private CreateDataSetParams _createDataSetParams;
        List<bool> _channel1Images = new List<bool>();
        List<bool> _channel2Images = new List<bool>();

        public Dataset(CreateDataSetParams createDataSetParams)
        {
            _createDataSetParams = createDataSetParams;
            ArrayHelper.Initialize(_channel1Images, false, createDataSetParams.ImageCount);
            // A null Channels list leaves the second list empty, as does a list of one or two
            // channels.
            if(_createDataSetParams.Channels != null && _createDataSetParams.Channels.Count > 2)
            {
                ArrayHelper.Initialize(_channel2Images, false, createDataSetParams.ImageCount);
            }
        }
        
        public string Name { get; set; }

        public int Index
        {
            get { return _createDataSetParams.Index; }
        }

    }
    
}

/*
 * Creates the read object for an LMB measurement in two steps. First it chooses the read type from
 * the read mode, then it attaches a plate-height error handler chosen by the current reader model.
 */
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn;

namespace SoftMaxPro.LMBPlugIn
{
    internal static class ReadFactory
    {   
        internal static IParadigmRead GetLmbRead(IParadigmReader paradigmReader, ILMBSettings lmbSettings, IDataReady callBackDataReady)
        {
            //Decide what kind of Read will be created. ImagingRead or ImageAnalysisRead are special..
            IParadigmRead lmbRead;
            if (lmbSettings.ReadMode == SoftMaxPro.ReaderInterface.ReadMode.Imaging)
            {
                // Imaging and image-analysis reads receive the settings cast to IMiniMaxSettings.
                lmbRead = ImagingRead.GenerateImagingRead(paradigmReader, lmbSettings as IMiniMaxSettings, callBackDataReady);
            }
            else if (lmbSettings.ReadMode == SoftMaxPro.ReaderInterface.ReadMode.ImageAnalysis)
            {
                lmbRead = new ImageAnalysisRead(paradigmReader, lmbSettings as IMiniMaxSettings, callBackDataReady);
            }
            else
            {
                // Any read mode other than imaging or image analysis gets a plain LMBRead.
                lmbRead = new LMBRead(paradigmReader, lmbSettings, callBackDataReady);
            }
            
            //..now decide what type of Plate-Height-error handling needs to happen - X3 or I3.
            if (!(lmbSettings.GetCurrentReaderModel() is LmbX3ReaderModel))
            {
                // Every model that is not LmbX3ReaderModel, including a null model, gets the I3
                // handler.
                lmbRead.SetPlateHeightErrorHandler(new I3ReadPreparation(paradigmReader, lmbSettings));
            }
            else
            {
                lmbRead.SetPlateHeightErrorHandler(new I3XReadPreparation(paradigmReader, lmbSettings));
            }
            
            return lmbRead;
        }
    }
}

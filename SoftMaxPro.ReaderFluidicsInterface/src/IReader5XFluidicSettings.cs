namespace SoftMaxPro.ReaderFluidicsInterface
{
    /// <summary>
    /// Fluidic (FLEX transfer) settings of the 5.x generation (legacy data files), read through
    /// getter methods, per transfer event where an event index is taken.
    /// </summary>
    public interface IReader5XFluidicSettings
    {
        bool IsThereATip(short aCol, short aRow);
        int GetFLEXCompoundSrcId();
        short GetEventsUsed();
        double GetBaseAssayVol();
        bool GetLeaveTipsOn();
        int GetTransferRate(short eventIndex);
        int GetTransferTiming(short eventIndex);
        double GetAspirateVol(short eventIndex);
        int GetPipetteHeight(short eventIndex);
        bool GetUseCompTriturate(short eventIndex);
        int GetCompTriturateVol(short eventIndex);
        short GetCompTriturateCycle(short eventIndex);
        bool GetUseAssayTriturate(short eventIndex);
        int GetAssayTriturateVol(short eventIndex);
        short GetAssayTriturateCycle(short eventIndex);
        int GetAssayTriturateHeight(short eventIndex);
        short GetTipColSource(short col, short eventIndex);
        short GetCompoundColSource(short col, short eventIndex);
    }
}

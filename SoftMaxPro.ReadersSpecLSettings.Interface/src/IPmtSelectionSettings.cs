namespace SoftMaxPro.ReadersSpecLSettings.Interface
{
    /// <summary>
    /// Which PMT positions a read uses, chosen automatically or by hand.
    /// </summary>
    public interface IPmtSelectionSettings
    {
        bool PmtSelectAuto { get; set; }
        int GetNumberOfPmtsSelected();
        bool GetIsPmtSelected(int index);
        void SetIsPmtSelected(int index, bool isSelected);
        bool IsSettingsInError(out string error);
    }
}

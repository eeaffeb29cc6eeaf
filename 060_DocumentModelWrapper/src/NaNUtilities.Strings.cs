namespace DocumentModelWrapper {

  public partial class NaNUtilities {

    /**
     * Gets the text the document model shows for a NaN reason code.
     * @param   reason  the reason code stored in the NaN
     * @return          the text for the code
     */
    public static string GetNaNString(int reason) {

      return Module1.GetNaNString(reason);
    }
  }
}

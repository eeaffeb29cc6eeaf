namespace DocumentModelWrapper {
  using System.Runtime.InteropServices;  // MarshalAs
  
  using DocumentModelInterface;

  /**
   * The interface provides calculator manipulators.
   * @date    3/4/05
   */
  public interface ICalculator {

    /**
     * Gets the modeling library's calculator object.
     * @return  the calculator
     */
    unsafe SampleModel.CCalculator* GetCalculator();

    /**
     * Gets whether the calculation object has been changed after the last time 
     * ClearCalculationChanged was called.
     * @return  whether the calculator changed since we last cleared it
     */
    [
      return: MarshalAs(UnmanagedType.U1),
    ]
    bool CalculationChanged();

    /**
     * Clears the flag on whether the calculation object has been changed after the last time 
     * ClearCalculationChanged was called.
     * Also clears YErrorsChanged!
     */
    void ClearCalculationChanged();

    /// found via dependency analysis to have a circular dependency
    [
      return: MarshalAs(UnmanagedType.U1),
    ]
    bool IsCircular();
  }
}

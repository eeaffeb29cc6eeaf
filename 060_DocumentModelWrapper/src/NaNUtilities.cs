namespace DocumentModelWrapper {

  /**
   * This class provides utility function for dealing with NaN and Zero values
   * @date    02/24/2011
   */
  public partial class NaNUtilities {

    /// Construction
    private NaNUtilities() {}

    /**
     * Checks to see if a value is a NaN and if so, returns its type.
     * @param   value   the value to be tested
     * @return          NAN type as a ushort
     */
    public static ushort WhatNAN(double value) {
      
      // The result is cut down to 16 bits, so only the low bits of the rounded value remain.
      return (ushort) Module1.RoundToShort(value);
    }
  }
}

namespace DocumentModelWrapper {
  using DocumentModelInterface;

  /**
   * An instance of this class represents a sample.
   * @date  4/11/05
   */
  public class Sample : NamedNativeSample, ISample {

  /// <summary>
  /// The native sample pointer is handed to the base class, which does not take ownership of it.
  /// </summary>
  public unsafe Sample(SampleModel.CSample* inModelObject) : base(inModelObject) {
  }

  /**
  * Returns the numerical descriptor value associated with this sample
  * at the specified index.
  */
  public unsafe double GetNumericalDescriptorValue(uint descriptorIndex) {

    // The index counts from 0, as it does for SetNumericalDescriptorValue.
    return (Module1.GetSampleValue(mModelObject, descriptorIndex));
  }

  /**
   * Sets the numerical descriptor value for this sample at the specified index
   * @param descriptorIndex - index of the descriptor to be updated, 
   * starting from 0 for the first numerical descriptor
   * @param value - new value of the descriptor
   */
  public virtual unsafe void SetNumericalDescriptorValue(uint descriptorIndex, double value) {

    Module1.SetSampleValue(mModelObject, descriptorIndex, value);
  }

  }
}

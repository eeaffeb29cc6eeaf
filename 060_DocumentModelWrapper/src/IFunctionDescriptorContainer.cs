namespace DocumentModelWrapper {
  using System.Collections.ObjectModel;  // ObservableCollection
  using System.Runtime.InteropServices;  // MarshalAs

  using DocumentModelInterface;

  /**
   * The interface provides access to explicit, implicit and differential function descriptors.
   */
  public interface IFunctionDescriptorContainer {

    /**
     * Gets the explicit function descriptors.
     */
    ObservableCollection<ExplicitFunctionDescriptor> GetExplicitFunctionDescriptors();

    /**
     * Gets the implicit function descriptors.
     */
    ObservableCollection<FunctionDescriptor> GetImplicitFunctionDescriptors();

    /**
     * Gets the differential function descriptors.
     */
    ObservableCollection<DifferentialFunctionDescriptor> GetDifferentialFunctionDescriptors();

    /**
     * Sets all function descriptors.
     */
    void SetFunctionDescriptors(
      ObservableCollection<ExplicitFunctionDescriptor> explicitDescriptors,
      ObservableCollection<FunctionDescriptor> implicitDescriptors,
      ObservableCollection<DifferentialFunctionDescriptor> differentialDescriptors);

    /**
     * Adds an explicit function descriptor.
     */
    [
      return: MarshalAs(UnmanagedType.U1),
    ]
    bool AddExplicitFunctionDescriptor(ExplicitFunctionDescriptor descriptor);

    /**
     * Adds an implicit function descriptor.
     */
    [
      return: MarshalAs(UnmanagedType.U1),
    ]
    bool AddImplicitFunctionDescriptor(FunctionDescriptor descriptor);

    /**
     * Adds a differential function descriptor.
     */
    [
      return: MarshalAs(UnmanagedType.U1),
    ]
    bool AddDifferentialFunctionDescriptor(DifferentialFunctionDescriptor descriptor);
  }
}

namespace DocumentModelWrapper {

  /**
   * The interface provides access to the modeling library's named object.
   */
  public interface INamedObject {

    /**
     * Gets the modeling library's named object.
     * @return  the named object
     */
    unsafe SampleModel.CReferableObject* GetNamedObject();
  }
}

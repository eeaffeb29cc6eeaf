namespace DocumentModelWrapper {
  using System.Collections.ObjectModel;  // Collection
  using System.Runtime.InteropServices;  // MarshalAs
   
  using DocumentModelInterface;

  /**
   * The interface provides sample and group objects with their formula functionalities.
   * @date    2/22/05
   */
  public interface IReferable {

  /** 
   * The collection of all groups plus operators that are associated with boolean expressions.
   * @return  operators as a collection
   */
  Collection<OperatorInfo> GetOperatorInfo(
    string operatorName);

  /** 
   * The collection of all groups plus operators that are associated with formulas.
   * @return  operators as a collection
   */
  Collection<SMPOperator> GetFormulaOperators();

  /** 
   * The collection of all groups plus operators that are associated with symbolic names.
   * @return  operators as a collection
   */
  Collection<SMPOperator> GetReferenceOperators();

  /** 
   * The collection of all static operator names beginning with $
   * @return  operators as a collection
   */
  Collection<SMPOperator> GetStaticOperators();

  /** 
   * The collection of qualified plot names in this experiment, 
   * in the form {sample name}.{plot name}
   * @return  qualified plot names as a collection
   */
  Collection<string> GetQualifiedPlotNames();

  /// @name Manipulators
  //@{
  /** 
   * Gets the token before the given position.
   */
  string GetTokenBeforePosition(
    uint inPosition,
    ref short outType);

  /**
   * Updates a Post Analysis Formula in the list.
   */
  void UpdateFormula(NamedFormula formula);

  /** 
   * Updates or Adds an existing formula object associated with the given name.
   * @param name          a name under which the given formula is saved
   * @param formula       a formula to save, e.g. "3 * someGroup.Average"
   * @return              whether or not the group and its formula were successfully updated
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool UpdateFormula(string name, string formula);

  /** 
   * Updates an existing formula object associated with the given name.
   * @param inFormula     a formula to save, e.g. "3 * someGroup.Average"
   * @return              whether or not the group and its formula were successfully updated
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool UpdateFormula(string inFormula);

  /** 
   * Updates an existing formula object 
   * including its relationship with the requisite samples.
   * Evaluate a formula associated with this group.
   * The resulting content depends on the formula; for example,
   * for an average of a given load barcode it might be a number.
   * If this group is a standard group then the list will contain 
   * post-analysis information such as OP.
   * If this group is a blank group then results will
   * contain post-analysis information such as whether the 
   * formula evaluated true or false (if OP eq 1.0).
   */
  int UpdateAndEvaluateFormula(
    string inFormula,
    [
      MarshalAs(UnmanagedType.U1),
    ]
    bool consolidate);

  /**
   * Retrieves the boolean value from the underlying model object.
   * @param   valueKind   result kind from CParseValueType (0: Undefined, 1: Number, ...)
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool CheckFormulaResultKind(int valueKind);

  /**
   * Evaluate the experiment-wide formula that is associated with this group.
   * @return  the string value of the formula evaluated for this group.  The results may
   *          eventually be displayed in the User Interface, saved in a properties file,
   *          or output to a results file.
   */
  string EvaluateFormula(
    NumberFormatBase numberFormat,
    ref uint outParserError,
    ref uint outThreadError);

  /**
   * Append the sample- or group-scope \\{dataName} with the object value of its dependent sample.
   */
  string GetReferenceServerScope(string prefix);

  /// @name Retrieve Formula Error/Syntax Information.
  //@{
  /// Provides the number of errors in the token list.
  int GetNumberOfErrors();

  /// Provides the nth error in the token list.
  ErrorInfo GetError(int index);

  /// Provides the current number of Tokens.
  int GetNumTokens();

  /// Provides the token marked by the index parameter. 
  string GetToken(int index, ref int start, ref int end, ref int type);
  //@}

  /**
   * Adds new  named formula to the formula collection.
   * @param name          a name under which the given formula is saved
   * @param formula       a formula to save, e.g. "3 * someGroup.Average"
   */
  NamedFormula AddFormulaAndEvaluate(string name, string formula);

  /**
   * Evaluate all formulas.
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool EvaluateFormulas();

  /**
   * Returns the next unused formula name in the list of formulas stored in the letterer
   * @return          the new formula name
   */
  string GetNextFormulaName();

  /**
   * Deletes a formula from a formula list.
   * @param name      a formula name
   */
  void DeleteFormula(string name);

  /**
   * Returns whether or not a formula of a given name exists in this FormulaControl
   * @param name      the name of a formula
   * @return          true if the formula exists; false if not
   */
  [
    return: MarshalAs(UnmanagedType.U1),
  ]
  bool FindFormula(string name);

  /** 
   * Adds a named formula to the formula collection and evaluates it.
   * @param name          a name under which the given formula is saved
   * @param formula       a formula to save, e.g. "3 * someGroup.Average"
   * @return              the added formula
   */
  NamedFormula AddFormula(string name, string formula);

  //@}
  /// @name Accessors
  //@{
  /** 
   * Gets the first formula using the given name from an iterator.
   * @param name -    a (case-insensitive) formula name
   * @return          a SMaxFormula object that corresponds to the formula name 
   *                  or NULL if none are found with the given name
   */
  NamedFormula FindNamedFormula(string name);

  //@}
  }
}

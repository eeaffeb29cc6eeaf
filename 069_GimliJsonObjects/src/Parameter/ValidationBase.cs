namespace Gimli.JsonObjects.Parameter
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Base of the validated objects: name, validity flag, error messages and the summary,
  /// description and modified flags.
  /// </summary>
  [Serializable]
  public abstract class ValidationBase
  {
    /// <summary>
    /// 
    /// </summary>
    protected bool mIsValid = true;

    /// <summary>
    /// 
    /// </summary>
    protected List<string> mErrorMessage = new List<string>();

    /// <summary>
    /// 
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public virtual bool IsValid
    {
      get { return mIsValid; }
    }

    /// <summary>
    /// Messages of the last validation.
    /// </summary>
    public List<string> ErrorMessage
    {
      get { return mErrorMessage; }
    }

    /// <summary>
    /// 
    /// </summary>
    public bool IsDisplayedInSummary { get; set; } = true;

    /// <summary>
    /// 
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public bool IsModified { get; set; }
  }
}

namespace Apex.Extensibility.Layouts
{
  /// <summary>
  /// Reading position to be set.
  /// </summary>
  public class XYPosition
  {
    /// <summary>
    /// Sets all possitions to 1.
    /// </summary>
    public XYPosition()
      : this(1, 1, 1, 1)
    {
    }

    /// <summary>
    /// All positions start at 1; the constructors store any values unchecked.
    /// </summary>
    private int _startX = 1;
    private int _endX = 1;
    private int _startY = 1;
    private int _endY = 1;

    /// <summary>
    /// Creates a position for the raeding.
    /// </summary>
    /// <param name="startX">Start x position.</param>
    /// <param name="startY">Start y position.</param>
    /// <param name="endX">End x position.</param>
    /// <param name="endY">End y position</param>
    public XYPosition(int startX, int startY, int endX, int endY)
    {
      _startX = startX;
      _endX = endX;
      _startY = startY;
      _endY = endY;
    }
    /// <summary>
    /// Gets and sets start x position.
    /// </summary>
    public int Start_X
    {
      get { return _startX; }
      set { _startX = value; }
    }
    /// <summary>
    /// Gets and sets end x position.
    /// </summary>
    public int End_X
    {
      get { return _endX; }
      set { _endX = value; }
    }

    /// <summary>
    /// Gets and sets start y position.
    /// </summary>
    public int Start_Y
    {
      get { return _startY; }
      set { _startY = value; }
    }
    /// <summary>
    /// Gets and sets end y position.
    /// </summary>
    public int End_Y
    {
      get { return _endY; }
      set { _endY = value; }
    }
  }
}

/*
 * Serializable three-state outcome of printing: None, Success or Fail.
 */
using System;

namespace  GALRARIX.Printing
{
	[Serializable]
    public enum PrintResult
    {
        None,
        Success,
        Fail
    }
}

/*
 * Holds the flags that Validate turns into checker command-line switches, with defaults set by the
 * constructor.
 */
using System;

namespace IODDCheckerWrapper.Types {

  [Serializable]
  public class CheckerProperties {

    public bool WriteStamp { get; set; }

    public bool ShowWarnings { get; set; }

    /// <summary>
    /// When set, Validate passes only -crc and ignores the other three flags.
    /// </summary>
    public bool CrcOnly { get; set; }

    public bool OutputTestCases { get; set; }

    public CheckerProperties()
    {
      WriteStamp = false;
      ShowWarnings = true;
      CrcOnly = false;
      OutputTestCases = true;
    }

    public static readonly CheckerProperties Default = new CheckerProperties();
  }
}

using System;

namespace IODDCheckerWrapper.Types {

  /// <summary>
  /// The result of the IODD operation.
  /// </summary>
  [Serializable]
  public enum CheckerResult {

    /// <summary>
    /// No error.
    /// </summary>
    Ok = 0,

    /// <summary>
    /// The IODD Checker was unable to check the XML document.
    /// </summary>
    CheckingError = 1,

    /// <summary>
    /// The IODD XML document is well-formed but invalid.
    /// </summary>
    ValidationError = 2,

    /// <summary>
    /// The IODD XML document is invalid.
    /// </summary>
    NotWellFormedError = 3,

    /// <summary>
    /// These values must match the checker's exit codes, because Validate casts ExitCode straight
    /// to this enum.
    /// </summary>
    Help = 4,

    /// <summary>
    /// There was a problem with the IODD Checker's command line arguments.
    /// </summary>
    CommandlineError = 5,

    AccessDeniedError = 6,

    /// <summary>
    /// The IODD Stamp of the IODD file was invalid.
    /// </summary>
    StampNotValid = 7,

    /// <summary>
    /// The IODD Checker operation failed.
    /// </summary>
    ProcessFailed = 8
  }
}

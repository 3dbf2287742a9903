using System;
using System.Diagnostics;
using System.IO;
using IODDCheckerWrapper.Types;

namespace IODDCheckerWrapper {

  public static class IODDChecker {

    /// <summary>
    /// These paths start empty and must be set before validating; otherwise Process.Start fails and
    /// Validate returns ProcessFailed.
    /// </summary>
    public static string IoddV113CheckerPath = "";

    public static string IoddV11CheckerPath = "";

    public static string IoddV101CheckerPath = "";

    /// <summary>
    /// Validates the IODD and outputs a message about boolean state of success
    /// </summary>
    /// <param name="ioddPath">Enter the full path.</param>
    /// <param name="properties">Enter the checker properties.</param>
    /// <param name="isV113Device">A boolean indicating if the device is 1.1.3.</param>
    /// <param name="message">Outputs whether the file is valid.</param>
    /// <returns>The state of the operation.</returns>
    public static CheckerResult Validate(string ioddPath, CheckerProperties properties, bool isV113Device, out string message)
    {
      var version = IODDChecker.GetIODDCheckerVersion(ioddPath, isV113Device);

      return Validate(ioddPath, properties, version, out message);
    }

    /// <summary>
    /// Validates the IODD and outputs a message about boolean state of success
    /// </summary>
    /// <param name="ioddPath">Enter the full path.</param>
    /// <param name="properties">Enter the checker properties.</param>
    /// <param name="version">The version of the checker.</param>
    /// <param name="message">Outputs whether the file is valid.</param>
    /// <returns>The state of the operation.</returns>
    public static CheckerResult Validate(string ioddPath, CheckerProperties properties, CheckerVersion version, out string message)
    {
      message = string.Empty;
      // Rejected before any process starts, and message stays empty.
      if (ioddPath == null || !File.Exists(ioddPath)) return CheckerResult.CommandlineError;

      var proc = new Process();
      var startInfo = new ProcessStartInfo();

      if(version == CheckerVersion.V113)
      {
        startInfo.FileName = IoddV113CheckerPath;
      }
      else if(version == CheckerVersion.V11)
      {
        startInfo.FileName = IoddV11CheckerPath;
      }
      else if (version == CheckerVersion.V10)
      {
        startInfo.FileName = IoddV101CheckerPath;
      }
      else
      {
        // Any other enum value falls back to the 1.1.3 checker.
        startInfo.FileName = IoddV113CheckerPath;
      }

      // Add file name argument
      startInfo.Arguments = "\"" + ioddPath + "\"";

      // Add command line param argument
      if (properties.CrcOnly) startInfo.Arguments += " -crc";
      else
      {
        // These flags are only added when CrcOnly is false.
        if (properties.WriteStamp) startInfo.Arguments += " -s";
        // This is inverted: -w is passed only when warnings should be hidden.
        if (!properties.ShowWarnings) startInfo.Arguments += " -w";
        if (properties.OutputTestCases) startInfo.Arguments += " -p";
      }

      // other properties
      startInfo.UseShellExecute = false;
      startInfo.RedirectStandardInput = true;
      startInfo.RedirectStandardOutput = true;
      startInfo.CreateNoWindow = true;

      //Assign the startinfo to process
      proc.StartInfo = startInfo;

      // Start the process and check for errors
      try
      {
        proc.Start();
      }
      catch
      {
        return CheckerResult.ProcessFailed;
      }

      // Stdout is read to the end before waiting, because waiting first can deadlock once the
      // child fills the pipe buffer.
      var standardOutCapture = proc.StandardOutput.ReadToEnd();
      message = standardOutCapture;
      proc.WaitForExit();

      // The exit code is cast without checks, so codes outside the enum come back as unnamed
      // values.
      return (CheckerResult)proc.ExitCode;
    }

    public static CheckerVersion GetIODDCheckerVersion(string ioddPath, bool isV113Device)
    {
      // Only names ending in "-IODD1.1.xml" use a 1.1 checker, and isV113Device matters only for
      // them. A null path throws here.
      if (ioddPath.EndsWith("-IODD1.1.xml"))
      {
        if (isV113Device)
        {
          return CheckerVersion.V113;
        }
        else
        {
          return CheckerVersion.V11;
        }
        
      }
      else
      {
        return CheckerVersion.V10;
      }
    }

    /// <summary>
    /// Returns the text between the first and second 'V' on the second stdout line; for example,
    /// "Checker V1.2" gives "1.2".
    /// </summary>
    public static string GetCheckerVersion(string checkerPath)
    {
      if (checkerPath == null || !File.Exists(checkerPath)) return "Unknown";

      var version = "Unknown";
      var proc = new Process();
      var startInfo = new ProcessStartInfo();

      startInfo.FileName = checkerPath;
      startInfo.Arguments = "-v";

      // other properties
      startInfo.UseShellExecute = false;
      startInfo.RedirectStandardInput = true;
      startInfo.RedirectStandardOutput = true;
      startInfo.CreateNoWindow = true;

      //Assign the startinfo to process
      proc.StartInfo = startInfo;

      // Start the process and check for errors
      try
      {
        proc.Start();
      }
      catch
      {
        return "Unknown";
      }

      var standardOutCapture = proc.StandardOutput.ReadLine();
      // The first line is discarded. If output ends early this is null, and the split below falls
      // into the catch.
      standardOutCapture = proc.StandardOutput.ReadLine();

      try
      {
        version = standardOutCapture.Split('V')[1];
      }
      catch
      {
        version = "Unknown";
      }
      return version;
    }
  }
}

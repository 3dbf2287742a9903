/*
 * Exception types that GartaroNode throws, each fixing its message on top of GartaroException.
 * SendGartaroRequest raises ResponseTimeoutException when no reply arrives. FwUpdate and MxUpdate
 * map an SDO missing-object error to FwUpdateNotSupportedException and a data-not-stored error to
 * FwUpdatFailedException. The submodule queries map a missing object to
 * SubmodulelistNotSupportedException, keeping the SDO error as the inner exception.
 */
using System;

namespace CydaLor
{
   public class ResponseTimeoutException : GartaroException
   {
      public ResponseTimeoutException() :
         base("No response from server")
      {
      }
   }

   public class FwUpdateNotSupportedException : GartaroException
   {
      public FwUpdateNotSupportedException(Exception inner) :
         base("Firmwareupdate not supported by device", inner)
      {
      }
   }

   public class FwUpdatFailedException : GartaroException
   {
      public FwUpdatFailedException(Exception inner) :
         base("Firmwareupdate failed", inner)
      {
      }
   }

   public class InvalidSubmoduleIndexException : GartaroException
   {
      /// <summary>
      /// Index 0 with three submodules gives "Invalid submodule index 0 (valid: 1 - 3)".
      /// </summary>
      public InvalidSubmoduleIndexException(byte suModuleIndex, byte subModuleCount) :
         base($"Invalid submodule index {suModuleIndex} (valid: 1 - {subModuleCount})")
      {
      }
   }

   public class SubmodulelistNotSupportedException : GartaroException
   {
      public SubmodulelistNotSupportedException(Exception inner) :
         base("Submodulelist not supported by device", inner)
      {
      }
   }
}

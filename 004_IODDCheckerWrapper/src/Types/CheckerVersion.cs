/*
 * Chooses the checker path Validate launches, derived by GetIODDCheckerVersion.
 */
using System;

namespace IODDCheckerWrapper.Types
{
  [Serializable]
  public enum CheckerVersion
  {
    V10,
    V11,
    V113
  }
}

/*
 * Wraps a single nested delegate type that takes no arguments and returns nothing; instances carry
 * no state.
 */
using SolvoTra.ControlTool.SDK.Enumerations;

namespace SolvoTra.ControlTool.Shared.Classes
{
    public class Delegates
    {
        #region Constructor
        public Delegates() { }
        #endregion

        #region Delegates

        public delegate void OnClosingRequested();

        #endregion
    }
}

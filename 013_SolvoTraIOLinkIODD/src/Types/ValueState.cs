/*
 * Four value states; Default is 0, which is also what any unset field holds.
 */
using System;

namespace SolvoTra.IOLink.IODD.Types
{
    // Fehlt? -> Default
    [Serializable]
	public enum ValueState
	{
		Default, Synchornized, Modified, Error
	}
}

/*
 * Four preoperate modes in declaration order; Type_0 is 0 and therefore the default.
 */
using System;

namespace SolvoTra.IOLink.IODD.Types
{
    /// start upMode
	[Serializable]
	public enum PreoperateModeType
	{
        Type_0,
        Type_1,
        Type_1_V_8OD,
        Type_1_V_32OD
	}
}

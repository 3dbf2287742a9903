/*
 * Nine wire positions, Wire1 to Wire9, with spaced display labels; values are zero-based, so Wire1
 * is 0 and Wire9 is 8.
 */
using System;
using System.ComponentModel;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
	public enum WireType 
	{
		[Description("Wire 1")]
		Wire1,

		[Description("Wire 2")]
		Wire2,

		[Description("Wire 3")]
		Wire3,

		[Description("Wire 4")]
		Wire4,

		[Description("Wire 5")]
		Wire5,

		[Description("Wire 6")]
		Wire6,

		[Description("Wire 7")]
		Wire7,

		[Description("Wire 8")]
		Wire8,

		[Description("Wire 9")]
		Wire9
	}
}

/*
 * Wire colours as two-letter codes, each with its English colour name in a Description; the
 * fourteen members number 0 to 13, so an unset field holds BK.
 */
using System;
using System.ComponentModel;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
	public enum WireColor
	{
		[Description("Black")]
		BK,

		[Description("Brown")]
		BN,

		[Description("Red")]
		RD,

		[Description("Orange")]
		OG,

		[Description("Yellow")]
		YE,

		[Description("Green")]
		GN,

		[Description("Blue")]
		BU,

		[Description("Violet")]
		VT,

		[Description("Grey")]
		GY,

		[Description("White")]
		WH,

		[Description("Pink")]
		PK,

		[Description("Gold")]
		GD,

		[Description("Turquoise")]
		TQ,

		[Description("Silver")]
		SR
	}
}

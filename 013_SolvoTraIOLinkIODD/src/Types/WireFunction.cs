/*
 * Functions a wire can carry, with the Description as a short display label such as L+ or C/Q; NC
 * is 0, so unset means not connected.
 */
using System;
using System.ComponentModel;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public enum WireFunction
	{
        [Description("Not Connected (NC)")]
        NC,

        [Description("L+")]
        Power_supply_positive,

        [Description("L-")]
        Power_supply_negative,
        
		[Description("P24")]
        P24,

        [Description("N24")]
		N24,

		[Description("Other")]
        Other,

		[Description("C/Q")]
		CQ,
	}
}

/*
 * Names the operating modes a device can report, each with a Description holding its display text;
 * the fifteen values run in declaration order from Type_0 = 0 to Type_2_V_32OD = 14.
 */
using System;
using System.ComponentModel;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
	public enum OperateModeType
	{
		[Description("TYPE_0")]
		Type_0,

		[Description("TYPE_1_1/1_2 (Interleaved)")]
		Type_Interleaved,

		[Description("TYPE_1_2")]
		Type_1_2,

		/// <summary>
		/// This member and Type_1_V_32OD share one Description, as do the four Type_2_V members
		/// below, so display text alone cannot recover the member.
		/// </summary>
		[Description("TYPE_1_V")]
		Type_1_V_8OD,

		[Description("TYPE_1_V")]
		Type_1_V_32OD,

		[Description("TYPE_2_1")]
		Type_2_1,

		[Description("TYPE_2_2")]
		Type_2_2,

		[Description("TYPE_2_3")]
		Type_2_3,

		[Description("TYPE_2_4")]
		Type_2_4,

		[Description("TYPE_2_5")]
		Type_2_5,
        
		[Description("TYPE_2_V (former TYPE_2_6)")]
		Type_2_6,

		[Description("TYPE_2_V")]
		Type_2_V_1OD,

		[Description("TYPE_2_V")]
		Type_2_V_2OD,

		[Description("TYPE_2_V")]
		Type_2_V_8OD,

		[Description("TYPE_2_V")]
		Type_2_V_32OD,
	}
}

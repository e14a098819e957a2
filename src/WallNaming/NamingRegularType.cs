/*
 * Defines eight explicitly numbered values, 0 through 7, in declaration order.
 */
namespace WallNaming
{
	public enum NamingRegularType
	{
		NRT_Categoty = 0,
		NRT_Region = 1,
		NRT_Level = 2,
		NRT_Struct = 3,
		NRT_StructThickness = 4,
		NRT_Finish = 5,
		NRT_FinishThickness = 6,
		NRT_Suffix = 7,
	}
}

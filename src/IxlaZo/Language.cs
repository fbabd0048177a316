/*
 * Language codes; Korean is 17 though listed between 11 and 12, so values do not follow
 * declaration order.
 */
namespace IxlaZo
{
	public enum Language
	{
		ChineseSimplified = 1,
		ChineseTraditional = 2,
		Danish = 3,
		Dutch = 4,
		English = 5,
		Finnish = 6,
		French = 7,
		German = 8,
		Indonesian = 9,
		Italian = 10,
		Japanese = 11,
		Korean = 17,
		Portuguese = 12,
		Russian = 13,
		Spanish = 14,
		Swedish = 15,
		Turkish = 16
	}
}

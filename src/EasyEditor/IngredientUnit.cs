/*
 * Units in which an ingredient amount can be given.
 */
namespace EasyEditor
{
	public enum IngredientUnit
	{
		Spoon,
		Cup,
		Bowl,
		Piece
	}
}

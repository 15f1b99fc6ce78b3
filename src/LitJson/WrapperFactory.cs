/*
 * Parameterless delegate that returns a JsonData when called by its owner.
 */
namespace LitJson
{
	public delegate JsonData WrapperFactory();
}

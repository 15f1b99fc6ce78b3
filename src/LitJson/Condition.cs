/*
 * Five internal conditions numbered 0 to 4; InArray is zero and the default.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}

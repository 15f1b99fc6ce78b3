/*
 * Import callbacks that turn an input into a value, in untyped internal and typed public forms.
 */
namespace LitJson
{
	internal delegate object ImporterFunc(object input);

	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}

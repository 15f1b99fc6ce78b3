/*
 * Export callbacks that write a value to a JsonWriter, in untyped internal and typed public forms.
 */
namespace LitJson
{
	internal delegate void ExporterFunc(object obj, JsonWriter writer);

	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}

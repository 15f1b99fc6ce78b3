/*
 * Turns a JsonData request body into JSON text and parses response text back into a JsonData
 * value, reading the response stream with the response's character set.
 */
using System.IO;
using System.Text;
using LitJson;

public class SignedLitJsonMediaType : MediaType
{
	public object Marshall(object o)
	{
		if (o == null)
		{
			o = new JsonData();
		}
		return ((JsonData)o).ToJson();
	}

	public T Unmarshall<T>(RestResponse response)
	{
		// JsonMapper.ToObject returns JsonData, so T must be JsonData or object for the cast to
		// succeed.
		return (T)(object)JsonMapper.ToObject((string)response.Body);
	}

	public object ParseResponseStream(RestResponse response)
	{
		using (StreamReader streamReader = new StreamReader(response.Stream, Encoding.GetEncoding(response.CharacterSet)))
		{
			return streamReader.ReadToEnd();
		}
	}
}

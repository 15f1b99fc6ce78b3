using System.IO;
using BridaFen.Rest;

/// <summary>
/// The answer to a RestRequest: status, content type and character set, the body as read (Stream)
/// and as parsed by the media type (Body), and Error: the transport failure or HTTP error, or a
/// game error set on it later. StatusCode is 0 when no answer came.
/// </summary>
public class RestResponse
{
	public RestResponse() {
	}

	protected RestResponse(RestResponse answer) {
		StatusCode = answer.StatusCode;
		ContentType = answer.ContentType;
		CharacterSet = answer.CharacterSet;
		Stream = answer.Stream;
		Body = answer.Body;
		Error = answer.Error;
	}

	public int StatusCode { get; set; }
	public string ContentType { get; set; }
	public string CharacterSet { get; set; }
	public Stream Stream { get; set; }
	public object Body { get; set; }
	public RestError Error { get; set; }
	public RestRequest OriginalRequest { get; set; }
	public ThreadPoolManager ThreadPoolManager { get; set; }
}

/// <summary>
/// A RestResponse whose body was read as a T: Resource() is that T, or default(T) when the answer
/// had no body or it could not be read.
/// </summary>
public class TypedRestResponse<T> : RestResponse
{
	private T resource;

	public TypedRestResponse(RestResponse answer) : base(answer) {
	}

	public T Resource() {
		return resource;
	}

	public void SetResource(T resource) {
		this.resource = resource;
	}
}

using System;
using System.Collections.Generic;
using BridaFen.Rest;

/// <summary>
/// One request to the host of its RestClient: path, method, body and headers. Response sends it
/// and names the callback of its answer; Send sends it again to the same callback, and
/// RetryAttempts counts those second sends.
/// </summary>
public class RestRequest
{
	private readonly RestClient client;
	private Action send;

	public RestRequest(RestClient client, string path) {
		this.client = client;
		Path = path;
		Method = "GET";
		Headers = new Dictionary<string, string>();
	}

	public string Path { get; private set; }
	public string Method { get; private set; }
	public object Body { get; private set; }
	public Dictionary<string, string> Headers { get; private set; }
	public int RetryAttempts { get; set; }

	public RestRequest Header(string key, string value) {
		Headers[key] = value;
		return this;
	}

	public RestRequest Get() {
		Method = "GET";
		return this;
	}

	public RestRequest Post(object body) {
		Method = "POST";
		Body = body;
		return this;
	}

	public void Response<T>(Action<TypedRestResponse<T>> callback) {
		send = () => client.Execute<T>(this, callback);
		send();
	}

	public void Send() {
		send();
	}
}

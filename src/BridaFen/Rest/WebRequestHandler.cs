using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using GameDataModel.EnumTypes;

namespace BridaFen.Rest {
	/// <summary>
	/// HTTPHandler over HttpWebRequest. Exec hands the request to the ThreadPoolManager and returns;
	/// the callback then gets a RestResponse on a pool thread. A try that gets no answer at all (no
	/// connection, timeout) is made again up to Retries times; an HTTP error status is an answer and
	/// comes back with its body, and with the WebException as a NetworkError. Timeout is in seconds.
	/// </summary>
	public class WebRequestHandler : HTTPHandler {
		private readonly ThreadPoolManager threadPoolManager;
		private string body;
		private string path;
		private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
		private int timeout = 30;
		private int retries;
		private bool highPriority;
		private volatile bool cancelled;

		public WebRequestHandler(ThreadPoolManager threadPoolManager) {
			this.threadPoolManager = threadPoolManager;
		}

		public void Body(string body) {
			this.body = body;
		}

		public void Path(string path) {
			this.path = path;
		}

		public void Header(string key, string value) {
			headers[key] = value;
		}

		public Dictionary<string, string> Headers() {
			return headers;
		}

		public void Param(string key, string value) {
			parameters[key] = value;
		}

		public Dictionary<string, string> Parameters() {
			return parameters;
		}

		public void Timeout(int timeout) {
			this.timeout = timeout;
		}

		public void Retries(int retries) {
			this.retries = retries;
		}

		public void HighPriority(bool highPriority) {
			this.highPriority = highPriority;
		}

		public void Exec(string method, Action<object> callback) {
			threadPoolManager.Run(() => Send(method, callback), highPriority);
		}

		/// <summary>
		/// A cancelled request is tried no more and never calls back.
		/// </summary>
		public void Cancel() {
			cancelled = true;
		}

		private void Send(string method, Action<object> callback) {
			RestResponse response = new RestResponse();
			for(int attempt = 0; !cancelled; attempt++) {
				try {
					using(HttpWebResponse webResponse = (HttpWebResponse)Create(method).GetResponse()) {
						Read(webResponse, response);
					}
					break;
				} catch(WebException e) when (e.Response != null) {
					using(HttpWebResponse webResponse = (HttpWebResponse)e.Response) {
						try {
							Read(webResponse, response);
						} catch(Exception) {
							// An error answer cut short is still an error; what it said is lost.
						}
					}
					response.Error = new RestError(ErrorId.NetworkError, e);
					break;
				} catch(Exception e) {
					if(attempt < retries) {
						continue;
					}
					response.Error = new RestError(ErrorId.NetworkError, e);
					break;
				}
			}
			if(!cancelled) {
				callback(response);
			}
		}

		private HttpWebRequest Create(string method) {
			string query = string.Empty;
			foreach(KeyValuePair<string, string> parameter in parameters) {
				query += (query.Length == 0 ? "?" : "&") + Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(parameter.Value);
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path + query);
			request.Method = method;
			request.Timeout = timeout * 1000;
			request.ReadWriteTimeout = timeout * 1000;
			foreach(KeyValuePair<string, string> header in headers) {
				switch(header.Key) {
				case "Content-Type":
					request.ContentType = header.Value;
					break;
				case "Accept-Encoding":
					// The handler asks for and unpacks compressed answers itself.
					request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
					break;
				default:
					request.Headers[header.Key] = header.Value;
					break;
				}
			}
			if(body != null) {
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				request.ContentLength = bytes.Length;
				using(Stream stream = request.GetRequestStream()) {
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			return request;
		}

		private static void Read(HttpWebResponse webResponse, RestResponse response) {
			response.StatusCode = (int)webResponse.StatusCode;
			response.ContentType = webResponse.ContentType;
			response.CharacterSet = string.IsNullOrEmpty(webResponse.CharacterSet) ? "utf-8" : webResponse.CharacterSet;
			MemoryStream stream = new MemoryStream();
			using(Stream body = webResponse.GetResponseStream()) {
				body.CopyTo(stream);
			}
			stream.Position = 0;
			response.Stream = stream;
		}
	}
}

using System;
using System.Collections.Generic;
using GameDataModel.EnumTypes;

namespace BridaFen.Rest {
	/// <summary>
	/// REST client of one host. A request built with At(path) runs the BeforeRequest hooks in the
	/// order they were added, has its body written by the media type of its Content-Type (a string
	/// body goes as it is) and is sent by a WebRequestHandler with the default timeout and retries.
	/// The answer is read by the media type of its Content-Type into a TypedRestResponse; then, on
	/// the main thread, the AfterResourceOfType hooks of that resource type run in the order they
	/// were added, and the request's own callback last.
	/// </summary>
	public class RestClient {
		private const string DEFAULT_CONTENT_TYPE = "application/json";

		private string host;
		private readonly ThreadPoolManager threadPoolManager;
		private int defaultRetries;
		private int defaultTimeout = 30;
		private bool logRequests;
		private readonly Dictionary<string, MediaType> mediaTypes = new Dictionary<string, MediaType>();
		private readonly List<Action<RestRequest>> beforeRequest = new List<Action<RestRequest>>();
		private readonly List<KeyValuePair<Type, Action<RestResponse>>> afterResource = new List<KeyValuePair<Type, Action<RestResponse>>>();

		public RestClient(string host, ThreadPoolManager threadPoolManager) {
			this.host = host;
			this.threadPoolManager = threadPoolManager;
		}

		public void Host(string host) {
			this.host = host;
		}

		public void SetDefaultRetries(int retries) {
			defaultRetries = retries;
		}

		/// <summary>
		/// In seconds.
		/// </summary>
		public void SetDefaultTimeout(int timeout) {
			defaultTimeout = timeout;
		}

		public void SetMediaType(string contentType, MediaType mediaType) {
			mediaTypes[contentType] = mediaType;
		}

		public void BeforeRequest(Action<RestRequest> hook) {
			beforeRequest.Add(hook);
		}

		public void AfterResourceOfType<T>(Action<TypedRestResponse<T>> hook) {
			afterResource.Add(new KeyValuePair<Type, Action<RestResponse>>(typeof(T), (response) => hook((TypedRestResponse<T>)response)));
		}

		/// <summary>
		/// Logs each answer: method, url, status and body.
		/// </summary>
		public void UseLogMiddleware() {
			logRequests = true;
		}

		public RestRequest At(string path) {
			return new RestRequest(this, path);
		}

		internal void Execute<T>(RestRequest request, Action<TypedRestResponse<T>> callback) {
			foreach(Action<RestRequest> hook in beforeRequest) {
				hook(request);
			}

			string url = host + request.Path;
			WebRequestHandler handler = new WebRequestHandler(threadPoolManager);
			handler.Path(url);
			if(request.Body != null) {
				string contentType;
				if(!request.Headers.TryGetValue("Content-Type", out contentType)) {
					contentType = DEFAULT_CONTENT_TYPE;
					request.Header("Content-Type", contentType);
				}
				handler.Body(request.Body as string ?? (string)mediaTypes[contentType].Marshall(request.Body));
			}
			foreach(KeyValuePair<string, string> header in request.Headers) {
				handler.Header(header.Key, header.Value);
			}
			handler.Timeout(defaultTimeout);
			handler.Retries(defaultRetries);

			handler.Exec(request.Method, (result) => {
				TypedRestResponse<T> response = new TypedRestResponse<T>((RestResponse)result);
				response.OriginalRequest = request;
				response.ThreadPoolManager = threadPoolManager;
				Read(response);

				threadPoolManager.RunOnMainThread(() => {
					if(logRequests) {
						Log.InfoNoTrace(">>>RestClient:: {0} {1} => {2} {3}", request.Method, url, response.StatusCode, response.Body);
					}
					foreach(KeyValuePair<Type, Action<RestResponse>> hook in afterResource) {
						if(hook.Key == typeof(T)) {
							hook.Value(response);
						}
					}
					if(callback != null) {
						callback(response);
					}
				});
			});
		}

		/// <summary>
		/// An answer without a body, or of a content type with no media type, keeps a null Body and
		/// resource. A body that can't be read becomes the Error, unless there is one already.
		/// </summary>
		private void Read<T>(TypedRestResponse<T> response) {
			if(response.Stream == null || response.Stream.Length == 0 || string.IsNullOrEmpty(response.ContentType)) {
				return;
			}
			MediaType mediaType;
			if(!mediaTypes.TryGetValue(response.ContentType.Split(';')[0].Trim().ToLowerInvariant(), out mediaType)) {
				return;
			}
			try {
				response.Body = mediaType.ParseResponseStream(response);
				response.SetResource(mediaType.Unmarshall<T>(response));
			} catch(Exception e) {
				if(response.Error == null) {
					response.Error = new RestError(ErrorId.NetworkError, e);
				}
			}
		}
	}
}

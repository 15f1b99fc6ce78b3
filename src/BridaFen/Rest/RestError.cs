using GameDataModel.EnumTypes;

namespace BridaFen.Rest {
	/// <summary>
	/// The error of a RestResponse: a transport failure (no answer, an HTTP error status, a body
	/// that can't be read) is a NetworkError whose cause is the exception. Cast to string it is its
	/// id and cause.
	/// </summary>
	public class RestError : IError {
		private readonly ErrorId _id;
		private readonly object _cause;

		public RestError(ErrorId id, object cause) {
			_id = id;
			_cause = cause;
		}

		public ErrorId id {
			get { return _id; }
		}

		public virtual string title {
			get { return _id.ToString(); }
		}

		public virtual string message {
			get { return _cause != null ? _cause.ToString() : string.Empty; }
		}

		public override string ToString() {
			return _id + " (" + _cause + ")";
		}

		public static explicit operator string(RestError error) {
			return error == null ? null : error.ToString();
		}
	}
}

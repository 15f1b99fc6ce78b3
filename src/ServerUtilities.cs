using System;
using System.Collections.Generic;
using System.Threading;
using BridaFen.Rest;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LitJson;

/// <summary>
/// What the client and the game server agree on: the headers each request carries, the session
/// that the login answer opens, the form of every answer ({"result": {...}, "error": {"id",
/// "message"}}, error null when there is none) and the game errors in it, and the parsed answers
/// of the puzzle, battle arena and metadata calls.
/// </summary>
public static class ServerUtilities
{
	private const string HEADER_CLIENT_VERSION = "X-Client-Version";
	private const string HEADER_METADATA_VERSION = "X-Metadata-Version";
	private const string HEADER_SESSION = "X-Session-Id";
	private const string HEADER_REQUEST_ID = "X-Request-Id";

	private const string METADATA_INFO_PATH = "/api/metadata/info";
	private const string METADATA_PATH = "/api/metadata";

	/// <summary>
	/// The server session that the login answer opens; each request sent in it gets the next number.
	/// </summary>
	public class Session
	{
		public readonly string id;
		private int requestCount;

		public Session(string id) {
			this.id = id;
		}

		public int NextRequestId() {
			return Interlocked.Increment(ref requestCount);
		}
	}

	public class SessionTokens
	{
		public string token;
		public string secret;
	}

	/// <summary>
	/// An error of the game: the error in an answer's body, whose cause is the server's message, or
	/// an error wrapping another. Title and message come from the errors data of its id when that
	/// has a record.
	/// </summary>
	public class GameError : RestError
	{
		public GameError(ErrorId id, object cause) : base(id, cause) {
		}

		public override string title {
			get {
				GameErrorsModel model = Model();
				return model != null ? model.Title : base.title;
			}
		}

		public override string message {
			get {
				GameErrorsModel model = Model();
				return model != null ? model.Message : base.message;
			}
		}

		private GameErrorsModel Model() {
			return GameDataModelController.Errors != null ? GameDataModelController.Errors.GetModel((int)id) : null;
		}
	}

	/// <summary>
	/// Answer of a dungeon, daily dungeon or battle arena start: the rewards the battle holds.
	/// </summary>
	public class PuzzleStartResponse
	{
		public GameError error;
		public List<BaseReward> rewards = new List<BaseReward>();

		public void ParseResponse(JsonData response) {
			JsonData result = response["result"];
			if (result.ContainsAndNotNull("rewards")) {
				JsonData list = result["rewards"];
				for (int i = 0; i < list.Count; i++) {
					rewards.Add(PuzzleReward.ParsePuzzleReward(list[i]));
				}
			}
		}
	}

	/// <summary>
	/// Answer of a battle's end: the rewards the player got, in the form of a start's answer.
	/// </summary>
	public class PuzzleEndResponse : PuzzleStartResponse
	{
	}

	/// <summary>
	/// Battle arena rewards by type; rewards of one type are added up into the first of them.
	/// </summary>
	public class BattleArenaRewardsResponse
	{
		public Dictionary<BundleRewardType, BaseReward> ParseResponse(JsonData result) {
			Dictionary<BundleRewardType, BaseReward> rewards = new Dictionary<BundleRewardType, BaseReward>();
			if (result.ContainsAndNotNull("rewards")) {
				JsonData list = result["rewards"];
				for (int i = 0; i < list.Count; i++) {
					BattleArenaReward reward = BattleArenaReward.ParseBattleArenaReward(list[i]);
					if (rewards.ContainsKey(reward.type)) {
						rewards[reward.type].amount += reward.amount;
					} else {
						rewards.Add(reward.type, reward);
					}
				}
			}
			return rewards;
		}
	}

	public class MetadataInfoResponse
	{
		public GameError error;
		public JsonData result;
	}

	/// <summary>
	/// result is the metadata text as the server keeps it.
	/// </summary>
	public class MetadataResponse
	{
		public GameError error;
		public string result;
	}

	public static void AddCommonHeadersToRequest(RestRequest request) {
		request.Header(HEADER_CLIENT_VERSION, AppConfig.ClientVersion + "." + AppConfig.buildNumber);
	}

	public static void SetMetadataVersionHeader(RestRequest request) {
		request.Header(HEADER_METADATA_VERSION, GameDataModelController.Version);
	}

	public static void AddSessionToRequest(Session session, RestRequest request) {
		request.Header(HEADER_SESSION, session.id);
	}

	public static void AddUniqueRequestId(Session session, RestRequest request) {
		request.Header(HEADER_REQUEST_ID, session.id + "-" + session.NextRequestId());
	}

	/// <summary>
	/// Sends the request of that answer once more, in the given session, to the same callback.
	/// </summary>
	public static void RetryResponseObject(TypedRestResponse<JsonData> response, Session session) {
		RestRequest request = response.OriginalRequest;
		request.RetryAttempts++;
		if (session != null) {
			AddSessionToRequest(session, request);
		}
		request.Send();
	}

	/// <summary>
	/// Hands over the answer's body, null when it had none or it was not JSON.
	/// </summary>
	public static void ParseNetworkResponse(TypedRestResponse<JsonData> response, Action<JsonData> callback) {
		callback(response.Resource());
	}

	/// <summary>
	/// The session an answer opens (result.session), or null when it opens none.
	/// </summary>
	public static Session SessionFromResponse(TypedRestResponse<JsonData> response, JsonData json) {
		if (json.ContainsAndNotNull("result") && json["result"].ContainsAndNotNull("session")) {
			return new Session((string)json["result"]["session"]["id"]);
		}
		return null;
	}

	/// <summary>
	/// Errors that reach every answer's handling (transport errors wrapped as NetworkError) are
	/// logged; a SilentError is being dealt with already and is left alone.
	/// </summary>
	public static void NetworkErrorHandler(RestResponse response) {
		GameError error = response.Error as GameError;
		if (error != null && error.id == ErrorId.SilentError) {
			return;
		}
		Log.Warning(">>>ServerUtilities.NetworkErrorHandler:: {0} {1}: {2}", response.OriginalRequest.Method, response.OriginalRequest.Path, response.Error);
	}

	/// <summary>
	/// The game error in an answer's body, or null when the body carries none.
	/// </summary>
	public static GameError ParseInGameErrors(JsonData body) {
		if (body == null || !body.ContainsAndNotNull("error")) {
			return null;
		}
		JsonData error = body["error"];
		return new GameError((ErrorId)(int)error["id"], error.ContainsAndNotNull("message") ? (string)error["message"] : null);
	}

	/// <summary>
	/// Version, date and SHA1 of the server's metadata (and game_status, when it has one).
	/// </summary>
	public static void GetMetadataInfo(Action<MetadataInfoResponse> callback) {
		GetResult(METADATA_INFO_PATH, (error, result) => {
			callback(new MetadataInfoResponse { error = error, result = result });
		});
	}

	public static void GetMetadata(Action<MetadataResponse> callback) {
		GetResult(METADATA_PATH, (error, result) => {
			callback(new MetadataResponse { error = error, result = error == null ? (string)result["data"] : null });
		});
	}

	/// <summary>
	/// Asks the server for that path and hands over the answer's error, or else its result.
	/// </summary>
	private static void GetResult(string path, Action<GameError, JsonData> callback) {
		SessionManager.instance.DeNetwork.Server().At(path)
		.Get()
		.Response<JsonData>((response) => {
			if (response.Error == null) {
				response.Error = ParseInGameErrors(response.Resource());
			}
			GameError error = response.Error as GameError;
			callback(error, error == null ? response.Resource()["result"] : null);
		});
	}
}

using BridaFen.Rest;
using UnityEngine;

/// <summary>
/// The client's connections: the game server and the asset host, each a RestClient, sharing one
/// ThreadPoolManager that sends at most concurrentLimit requests at a time and brings the answers
/// back to the main thread. Server requests are signed with the OAuth access token once a login
/// (CreateLogin) has obtained one.
/// </summary>
public class DeNetwork
{
	private readonly ThreadPoolManager threadPoolManager;
	private readonly RestClient assets;
	private RestClient server;
	private string temporaryTokenPath;
	private string tokenPath;
	private string accessToken;
	private string accessTokenSecret;

	static DeNetwork() {
		HTTPHelper.SetCertificateValidationCallBack();
	}

	public DeNetwork(int concurrentLimit) {
		GameObject go = new GameObject("-DeNetwork");
		GameObject.DontDestroyOnLoad(go);
		threadPoolManager = go.AddComponent<ThreadPoolManager>();
		threadPoolManager.concurrentLimit = concurrentLimit;
		assets = new RestClient(AppConfig.AssetHost, threadPoolManager);
	}

	/// <summary>
	/// The two paths are the OAuth temporary token and token endpoints of that host.
	/// </summary>
	public DeNetwork SetupServer(string host, string temporaryTokenPath, string tokenPath) {
		this.temporaryTokenPath = temporaryTokenPath;
		this.tokenPath = tokenPath;
		server = new RestClient(host, threadPoolManager);
		server.SetMediaType(FormMediaType.CONTENT_TYPE, new FormMediaType());
		server.BeforeRequest(Sign);
		return this;
	}

	public RestClient Server() {
		return server;
	}

	public RestClient Assets() {
		return assets;
	}

	/// <summary>
	/// The OAuth login of this device's user id and, when there is one, Facebook token.
	/// </summary>
	public DeNetworkLogin CreateLogin(string userId, string facebookToken) {
		return new DeNetworkOAuthLogin(this, temporaryTokenPath, tokenPath, userId, facebookToken);
	}

	public void SetAccessToken(string token, string secret) {
		accessToken = token;
		accessTokenSecret = secret;
	}

	/// <summary>
	/// A request that carries its own Authorization (the login's token steps) keeps it.
	/// </summary>
	private void Sign(RestRequest request) {
		if (accessToken != null && !request.Headers.ContainsKey(DeNetworkOAuthLogin.AUTHORIZATION_HEADER)) {
			request.Header(DeNetworkOAuthLogin.AUTHORIZATION_HEADER, DeNetworkOAuthLogin.AuthorizationHeader(accessToken, accessTokenSecret, null, null));
		}
	}
}

/*
 * Runs the three OAuth calls in a fixed order through nested callbacks. Login asks for a temporary
 * token, passes it to Authorize to get a verifier, then hands the verifier to TokenRequest, and
 * stops at the first error, which goes to done. The temporary token and secret are instance fields
 * that TemporaryTokenRequest writes and TokenRequest reads, so both steps must run on the same
 * object and in that order. AuthorizationHeader signs every token request, and ErrorOf checks
 * every answer before any field is read.
 */
using System;
using System.Collections.Generic;
using GameDataModel.EnumTypes;

/// <summary>
/// The OAuth 1.0a login of DeNetwork, with PLAINTEXT signatures: a temporary token, authorized at
/// the server for this device's user id (and Facebook token) to get a verifier, then exchanged
/// with the verifier for the access token that DeNetwork signs every later request with. A step
/// that fails, or whose answer lacks a field, reports an Authentification_Server error.
/// </summary>
public class DeNetworkOAuthLogin : DeNetworkLogin
{
	public const string AUTHORIZATION_HEADER = "Authorization";
	private const string CONSUMER_KEY = "game-client";
	private const string CONSUMER_SECRET = "game-client-secret";
	private const string AUTHORIZE_PATH = "/OAuth/authorize";

	private readonly DeNetwork network;
	private readonly string temporaryTokenPath;
	private readonly string tokenPath;
	private readonly string userId;
	private readonly string facebookToken;
	/// <summary>
	/// Written only when the temporary token answer passes ErrorOf. Until then both are null, and
	/// TokenRequest would send no token and a signature ending in a bare &amp;.
	/// </summary>
	private string temporaryToken;
	private string temporarySecret;

	public DeNetworkOAuthLogin(DeNetwork network, string temporaryTokenPath, string tokenPath, string userId, string facebookToken) {
		this.network = network;
		this.temporaryTokenPath = temporaryTokenPath;
		this.tokenPath = tokenPath;
		this.userId = userId;
		this.facebookToken = facebookToken;
	}

	public void Login(Action<IError> done) {
		TemporaryTokenRequest(network.Server().At(temporaryTokenPath).Post(null), (error, requestToken) => {
			if (error != null) {
				done(error);
				return;
			}
			Authorize(requestToken, (authorizeError, verifier) => {
				if (authorizeError != null) {
					done(authorizeError);
					return;
				}
				// On success, done is called with the null error that TokenRequest reports, after
				// the access token has been stored on the network.
				TokenRequest(network.Server().At(tokenPath).Post(null), verifier, done);
			});
		});
	}

	public void Authorize(string requestToken, Action<IError, string> callback) {
		Dictionary<string, string> form = new Dictionary<string, string>();
		form["oauth_token"] = requestToken;
		form["user_id"] = userId;
		form["fb_token"] = facebookToken;

		// The authorize call uses the fixed path and carries its data as a form body rather than
		// in an Authorization header.
		network.Server().At(AUTHORIZE_PATH)
		.Header("Content-Type", FormMediaType.CONTENT_TYPE)
		.Post(form)
		.Response<Dictionary<string, string>>((response) => {
			IError error = ErrorOf(response, "oauth_verifier");
			// The verifier is read only when ErrorOf has found it, so the lookup cannot throw; on
			// an error the callback gets null instead.
			callback(error, error == null ? response.Resource()["oauth_verifier"] : null);
		});
	}

	public void TemporaryTokenRequest(RestRequest request, Action<IError, string> tokenCallback) {
		// There is no token yet and the callback is set to oob, so the signature is the escaped
		// consumer secret followed by a bare &.
		request.Header(AUTHORIZATION_HEADER, AuthorizationHeader(null, null, "oob", null))
		.Response<Dictionary<string, string>>((response) => {
			IError error = ErrorOf(response, "oauth_token", "oauth_token_secret");
			if (error == null) {
				temporaryToken = response.Resource()["oauth_token"];
				temporarySecret = response.Resource()["oauth_token_secret"];
			}
			// On an error this passes whatever temporaryToken already held, which is null on a
			// first run; Login ignores it because it checks the error first.
			tokenCallback(error, temporaryToken);
		});
	}

	public void TokenRequest(RestRequest request, string verifier, Action<IError> callback) {
		request.Header(AUTHORIZATION_HEADER, AuthorizationHeader(temporaryToken, temporarySecret, null, verifier))
		.Response<Dictionary<string, string>>((response) => {
			IError error = ErrorOf(response, "oauth_token", "oauth_token_secret");
			if (error == null) {
				network.SetAccessToken(response.Resource()["oauth_token"], response.Resource()["oauth_token_secret"]);
			}
			callback(error);
		});
	}

	/// <summary>
	/// The Authorization header value; token, callback and verifier are left out when null.
	/// </summary>
	public static string AuthorizationHeader(string token, string tokenSecret, string callback, string verifier) {
		Dictionary<string, string> oauth = new Dictionary<string, string>();
		oauth["oauth_consumer_key"] = CONSUMER_KEY;
		if (token != null) {
			oauth["oauth_token"] = token;
		}
		if (callback != null) {
			oauth["oauth_callback"] = callback;
		}
		if (verifier != null) {
			oauth["oauth_verifier"] = verifier;
		}
		oauth["oauth_signature_method"] = "PLAINTEXT";
		oauth["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		oauth["oauth_nonce"] = Guid.NewGuid().ToString("N");
		oauth["oauth_version"] = "1.0";
		// A PLAINTEXT signature joins both secrets, each percent-encoded, with &: consumer secret
		// s and token secret "a b" give s&a%20b. The loop below escapes the whole value again, so
		// the & goes out as %26.
		oauth["oauth_signature"] = Uri.EscapeDataString(CONSUMER_SECRET) + "&" + Uri.EscapeDataString(tokenSecret ?? string.Empty);

		List<string> fields = new List<string>();
		foreach (KeyValuePair<string, string> field in oauth) {
			// Each pair is written as key="value" with both parts escaped, for example
			// oauth_version="1.0", and the pairs are joined by a comma and a space after the OAuth
			// prefix.
			fields.Add(Uri.EscapeDataString(field.Key) + "=\"" + Uri.EscapeDataString(field.Value) + "\"");
		}
		return "OAuth " + string.Join(", ", fields.ToArray());
	}

	private static IError ErrorOf(TypedRestResponse<Dictionary<string, string>> response, params string[] fields) {
		// A transport error wins over missing fields. After that, the fields are checked in the
		// order given and the first missing one is named; a null body counts as missing the first
		// field.
		if (response.Error != null) {
			return new ServerUtilities.GameError(ErrorId.Authentification_Server, response.Error);
		}
		foreach (string field in fields) {
			if (response.Resource() == null || !response.Resource().ContainsKey(field)) {
				return new ServerUtilities.GameError(ErrorId.Authentification_Server, "no " + field + " in the answer");
			}
		}
		return null;
	}
}

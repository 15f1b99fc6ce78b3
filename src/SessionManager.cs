/*
 * Connects the client to the game server and sends its requests. Init starts a coroutine that
 * builds the DeNetwork REST client, waits until it exists, and runs the login process; it then
 * marks the state Connected and fires ConnectionEvent. SetupDeNetwork adds a before-request hook
 * that stamps the common headers, the metadata headers and, once one is known, the session
 * headers. It also adds four after-response handlers: each moves to the main thread to refresh the
 * access token on 401, wrap errors as GameError, capture a new Session and route errors, and apply
 * user profile data once metadata is current. The public request methods build a body, send it
 * through DeNetwork.Server(), and copy any in-game error from the payload into response.Error
 * before calling back. network must be set up before any request method runs.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using BridaFen.Rest;
using GameDataModel;
using GameDataModel.EnumTypes;
using Analytics;
using LitJson;

public class SessionManager : Singleton<SessionManager>
{
    /// <summary>
    /// Upper bound checked by Connect against connectionAttempt. Attempts 0 through 5 proceed, and
    /// a value of 6 or more logs an error and ends the coroutine.
    /// </summary>
    private const int MAX_CONNECT_RETRIES = 5;

    /// <summary>
    /// Starts as Connecting. SetConnectedState only raises ConnectionEvent when the new value
    /// differs from this field.
    /// </summary>
    private ConnectedState _currentConnectionState = ConnectedState.Connecting;
    /// <summary>
    /// Null until the session middleware parses a session out of a server response. While it is
    /// null, the before-request hook adds no session or request-id headers.
    /// </summary>
    private ServerUtilities.Session Session = null;

    /// <summary>
    /// Created once by SetupDeNetwork. Every request method dereferences it through the DeNetwork
    /// property, so they require Connect to have run first.
    /// </summary>
    private DeNetwork network;

	private StopWatch stopWatch = new StopWatch();

	/// <summary>
	/// Holds timings keyed by a caller label plus the suffix "_CURRENT_TIME" or "_TOTAL_TIME". A
	/// repeated label overwrites the earlier value instead of adding a second entry.
	/// </summary>
	private Dictionary<string, float> times = new Dictionary<string, float>();

	/// <summary>
	/// Seeded with a random start in [1, Int32.MaxValue - 10000), because Random.Range with ints
	/// excludes the upper bound. This leaves at least 10000 increments before the value reaches
	/// Int32.MaxValue.
	/// </summary>
	private static int requestId = UnityEngine.Random.Range(1, Int32.MaxValue - 10000);

	public SessionManager ()
	{
    }

    /// <summary>
    /// Debug helpers like this one put the current profile nickname into the path, so
    /// UserProfileManager.instance.UserProfile must already be loaded. HttpCall sends each of them
    /// as a GET.
    /// </summary>
    public void DropUser(Action<RestResponse> cb) {
        HttpCall("/debug/drop-user/" + this.Nickname(), null, cb);
    }

    public void UnlockLevels(int maxNumberOfLevels, Action<RestResponse> cb) {
        // Builds a query such as "/debug/unlock-all-levels/name?max=20" when maxNumberOfLevels is
        // 20.
        HttpCall("/debug/unlock-all-levels/" + this.Nickname() + "?max=" + maxNumberOfLevels, null, cb);
    }

    public void RestoreEnergy(Action<RestResponse> cb) {
        HttpCall("/debug/restore-energy/" + this.Nickname(), null, cb);
    }

    public void IncreaseFood(Action<RestResponse> cb) {
        HttpCall("/debug/increase-food/" + this.Nickname(), null, cb);
    }

    public void IncreaseCrystals(Action<RestResponse> cb) {
        HttpCall("/debug/increase-crystals/" + this.Nickname(), null, cb);
    }

    public string Nickname() {
        return UserProfileManager.instance.UserProfile.nickname;
    }

    public DeNetwork DeNetwork {
        get { return network; }
    }

    public ServerUtilities.Session UserSession {
        get { return Session; }
    }

    public ConnectedState CurrentConnectionState {
        get { return _currentConnectionState; }
        // The setter logs each change. SetConnectedState writes the backing field directly, so
        // state changes made there do not produce this log line.
        private set {
            _currentConnectionState = value;
			Log.DebugNoTrace (">>>SessionManager.CurrentConnectionState:: = {0}", value);
        }
    }

    /// <summary>
    /// The parameter shadows the property of the same name, so inside this method it refers to the
    /// new value. A call with the current state returns early, so listeners never see duplicate
    /// notifications.
    /// </summary>
    void SetConnectedState (ConnectedState CurrentConnectionState) {
        if (CurrentConnectionState == _currentConnectionState) {
            return;
        }
        _currentConnectionState = CurrentConnectionState;

        if (ConnectionEvent != null) {
            ConnectionEvent.Invoke (CurrentConnectionState);
        }
    }

    public void Disconnect () {
        SetConnectedState (ConnectedState.Offline);
    }

	/// <summary>
	/// Starts the stopwatch that the timing helpers read, then starts the connection coroutine. cb
	/// is invoked only after login completes.
	/// </summary>
	public void Init(Action cb = null) {
		this.stopWatch.Start ();
        StartCoroutine (Connect (cb));
    }

    IEnumerator Connect(Action cb, int connectionAttempt = 0)
    {
        // With the default connectionAttempt of 0 this check passes. Only a caller passing a value
        // above MAX_CONNECT_RETRIES is stopped here.
        if (connectionAttempt > MAX_CONNECT_RETRIES) {
            Log.Error("Max login attempts reached");
            yield break;
        }

        // The handler is declared before it is assigned so the lambda can refer to itself. It
        // unsubscribes on the first profile update, so it runs at most once.
        UserProfileManager.UpdatedCallback userProfileUpdatedHandler = null;
        userProfileUpdatedHandler = delegate(UserProfile newUserProfile) {
            UserProfileManager.instance.Updated -= userProfileUpdatedHandler;
        };
        UserProfileManager.instance.Updated += userProfileUpdatedHandler;

        SetConnectedState(ConnectedState.Connecting);

        if (network == null)
            SetupDeNetwork();

        // Polls one frame at a time until network is assigned. SetupDeNetwork assigns it
        // synchronously, so after a fresh setup the loop does not wait.
        while (network == null)
            yield return CommonWaitForSeconds.waitZero;

		// From this point on, every token that LCDController reports is passed to
		// UpdateAccessToken, which puts it into a request header.
		LCDController.instance.OnTokenUpdated += this.UpdateAccessToken;

        // The connection state moves to Connected only inside this completion callback. Until
        // login reports back, listeners stay in Connecting.
        LoginController.StartLoginProcess(() => {
            SetConnectedState(ConnectedState.Connected);

            if (cb != null)
                cb();
        });
    }

    void UpdateAccessToken(string token)
    {
        // Adds a before-request hook that writes the token into the header named by
        // AppConfig.headerLCDToken. Requests sent after this call carry the token captured here.
        network.Server().BeforeRequest((request) => {
          request.Headers[AppConfig.headerLCDToken] = token;
        });
    }

    void SetupDeNetwork() {
        // At most 4 concurrent requests. The two paths are passed to SetupServer as the
        // temporary-token and token endpoints.
        network = new DeNetwork(concurrentLimit: 4)
            .SetupServer(AppConfig.Server, "/OAuth/request_temp_token", "/OAuth/req_token");

        RestClient server = network.Server();
        
        server.SetDefaultRetries (AppConfig.networkRetries);
        server.SetDefaultTimeout (AppConfig.networkTimeout);
        // Request and response bodies of type application/json go through SignedLitJsonMediaType.
        server.SetMediaType("application/json", new SignedLitJsonMediaType());

        // Runs before every request. Gzip and the common and metadata headers are always added;
        // the session headers and unique id are added only after a Session has been captured, so
        // calls made before login go out without them.
        server.BeforeRequest((request) => {
            request.Header("Accept-Encoding", "gzip");

            ServerUtilities.AddCommonHeadersToRequest(request);
            ServerUtilities.SetMetadataVersionHeader(request);

            if (Session != null) {
                ServerUtilities.AddSessionToRequest(Session, request);
                ServerUtilities.AddUniqueRequestId(Session, request);
	            // Interlocked keeps increments from concurrent requests from being lost. The
	            // counter advances only for requests sent with a session.
	            Interlocked.Increment(ref requestId);
            }
        });

        // These handlers are registered in this order, and each posts its work to the main thread.
        // The 401 handler sets a GameError before the network-errors handler checks for one.
        SetupLCDMiddleware();
        SetupNetworkErrorsMiddleware();
        SetupSessionMiddleware();
        SetupUserMiddleware();
		if(AppConfig.logNetworkRequest)
          server.UseLogMiddleware();
    }
    
    private void SetupLCDMiddleware ()
    {
        // Each JSON response is handed to RefreshToken on the main thread, where coroutines can be
        // started.
        network.Server().AfterResourceOfType<JsonData>((response) => {
            response.ThreadPoolManager.RunOnMainThread(() => {
                RefreshToken(response);
            });
        });
    }

    private void RefreshToken(TypedRestResponse<JsonData> response)
    {
        // Only status 401 is acted on. The error is wrapped as a SilentError GameError, so the
        // network-errors handler leaves it as it is, and the retry coroutine starts.
        if (response.StatusCode == 401) {
            response.Error = new ServerUtilities.GameError(GameDataModel.EnumTypes.ErrorId.SilentError, response.Error);
            StartCoroutine(WaitRefreshLCDTokenAndRetry(response));
        }
    }

    /// <summary>
    /// Forces a token refresh and polls each frame until OnTokenUpdated fires. The finally block
    /// always removes the temporary listener. A request with no retry attempts left (RetryAttempts
    /// 0 or below) is resent with the current Session. Any other value restarts the application
    /// through QuitUtility.Restart.
    /// </summary>
    System.Collections.IEnumerator WaitRefreshLCDTokenAndRetry(TypedRestResponse<JsonData> response)
    {
        bool tokenUpdated = false;
        // tokenUpdated is captured by the lambda, so the while loop below sees the change made
        // when LCDController raises the event.
        Action<string> OnTokenUpdated = (string token) => { tokenUpdated = true; };
        LCDController.instance.OnTokenUpdated += OnTokenUpdated;
        try {
            LCDController.instance.ForceTokenRefresh();
            while (!tokenUpdated) {
                yield return CommonWaitForSeconds.waitZero;
            }
        } finally {
            LCDController.instance.OnTokenUpdated -= OnTokenUpdated;
			if(response.OriginalRequest.RetryAttempts <= 0)
            {
				ServerUtilities.RetryResponseObject(response, this.Session);
            }
			else
		    {
			    QuitUtility.Restart();
		    }
        }
    }

    /// <summary>
    /// Makes response.Error a GameError whenever it is set. Existing GameErrors, such as the
    /// SilentError from the 401 path, are kept. Any other error is wrapped as NetworkError with the
    /// original error inside.
    /// </summary>
    void SetupNetworkErrorsMiddleware()
    {
        network.Server().AfterResourceOfType<JsonData>((response) => {
            response.ThreadPoolManager.RunOnMainThread(() => {
                if (response.Error != null) {
                    ServerUtilities.GameError gameError = response.Error as ServerUtilities.GameError;
                    if (gameError == null) {
						gameError = new ServerUtilities.GameError(GameDataModel.EnumTypes.ErrorId.NetworkError, response.Error);
                        response.Error = gameError;
                    }
                }
            });
        });
    }

    /// <summary>
    /// Whenever a parsed response yields a session, it replaces Session, and later requests carry
    /// it through the before-request hook. Errors are then passed to NetworkErrorHandler. This
    /// happens inside the ParseNetworkResponse callback, after the session check.
    /// </summary>
    void SetupSessionMiddleware() 
    {
        network.Server().AfterResourceOfType<JsonData>((response) => {

            response.ThreadPoolManager.RunOnMainThread(()=>{
                if(response != null)
                {
                    ServerUtilities.ParseNetworkResponse(response, (json) => {

                        if (json != null) {
                            ServerUtilities.Session session = ServerUtilities.SessionFromResponse (response, json);
                            if (session != null) {
                                Session = session;
                                Log.Info ("SessionManager.SetupSessionMiddleware: new Session created ");
                            }
                        }

                        if(response.Error != null)
                        {
                            ServerUtilities.NetworkErrorHandler((RestResponse)response);
                        }
                    });
                }
        	});
        });
    }

    /// <summary>
    /// Responses whose body has a non-null "result" start WaitForMetadata. Profile data is
    /// therefore applied only once game metadata is up to date, whichever call produced it.
    /// </summary>
    void SetupUserMiddleware() 
    {
        network.Server().AfterResourceOfType<JsonData>((response) => {
            response.ThreadPoolManager.RunOnMainThread(() => {
                JsonData body = response.Resource();
                if (body != null && body.ContainsAndNotNull("result")) {
                    JsonData result = body["result"];
                    StartCoroutine(WaitForMetadata(result));
                }
            });
        });
    }

    /// <summary>
    /// Polls each frame until GameDataModelController reports UpToDate. The profile is then created
    /// from "result.user" only when none exists yet, so a "user" block sent after the profile
    /// exists is ignored here. "updated" and "deleted" blocks are applied whenever present.
    /// </summary>
    IEnumerator WaitForMetadata(JsonData result) {
        while (GameDataModelController.CurrentDataState != GameDataModel.EnumTypes.GameDataModelControllerDataState.UpToDate) {
            yield return CommonWaitForSeconds.waitZero;
        }

        if (result != null) {
            JsonData user = result.ContainsAndNotNull("user") ? result["user"] : null;
            if (user != null && UserProfileManager.instance.UserProfile == null) {
                UserProfileManager.instance.UpdateUserProfile(user, () => {
                    Log.Info("profile created");
                });
            }

            if (result.ContainsAndNotNull("updated") || result.ContainsAndNotNull("deleted")) {
                UserProfileManager.instance.ParseUserProfileUpdatedAndDeleted(result, () => {
                    Log.Info("profile updated");
                });
            }
        }
    }

    /// <summary>
    /// Does nothing before SetupDeNetwork has created network.
    /// </summary>
    public void UpdateAssetBundleHost (string host) {
        if (network != null) {
            network.Assets().Host (host);
        }
    }

	/// <summary>
	/// Stores the stopwatch's current elapsed value times 0.0000001. For example, an elapsed value
	/// of 25,000,000 is stored as 2.5.
	/// </summary>
	private void setInitTime(string data){
		Log.InfoNoTrace(">>>InitializationManager.setInitTime:: Data={0}", data);
		if (!this.times.ContainsKey (data + "_CURRENT_TIME"))
			this.times.Add (data + "_CURRENT_TIME", (this.stopWatch.CurrentTimeElapsed * 0.000000100f * 1));
		else
			this.times [data + "_CURRENT_TIME"] = (this.stopWatch.CurrentTimeElapsed * 0.000000100f * 1);
	}

	private void setEndTime(string data){
		// Lap's return value is scaled by the same 0.0000001 factor and stored under the label's
		// "_TOTAL_TIME" key.
		long DataMeassure = this.stopWatch.Lap();
		if (!this.times.ContainsKey (data + "_TOTAL_TIME"))
			this.times.Add (data + "_TOTAL_TIME", (DataMeassure * 0.000000100f * 1));
		else
			this.times [data + "_TOTAL_TIME"] = (DataMeassure * 0.000000100f * 1);
	}



	/// <summary>
	/// Stops the stopwatch and copies every recorded timing into one helper. It adds the overall
	/// TOTAL_TIME and the FIRST_PLAY flag, queues the set as a GAME_SERVER_TIMING analytics event,
	/// and clears the helper afterwards.
	/// </summary>
	private void sendTiming(){
		this.stopWatch.Stop();
		StringJSONHelper StringJSONHelper = new StringJSONHelper();
		foreach (string key in this.times.Keys)
		{               
			StringJSONHelper.AddKeyValue(key, this.times[key]);                      
		}

		StringJSONHelper.AddKeyValue("TOTAL_TIME", this.stopWatch.Result * 0.000000100f * 1);
		StringJSONHelper.AddKeyValue("FIRST_PLAY", InitializationManager.FirstPlay);
		AnalyticsController.AddEventToQueue ("GAME_SERVER_TIMING", StringJSONHelper);
		StringJSONHelper.Clear ();
	}

	private void UpdateMetadataFromServer( Action action ){
		Log.DebugNoTrace(">>>SessionManager.UpdateMetadataFromServer");
		GameDataModelController.UpdateMetadata( action );

	}

	/// <summary>
	/// Clears scene history and shows an empty loading popup. readyToTransitionIn is set before
	/// AppConfig.defaultScene is pushed.
	/// </summary>
	private void GoToDefaultScene()
	{
		SceneTransitionManager.ClearHistory();
        BBFrontend.instance.ShowLoadingPopup(string.Empty);
		SceneTransitionManager.readyToTransitionIn = true;
        SceneTransitionManager.PushToScene(AppConfig.defaultScene);
	}

	/// <summary>
	/// Always sends a GET, whatever body is passed. cb runs only when the transport reported no
	/// error; transport errors are handled by the middleware instead. Any in-game error in the
	/// payload is copied into response.Error before cb, so callers must still check it. Most
	/// request methods below follow this same pattern.
	/// </summary>
	private void HttpCall (string endpoint, string body, Action<RestResponse> cb)
	{
        this.DeNetwork.Server().At(endpoint)
        .Get()
        .Response<JsonData>((response)=> {
            if (response.Error == null) {
                response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
                if (cb != null) cb(response);
            }
        });
    }

	/// <summary>
	/// Sends the arena id under "battleArenaId" and the boost list under "boosts" as the POST body.
	/// </summary>
	public void BattleArenaStart(string eventPointId, List<string> boosts, Action<RestResponse> cb){
		RequestBodyHelper helper = new RequestBodyHelper ();
		
		helper.addString ("battleArenaId", eventPointId);
		helper.addStringList ("boosts", boosts);

        this.DeNetwork.Server().At("/api/battle-arena/start")
        .Post((object) helper.body)
        .Response<JsonData>((response)=> {
            if (response.Error == null) {
                response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
                if (cb != null) cb(response);
            }
        });
    }

	/// <summary>
	/// Sends the result flag and the int list under "matches". stats is not added to the body. The
	/// error branch casts response.Error to GameError, which relies on ParseInGameErrors returning
	/// that type. cb is called without a null check whenever the transport succeeded.
	/// </summary>
	public void SendBattleArenaResult(bool didWin, IList<int> rewardMarches, string stats, Action<ServerUtilities.PuzzleEndResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		
		body.addBoolean ("didWin", didWin);
		body.addIntArray ("matches", rewardMarches);

		this.DeNetwork.Server().At("/api/battle-arena/end")
		.Post ((object) body.body)
		.Response<JsonData>((response)=> {
			JsonData completeResource = response.Resource();
			ServerUtilities.PuzzleEndResponse  puzzleEndResponse = new ServerUtilities.PuzzleEndResponse ();
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					puzzleEndResponse.ParseResponse (completeResource);
				} else {
					puzzleEndResponse.error = (ServerUtilities.GameError)response.Error;
				}
				cb (puzzleEndResponse);

			}
		});
	}

	/// <summary>
	/// Posts an empty body. cb receives the parsed reward dictionary only when the payload has a
	/// non-null "result". When an in-game error is present, cb receives the response and a null
	/// dictionary.
	/// </summary>
	public void ClaimBattleRewards(Action<RestResponse, Dictionary<BundleRewardType, BaseReward>> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();

		this.DeNetwork.Server().At("/api/reward/battleArena")
		.Post ((object) body.body)
		.Response<JsonData>((response)=> {
			JsonData completeResource = response.Resource();
			ServerUtilities.BattleArenaRewardsResponse battleArenaRewardsResponse = new ServerUtilities.BattleArenaRewardsResponse();
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					if (completeResource != null && completeResource.ContainsAndNotNull("result")) {
						cb (response, battleArenaRewardsResponse.ParseResponse (completeResource ["result"]));
					}
				} else {
					cb (response, null);
				}
			}
		});
	}

	/// <summary>
	/// Like the other start calls, it fills a PuzzleStartResponse from the whole payload on
	/// success, or stores the in-game error in it. The callback is skipped when the transport
	/// fails.
	/// </summary>
	public void DailyDungeonStart (string id, List< string > boosts, Action< ServerUtilities.PuzzleStartResponse > cb) {
		RequestBodyHelper helper = new RequestBodyHelper ();

		helper.addString ("dailyDungeonId", id);
		helper.addStringList ("boosts", boosts);

		this.DeNetwork.Server().At("/api/daily-dungeon/start")
		.Post((object) helper.body)
		.Response<JsonData>((response)=> {
			JsonData completeResource = response.Resource();
			ServerUtilities.PuzzleStartResponse puzzleStartResponse = new ServerUtilities.PuzzleStartResponse();
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					puzzleStartResponse.ParseResponse (completeResource);
				} else {
					puzzleStartResponse.error = (ServerUtilities.GameError)response.Error;
				}
				cb (puzzleStartResponse);
			}
		});
	}

	public void SendDailyDungeonMatchResult (bool didWin, IList< int > rewardMarches, string stats, Action< ServerUtilities.PuzzleEndResponse > cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
	
		body.addBoolean ("didWin", didWin);
		body.addIntArray ("matches", rewardMarches);

		this.DeNetwork.Server().At ("/api/daily-dungeon/end")
		.Post ((object) body.body)
		.Response<JsonData>((response)=> {
			JsonData completeResource = response.Resource();
			ServerUtilities.PuzzleEndResponse  puzzleEndResponse = new ServerUtilities.PuzzleEndResponse ();
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					puzzleEndResponse.ParseResponse (completeResource);
				} else {
					puzzleEndResponse.error = (ServerUtilities.GameError)response.Error;
				}
				cb (puzzleEndResponse);
			}
		});
	}

	public void DailyReward (Action< RestResponse, JsonData > cb) {
		RequestBodyHelper helper = new RequestBodyHelper ();

		this.DeNetwork.Server().At ("/api/reward/daily")
		.Post ((object) helper.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb !=null) {
					JsonData resource = response.Resource ();
					cb (response, resource);
				}
			}
		});
	}

	/// <summary>
	/// Unlike DailyDungeonStart, this also calls cb on a transport error. That branch casts
	/// response.Error to GameError, so the error must already be of that type.
	/// </summary>
	public void DungeonEventPointStart (string eventPointId, List< string > boosts, Action< ServerUtilities.PuzzleStartResponse > cb) {
		RequestBodyHelper helper = new RequestBodyHelper ();

		helper.addString ("dungeonEventId", eventPointId);
		helper.addStringList ("boosts", boosts);

		this.DeNetwork.Server().At ("/api/dungeon-event/start")
		.Post((object) helper.body)
		.Response<JsonData>((response)=> {
			JsonData completeResource = response.Resource();
			ServerUtilities.PuzzleStartResponse puzzleStartResponse = new ServerUtilities.PuzzleStartResponse();
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					puzzleStartResponse.ParseResponse (completeResource);
				} else {
					puzzleStartResponse.error = (ServerUtilities.GameError)response.Error;
				}
				cb (puzzleStartResponse);
			
			} else {
				puzzleStartResponse.error = (ServerUtilities.GameError)response.Error;
				cb (puzzleStartResponse);
			}
		});
	}

	public void SendDungeonMatchResult (bool didWin, IList< int > rewardMarches, string stats, Action< ServerUtilities.PuzzleEndResponse > cb) {
		RequestBodyHelper body = new RequestBodyHelper ();

		body.addBoolean ("didWin", didWin);
		body.addIntArray ("matches", rewardMarches);

		this.DeNetwork.Server().At ("/api/dungeon-event/end")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			JsonData completeResource = response.Resource();
			ServerUtilities.PuzzleEndResponse  puzzleEndResponse = new ServerUtilities.PuzzleEndResponse ();
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					puzzleEndResponse.ParseResponse (completeResource);
				} else {
					puzzleEndResponse.error = (ServerUtilities.GameError)response.Error;
				}
				cb (puzzleEndResponse);
			}
		});
	}

	/// <summary>
	/// Shows a loading popup while the own Facebook profile is fetched and clears it when the fetch
	/// returns. An empty id opens an error dialog whose retry button calls this method again with
	/// the same cb. cb runs after SetFBCredentials answers, even when that answer carries an
	/// in-game error.
	/// </summary>
	public void SendFacebookCredentials(Action cb) {
		Log.Debug ("SessionManager.SendingFacebookCredentials");
        BBFrontend.instance.ShowLoadingPopup(string.Empty);

        SocialManagerAndroid.instance.GetOwnFacebookInfo(null, delegate(SocialManagerBase.SocialDataModel model) {
            BBFrontend.instance.ClearLoadingPopup();

            if (!string.IsNullOrEmpty(model.id)) {
                SetFBCredentials(model.id, (resp) => { 
                    Log.Debug ("SessionManager.SendingFacebookCredentials success");
                    cb(); 
                });
            } else {
                Log.Debug ("SessionManager.SendingFacebookCredentials fail: Cannot get facebook id");
                var dataModel = BBPopupDialogController.CreateErrorDataModel(new ServerUtilities.GameError(GameDataModel.EnumTypes.ErrorId.Authentification_Facebook, "cannot get facebook id"), 
                                                                             () => { SendFacebookCredentials(cb); }, 
                                                                             "ui_popup_try_again");
                BBFrontend.instance.PushFrontendDialog(dataModel, null);
            }
        });
    }

	public void SetFBCredentials(string id, Action< RestResponse > cb) {
		// The body is built by string concatenation, with the Facebook access token as the "token"
		// value. The id parameter is not sent.
		string body =  "{\"token\": \""+ SocialApiAdapter.instance.GetFacebookAccessToken() +"\"}";

		DeNetwork.Server().At("/setFBCredentials")
		.Post((object) body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb !=null) 
					cb (response);
			}
		});
	}

	public void CreateFBInvite(string[] userIds,  Action< RestResponse > cb)
	{
		// Joins the ids into one comma-separated string value. Remove drops the trailing comma.
		// For ids "a" and "b" the body becomes {"invitees": "a,b"}.
		string body = "{\"invitees\": \"";
		foreach (string userId in userIds) {
			body += userId + ",";
		}
		body = body.Remove(body.Length - 1);
		body += "\"}";
		
		DeNetwork.Server().At("/createInvites")
		.Post((object) body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb !=null)
					cb(response);
			}
		});
	}

	public void SetUpgradeWithFB(Action< RestResponse > cb)
	{
		// Same shape as SetFBCredentials, but the token is sent under "tokens" to a different
		// endpoint.
		string body =  "{\"tokens\": \""+ SocialApiAdapter.instance.GetFacebookAccessToken() +"\"}";
		
		DeNetwork.Server().At("/api/facebook/credentials")
		.Post((object) body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb !=null)
					cb(response);
			}
		});
	}

	/// <summary>
	/// offerSide and buyWithItem are sent alongside offerId. The caller receives both the response
	/// and its parsed resource.
	/// </summary>
	public void PurchaseGacha(int offerId, int offerSide, bool buyWithItem, Action<RestResponse, JsonData> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		
		body.addInt ("offerId", offerId);
		body.addInt ("offerSide", offerSide);
		body.addBoolean ("buyWithItem", buyWithItem);

		this.DeNetwork.Server().At("/api/gacha/buy")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if(cb != null)
				{
					JsonData resource = response.Resource();
					cb(response, resource);
				}
			}
		});
	}

	public void Gems(string itemId, Action<RestResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		body.addString ("gemsInc", itemId);

		this.DeNetwork.Server().At("/api/gems")
		.Post((object)body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if(cb != null) cb(response);
			}
		});
	}

	public void UseItem(string itemId, Action<RestResponse> cb){
		RequestBodyHelper body = new RequestBodyHelper ();
		
		body.addString ("itemId", itemId);
		
		this.DeNetwork.Server().At("/api/item")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});
	}

	public void PurchaseStamina(Action<RestResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();

		this.DeNetwork.Server().At("/api/buy/stamina")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});

	}
	/// <summary>
	/// Posts an empty body. The server decides the purchase from the session alone, and this method
	/// sends no other data.
	/// </summary>
	public void PurchaseContinue(Action<RestResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();

		this.DeNetwork.Server().At("/api/buy/continue")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});

	}

	public void PurchaseFourthSlot(Action<RestResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		
		this.DeNetwork.Server().At("/api/buy/fourth-slot")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});
	}

	public void StorePurchase(int storeId, Action<RestResponse, JsonData> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();

		body.addInt ("inStoreId", storeId);

		this.DeNetwork.Server().At("/api/store")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if(cb != null)
				{
					JsonData resource = response.Resource();
					cb(response, resource);
				}
			}
		});
	}

	public void ClaimReward(string rewardId, Action<RestResponse> cb){
		RequestBodyHelper body = new RequestBodyHelper ();
		
		body.addString ("rewardId", rewardId);
		
		this.DeNetwork.Server().At("/api/reward/claim")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});
	}

	public void ClaimRewards(List<string> rewardIds, Action<RestResponse> cb){
		RequestBodyHelper body = new RequestBodyHelper ();

		body.addStringList ("rewardIds", rewardIds);

		this.DeNetwork.Server().At("/api/reward/multiclaim")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});
	}

	/// <summary>
	/// The server keys are abbreviated: music, sfx, lan, notf and renew. The callback is typed to
	/// the JSON response rather than the base RestResponse.
	/// </summary>
	public void SendUserSettings (int musicVolume, int sfxVolume, bool notifications, int language, bool autoRenewBoosts, Action< TypedRestResponse< JsonData > > cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		body.addInt ("music", musicVolume);
		body.addInt ("sfx", sfxVolume);
		body.addInt ("lan", language);
		body.addBoolean ("notf", notifications);
		body.addBoolean ("renew", autoRenewBoosts);

		this.DeNetwork.Server().At("/api/settings")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}

		});
	}

	public void UpdateTeam(List<string> characterIDs, Action<RestResponse> cb){
		RequestBodyHelper body = new RequestBodyHelper ();

		body.addStringList ("team", characterIDs);

		this.DeNetwork.Server().At("/api/character/team")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});
	}

	/// <summary>
	/// The caller's JsonData is posted unchanged as the body.
	/// </summary>
	public void UpdateTutorial(JsonData data, Action<RestResponse> cb){
		this.DeNetwork.Server().At("/api/tutorial/update")
		.Post((object) data)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null)
					cb(response);
			}
		});
	}

	/// <summary>
	/// Posts a raw JsonData with a single "username" field. callback is optional and runs only when
	/// the transport succeeded.
	/// </summary>
	public void ChekUsername(string userName, Action<RestResponse> callback = null) {
		JsonData body = new JsonData();
		body["username"] = userName;

		this.DeNetwork.Server().At("/api/checkUserName")
		.Post((object) body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (callback != null)
					callback(response);
			}
		});
	}

	public void SetUsername(string userName, Action<RestResponse> callback = null) {
		JsonData body = new JsonData();
		body["username"] = userName;

		this.DeNetwork.Server().At("/api/setusername")
		.Post((object) body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (callback != null)
					callback(response);
			}
		});
	}

	/// <summary>
	/// On an in-game error the loading popup is cleared before callback runs. On a transport error
	/// callback receives null, so callers must handle a null response.
	/// </summary>
	public void LoginLCD(string fbToken, Action<RestResponse> callback = null) {
		JsonData body = new JsonData();
		body["fbToken"] = fbToken;

		this.DeNetwork.Server().At("/api/lcd/login")
			.Post((object) body)
			.Response<JsonData>((response)=> {
				if (response.Error == null) {
					response.Error = ServerUtilities.ParseInGameErrors(response.Resource());

                    if (response.Error != null) {
                        BBFrontend.instance.ClearLoadingPopup();
                    }

					if (callback != null)
						callback(response);
                } else if (callback != null) {
                    callback(null);
                }
			});
	}

	/// <summary>
	/// Sent as a GET with no body. The callback gets the response and its parsed resource.
	/// </summary>
	public void PreLoginLCD(Action<RestResponse, JsonData> callback = null) {
		this.DeNetwork.Server().At("/api/lcd/check_user")
			.Get()
			.Response<JsonData>((response)=> {
				if (response.Error == null) {
					response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
					if (callback != null) {
						JsonData resource = response.Resource ();
						callback (response, resource);
					}
				}
			});
	}

	public void train(string characterId, int level, Action<RestResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
	
		body.addString ("id", characterId);
		body.addInt ("level", level);

		this.DeNetwork.Server().At("/api/character/train")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (cb != null) cb(response);
			}
		});
	}

	/// <summary>
	/// Walks result.updated.character_inventory[0]._id. If any step is missing, not an array, empty
	/// or not a string, cb receives null for the id. For a result of
	/// {"updated":{"character_inventory":[{"_id":"x1"}]}} it receives "x1".
	/// </summary>
	public void evolve (string characterId, Action< RestResponse, string > cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		body.addString ("id", characterId);

		this.DeNetwork.Server().At("/api/character/evolve")
		.Post((object) body.body)
		.Response<JsonData>((response)=> {
			string charInventoryId = null;
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				if (response.Error == null) {
					JsonData body1 = response.Resource()["result"];
					if (body1.ContainsAndNotNull("updated")) {
						JsonData updatedBlock = body1["updated"];
						if (updatedBlock.ContainsAndNotNull("character_inventory")) {
							JsonData charInventoryBlock = updatedBlock["character_inventory"];
							if (charInventoryBlock.IsArray && charInventoryBlock.Count > 0) {
								JsonData firstObject = charInventoryBlock[0];
								if (firstObject.ContainsAndNotNull("_id")) {
									JsonData charInventoryIdBlock = firstObject["_id"];
									if (charInventoryIdBlock.IsString) {
										charInventoryId = charInventoryIdBlock.ToString();
									}
								}
							}
						}
					}
				}

				cb(response, charInventoryId);
			}
		});
    }

	public void dismiss (string characterId, Action< RestResponse > cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		body.addString ("id", characterId);

		this.DeNetwork.Server().At("/api/character/dismiss")
		.Post ((object) body.body)
		.Response<JsonData> ((response) => {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors (response.Resource ());
				if (cb != null)
					cb (response);
			}
		});
	}

	public void MarkAsOld(string characterId, Action< RestResponse > cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		// The single id is wrapped in a one-element array under "ids".
		body.addStringArray ("ids", new string[]{characterId});

		this.DeNetwork.Server().At("/api/character/update/new-badge")
		.Post ((object) body.body)
		.Response<JsonData> ((response) => {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors (response.Resource ());
				if (cb != null)
					cb (response);

			}
		});

	}

	/// <summary>
	/// The caller's JSON text goes through addScapedString under "stats" rather than addString.
	/// </summary>
	public void SaveUserStats(string jsonString, Action<RestResponse> cb) {
		RequestBodyHelper body = new RequestBodyHelper ();
		body.addScapedString("stats", jsonString);

		this.DeNetwork.Server().At("/api/puzzle/stats")
		.Post ((object) body.body)
		.Response<JsonData>((response) => {
			if (response.Error == null) {
				response.Error = ServerUtilities.ParseInGameErrors (response.Resource());
				if (cb != null)
					cb (response);
			}
		});

	}

	/// <summary>
	/// Connection lifecycle reported through ConnectionEvent. Disconnect sets Offline, and Connect
	/// moves through Connecting to Connected.
	/// </summary>
	public enum ConnectedState {
		Offline,
		Connecting,
		Connected,
	}

	public enum QueuePriority {
		Low,
		Normal,
		High,
	}

	#region  Event handler
	public delegate void ConnectionCallback(ConnectedState CurrentConnectionState);
	/// <summary>
	/// Raised only by SetConnectedState, and only when the state actually changes.
	/// </summary>
	public event ConnectionCallback ConnectionEvent; 
	#endregion
}

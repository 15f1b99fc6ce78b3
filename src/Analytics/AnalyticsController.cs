/*
 * Collects analytics events from game code, stamps them with the current screen context and hands
 * them to a coroutine queue that reports them one by one through LCDSDK. The static
 * AddEventToQueue overloads default the category to "GAME" and the player state to "{}". They
 * serialize the payload at once and enqueue an AnalyticsMessage, and the queue later runs
 * SendEvent for each message in order. Named logs let callers build a payload key by key between
 * StartLog and StopLog. StartContext hooks dialog push and pop so that the screen context path is
 * rebuilt whenever the dialog stack changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Analytics.Message;
using CoroutineQueue;
using BridaFen.Common.Singleton;
using LCD;
using UnityEngine;
using LogType = UnityEngine.LogType;
#pragma warning disable 168
namespace Analytics
{
	public class AnalyticsController : LightSingleton<AnalyticsController>
	{
		private AnalyticsMessageQueue messageQueue;
		/// <summary>
		/// Cached "/scene/dialog/dialog" path; it stays null until it is first read or a dialog
		/// changes.
		/// </summary>
		private string _screenContext;
		private bool _contextStarted;

		/// <summary>
		/// Open named logs keyed by log name; the dictionary is static, so it is shared and
		/// outlives any one controller.
		/// </summary>
		private static Dictionary<string, StringJSONHelper> _analyticsLogs =
			new Dictionary<string, StringJSONHelper>();

#region Unity methods

		void Awake()
		{
			messageQueue = gameObject.AddComponent<AnalyticsMessageQueue>();

			// The process coroutine must be set before StartQueueLoop, which otherwise logs a
			// warning and does not start. The queue waits 1 second after each message, and
			// keep-alive stops the loop from exiting when the queue runs dry.
			messageQueue.SetProcessCoroutine(SendEvent);
			messageQueue.SetWaitTime(1f);
			messageQueue.KeepLoopAlive(true);
			messageQueue.StartQueueLoop();
		}
		
		public static void AddEventToQueue(string eventId, StringJSONHelper payload)
		{
			AddEventToQueue("GAME", eventId, payload,"{}");
		}

		public static void AddEventToQueue(string eventId, StringJSONHelper payload, string playerState)
		{
			AddEventToQueue("GAME", eventId, payload,playerState);
		}

		public static void AddEventToQueue(string eventCategory, string eventId, StringJSONHelper payload, string playerState)    
		{
			// A null payload becomes an empty helper so the context key and serialization still
			// work.
			if (payload == null)
				payload = new StringJSONHelper();
		
			// Context is read at enqueue time, so the event carries the screen shown when it was
			// raised, not when it is sent.
			if (instance._contextStarted) {
				payload["context"] = instance.screenContext;
			}
		
			// Payload is turned into a JSON string here, so later changes to the helper do not
			// reach this message.
			var message = new AnalyticsMessage
			{
				EventCategory = eventCategory,
				EventId = eventId,
				Payload = payload.GetJSON(),
				PlayerState = playerState
			};

			instance.messageQueue.Enqueue(message);
		}

		private IEnumerator SendEvent(AnalyticsMessage message)
		{
			// Until LCDSDK has an access token the coroutine keeps polling for it; because the
			// queue yields on this coroutine, every later message waits too.
			if (String.IsNullOrEmpty(LCDSDK.GetAccessToken()))
			{
				Log.InfoNoTrace(">>>AnalyticsController.SendEvent:: Waiting for LCD to Init");
				yield return CommonWaitForSeconds.waitZero;
			
				while (String.IsNullOrEmpty(LCDSDK.GetAccessToken())) 
				{
					yield return CommonWaitForSeconds.waitPointOne;
				}
			}
			
			// DateTime.Ticks counts 100 ns steps of local time, so dividing by 1000 gives 0.1 ms
			// units: one second adds 10,000,000 ticks and 10,000 to the timestamp.
			var timeStamp = DateTime.Now.Ticks / 1000L;
			LCDSDK.ReportEvent(message.EventCategory, message.EventId, timeStamp, message.Payload,message.PlayerState);
			yield return CommonWaitForSeconds.waitZero;
		}
		
		/// <summary>
		/// Reports an unhandled exception under category "EXCEPTION" and id "UNHANDLED", naming the
		/// sender's type; a null sender or null arguments are only logged.
		/// </summary>
		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs exception) 
		{
			if (sender == null)
			{
				Log.InfoNoTrace(">>>AnalyticsController.OnUnhandledException:: Sender is null");
				return;
			}
			
			if (exception == null)
			{
				Log.InfoNoTrace(">>>AnalyticsController.OnUnhandledException:: Exception is null");
				return;
			}
			
			var messageHelper = new StringJSONHelper();
			messageHelper.AddKeyValue("from",sender.GetType().Name);
			messageHelper.AddKeyValue("exception",exception.ExceptionObject.ToString());
			AddEventToQueue("EXCEPTION","UNHANDLED",messageHelper,"{}");
		}

		/// <summary>
		/// Only log entries of type Exception are forwarded; the log text goes in "from" and the
		/// stack trace in "exception".
		/// </summary>
		private static void OnDebugLogCallback(string name, string stack, LogType type)
		{
			if (type == LogType.Exception)
			{
				var messageHelper = new StringJSONHelper();
				messageHelper.AddKeyValue("from",name);
				messageHelper.AddKeyValue("exception",stack);
				AddEventToQueue("EXCEPTION","UNHANDLED",messageHelper,"{}");
			}
		}

		/// <summary>
		/// Sends an error log line as a handled exception event.
		/// </summary>
		private static void OnErrorLog(string log)
		{
			var messageHelper = new StringJSONHelper();
			messageHelper.AddKeyValue("from","Log.Error");
			messageHelper.AddKeyValue("exception",log);
			AddEventToQueue("EXCEPTION","HANDLED",messageHelper,"{}");
		
		}
		
#endregion
		
#region Properties

		public string screenContext
		{
			get
			{
				// Built lazily on first read, so the context works even before StartContext has
				// run.
				if (_screenContext == null)
					RefreshScreenContext();

				return _screenContext;
			}
		}

#endregion

#region Custom Methods

		/// <summary>
		/// Each call adds another pair of handlers, while OnDestroy removes one of each.
		/// </summary>
		public static void StartContext()
		{
			HeavySingleton<DialogManager>.instance.OnDialogPushed += instance.RefreshScreenContext;
			HeavySingleton<DialogManager>.instance.OnDialogPopped += instance.RefreshScreenContext;
			instance._contextStarted = true;
		}

		public static void StartLog(string name)
		{
			if (_analyticsLogs.ContainsKey(name))
				Debug.LogWarning("overwriting exisitng log: " + name);

			// Remove comes before Add because Dictionary.Add throws on an existing key, so any
			// open log of the same name is discarded.
			_analyticsLogs.Remove(name);
			_analyticsLogs.Add(name, new StringJSONHelper());
		}

		void OnDestroy()
		{
			if (_contextStarted)
			{
				HeavySingleton<DialogManager>.instance.OnDialogPushed -= RefreshScreenContext;
				HeavySingleton<DialogManager>.instance.OnDialogPopped -= RefreshScreenContext;
				_contextStarted = false;
			}
		}
	
		public static void AddLog(string name, string key, object data)
		{
			// Writing to an unknown log only logs an error and drops the value.
			if (!_analyticsLogs.ContainsKey(name))
				Debug.LogError("log does not exist: " + name);
			else 
				_analyticsLogs[name][key] = data;
		}

		public static void StopLog(string name, string playerState)
		{
			if (!_analyticsLogs.ContainsKey(name))
				Debug.LogError("log does not exist: " + name);
			else
			{
				// The log name becomes the event id in category "GAME". The log is then removed so
				// the same name can be started again.
				AddEventToQueue(name , _analyticsLogs[name], playerState);
				_analyticsLogs.Remove(name);
			}
		}


		/// <summary>
		/// The default arguments let this method serve both as the dialog event handler and as a
		/// plain call. Dialogs are joined in the stack's enumeration order: for example, scene Main
		/// with dialogs Shop and Confirm gives "/Main/Shop/Confirm", and no scene data with no
		/// dialogs gives "//".
		/// </summary>
		private void RefreshScreenContext(DialogManager manager = null, DialogController controller = null)
		{
			if (manager == null)
				manager = HeavySingleton<DialogManager>.instance;

			var dialogs = manager.dialogStack.Select(dialog => dialog.ToString());
			
			string scene = string.Empty;
			if(SceneTransitionManager.CurrentSceneDM != null)
				scene = SceneTransitionManager.CurrentSceneDM._scene.ToString();
			
			var dialogsArr = string.Empty;
			if(dialogs != null)
				dialogsArr = string.Join("/", dialogs.ToArray());

			_screenContext = String.Format("/{0}/{1}", scene, dialogsArr);
		}

#endregion
	}
}

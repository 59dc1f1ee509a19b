/*
 * Manages one Android WebView laid over the native activity: it creates the view hidden, loads
 * pages, shows and hides it, and runs JavaScript. All view work is posted to the UI thread with
 * RunOnUiThread, while fields such as m_isOpen change at once on the calling thread.
 * RxWebViewClient reports page results through PageLoadComplete and PageLoadFailed, which queue an
 * event and call the latest load callback. For getLoginStatus() the script is stored in
 * pendingExec and fetched by a polling script through RxJavaScriptInterface, and the result comes
 * back through handleJSResponse.
 */
using System;
using PlayScript;
using Java.Interop;
using flash.events;
using System.Drawing;
using Android.Webkit;
using Android.App;
using PlayScript.DynamicRuntime;

namespace ANE
{
	internal class RxWebView
	{
		private flash.events.EventDispatcher mEventDispatcher;

		private static float OPEN_ANIM_DURATION = (float).25;

		private Size contentSize = new Size();

		private Action<string> loadCallback;

		private bool m_isOpen;

		WebView webView;

		private Action<string> m_jsExecCallback;

		/// <summary>
		/// Set by execJS and read and cleared from the JavaScript bridge, so it is marked volatile
		/// for reads across threads.
		/// </summary>
		private volatile string pendingExec;

		public RxWebView(flash.events.EventDispatcher eventDispatcher)
		{
			mEventDispatcher = eventDispatcher;
			m_isOpen = false;
			Activity a = (Activity)_root.NativeActivity.GetInstance();
			a.RunOnUiThread(delegate() {
				webView = new WebView(a);
				webView.Settings.JavaScriptEnabled = true;
				webView.Settings.DomStorageEnabled = true;
				// -2 is WRAP_CONTENT for both width and height. The view is added and then set to
				// Gone, so it takes no layout space until open is called.
				a.AddContentView(webView, new global::Android.Views.ViewGroup.LayoutParams(-2, -2));
				webView.Visibility = global::Android.Views.ViewStates.Gone;
				// Registers the bridge under the name rx_util, which is the name the polling
				// script in execJS calls.
				webView.AddJavascriptInterface(new RxJavaScriptInterface(handleJSResponse, getPendingExec), "rx_util");
				webView.SetWebViewClient(new RxWebViewClient(this));
			});
			refreshLayout();
		}

		public void load(string url, Action<string> callback)
		{
			loadCallback = callback;
			// These calls are posted to the UI thread like the others.
			Activity a = (Activity)_root.NativeActivity.GetInstance();
			a.RunOnUiThread(delegate() {
				// StopLoading cancels any page still loading before the new URL starts.
				webView.StopLoading();
				webView.LoadUrl(url);
			});
		}

		/// <summary>
		/// Called by RxWebViewClient when a page finishes. A null argument to the callback means
		/// success, and loadCallback is kept afterwards, so later page loads call it again.
		/// </summary>
		public void PageLoadComplete(string url)
		{
			StatusEvents.GetInstance().QueueEvent(mEventDispatcher, new RxWebViewEvent(RxWebViewEvent.WEB_VIEW_LOAD_COMPLETE, url, null));
			if (loadCallback != null)
			{
				loadCallback(null);
			}
		}

		/// <summary>
		/// The error description goes into the event and to the callback, so a non-null callback
		/// argument marks a failure.
		/// </summary>
		public void PageLoadFailed(string err)
		{
			StatusEvents.GetInstance().QueueEvent(mEventDispatcher, new RxWebViewEvent(RxWebViewEvent.WEB_VIEW_LOAD_FAILED, err, null));
			if (loadCallback != null)
			{
				loadCallback(err);
			}
		}

		public void setSize(Size size)
		{
			contentSize = size;
			refreshLayout();
		}

		public void setBorderHidden(bool value)
		{
		}

		public void setScrollingEnabled(bool value)
		{
		}

		public void refreshLayout()
		{
		}

		public void open(Action callback)
		{
			Activity a = (Activity)_root.NativeActivity.GetInstance();
			a.RunOnUiThread(delegate() {
				webView.Visibility = global::Android.Views.ViewStates.Visible;
				if (callback != null)
				{
					callback();
				}
			});
			// m_isOpen changes right away, before the posted UI work has run.
			m_isOpen = true;
		}

		public void close(Action callback)
		{
			close(null, callback);
		}

		public void close(string context, Action callback)
		{
			Activity a = (Activity)_root.NativeActivity.GetInstance();
			a.RunOnUiThread(delegate() {
				// Unlike the constructor, close uses Invisible, which hides the view but keeps its
				// layout space.
				webView.Visibility = global::Android.Views.ViewStates.Invisible;
				if (callback != null)
				{
					callback();
				}
			});
			m_isOpen = false;
		}

		public bool isOpen()
		{
			return m_isOpen;
		}

		public void execJS(string js, Action<string> callback)
		{
			// Only the exact string getLoginStatus() takes the polling route with a callback. Any
			// other script is loaded as a javascript: URL, and its callback is never called.
			if (js != "getLoginStatus()")
			{
				Activity a = (Activity)_root.NativeActivity.GetInstance();
				a.RunOnUiThread(delegate() {
					webView.LoadUrl("javascript:" + js);
				});
			}
			else
			{
				m_jsExecCallback = callback;
				pendingExec = js;
				// The polling script is installed on every request, since an earlier poll may
				// already have stopped; a poll still running also picks up pendingExec.
				Activity b = (Activity)_root.NativeActivity.GetInstance();
				b.RunOnUiThread(delegate() {
					// The script polls every 100 ms. When getPendingExec returns a script, it
					// evaluates the embedded js call, resets the counter to 10, and passes the
					// result or the caught error to handleResponse. With no work pending, the
					// counter falls from 10 to -1, so polling stops after 11 empty checks, about
					// 1.1 s.
					string pollScriptStr = "javascript:var pollCounter = 10; function pollExec() { var exec = rx_util.getPendingExec(); if (exec) { pollCounter = 10; var response = {'ready':false}; try { response = " + js + ";} catch (err) { console.log('js error - ' + err); response = err; } try { rx_util.handleResponse(response); } catch (err) { console.log('rx_util.handleResponse() failed - ' + err); } } pollCounter -= 1; if (pollCounter >= 0) { setTimeout(pollExec, 100); } }" + "function installExecPolling() { setTimeout(pollExec, 100); } installExecPolling();";
					// Single quotes become double quotes before loading, and this includes any
					// quotes inside the embedded js.
					pollScriptStr = pollScriptStr.Replace("\'", "\"");
					webView.LoadUrl(pollScriptStr);
				});
			}
		}

		private void handleJSResponse(string result)
		{
			Activity a = (Activity)_root.NativeActivity.GetInstance();
			// The callback is cleared after its first use, so a second response for the same
			// request finds null and is dropped.
			a.RunOnUiThread(delegate() {
				if (m_jsExecCallback != null)
				{
					m_jsExecCallback(result);
					m_jsExecCallback = null;
				}
			});
		}

		private string getPendingExec()
		{
			// Read, then clear, so that later polls see null and skip evaluation until execJS sets
			// a new script.
			string exec = pendingExec;
			pendingExec = null;
			return exec;
		}
	}
}

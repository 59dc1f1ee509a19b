/*
 * Queues file downloads in six priority tiers and runs them through URLStream, capping how many
 * each tier may have in progress. A request goes Queue, Kick, Load, then resolution into
 * OnFileResolved, which reads the file cache or calls Stream. Stream's completion, its errors and
 * its timeouts all end in CompleteRequest, which may write the cache and decode 7-Zip data, then
 * calls the callback once and Kicks the next request. Static queues, counts, byte totals and the
 * download rate are shared by every loader. Initialize must run before Queue, since it creates the
 * per-priority vectors and the 20 ms kick timer.
 */
using _root;
using Number = _root.Number;
using flash.events;
using flash.net;
using flash.utils;
using PlayScript;
using PlayScript.DynamicRuntime;
using System;

namespace engine.loader
{
	public class RxFileLoader : _root.Object
	{
		/// <summary>
		/// These values index s_requestQueues, s_inflightRequests, s_inFlightLimits and
		/// s_inFlightCounts, so a priority must be 0 to 5; lower numbers are served first by Kick.
		/// </summary>
		public const int PRIORITY_MANIFEST = 0;
		public const int PRIORITY_HIGHEST = 1;
		public const int PRIORITY_HIGH = 2;
		public const int PRIORITY_NORMAL = 3;
		public const int PRIORITY_LOW = 4;
		public const int PRIORITY_TRICKLE = 5;

		private const int NUM_PRIORITIES = 6;

		/// <summary>
		/// AttemptRetry indexes this by retry count, clamped at the last entry, and multiplies it
		/// by a random 500-1500 ms base; the first retry waits 0.2 * (500..1500) = 100-300 ms.
		/// </summary>
		private static readonly Vector<double> RETRY_BACKOFF = new Vector<double> {0.2d, 0.2d, 0.5d, 0.5d, 0.75d, 1.0d};

		/// <summary>
		/// Fixed-length vectors whose slots stay empty until Initialize fills them.
		/// </summary>
		private static readonly Vector<Vector<RxFileLoader>> s_requestQueues  = new Vector<Vector<RxFileLoader>>(NUM_PRIORITIES, true);
		/// <summary>
		/// Requests whose stream has been issued; Stream adds them, and CompleteRequest or
		/// AttemptRetry removes them.
		/// </summary>
		private static readonly Vector<Vector<RxFileLoader>> s_inflightRequests = new Vector<Vector<RxFileLoader>>(NUM_PRIORITIES, true);

		/// <summary>
		/// Per-priority concurrency caps: PRIORITY_MANIFEST has no practical limit, and
		/// PRIORITY_TRICKLE runs one at a time.
		/// </summary>
		private static readonly Vector<int> s_inFlightLimits = new Vector<int> {int.MaxValue, 6, 6, 6, 3, 1};
		/// <summary>
		/// Counts loaders from Load to CompleteRequest, including time spent resolving, reading the
		/// cache or waiting to retry, so it can exceed the inflight lists.
		/// </summary>
		private static Vector<int> s_inFlightCounts = new Vector<int>(NUM_PRIORITIES, true);
		private static int s_inFlightTotal;

		private static Timer s_kickTimer;
		/// <summary>
		/// Running totals since ResetStats: bytes downloaded in OnComplete and bytes served from
		/// the cache.
		/// </summary>
		private static uint s_loadedBytes;
		private static uint s_cacheBytes;

		/// <summary>
		/// Moving average of download speed in KB/s, seeded at 1000; GetDownloadRate hides it until
		/// four downloads have been tracked.
		/// </summary>
		private static double s_kbps = 1000.0d;
		private static int s_trackedDownloads = 0;

		private string m_url;
		private int m_size;
		
		private URLRequest m_urlRequest;
		private URLStream m_loader;
		
		private RxFileLoaderProfile m_profile;
		private RxFileResolver m_resolver;
		private string m_source;
		
		private Delegate m_callback;
		
		private int m_httpStatus;
		/// <summary>
		/// True while this loader is counted in s_inFlightCounts, so CompleteRequest releases the
		/// slot only once.
		/// </summary>
		private bool m_inFlight;
		private bool m_opened;
		private bool m_cancelled;
		
		private int m_priority;
		private double m_progressBytesLoaded;
		private double m_progressBytesTotal;
		private int m_retries;
		
		private Timer m_retryTimer;
		private Timer m_timeoutTimer;
		private Timer m_cacheReadTimeoutTimer;
		
		/// <summary>
		/// getTimer millisecond stamps for queueing, for the start of the fetch after resolution,
		/// and for the finish; they feed rate tracking and the timeout log.
		/// </summary>
		private int m_queueTime;
		private int m_startTime;
		private int m_finishTime;
		
		private bool m_suppressIOError;
		private bool m_enableDecompression;
		/// <summary>
		/// When set and a fresh download is written to the cache, the callback fires when that
		/// write completes instead of at once.
		/// </summary>
		private bool m_completeOnCacheWrite;

		// Stats introspection
		private bool m_writtenToCache;
		private bool m_logged;
		private bool m_readFromCache;
		private bool m_completed;

		
		public RxFileLoader(string url)
		{
			// Decompression is on by default; Cache turns it off.
			m_url = RxFilePath.NormalizeURL(url);
			m_enableDecompression = true;
		}
		
		/// <summary>
		/// The timer repeats without end (repeat count 0) every 20 ms, so queued work is started
		/// even when no completion calls Kick.
		/// </summary>
		public static void Initialize()
		{
			for (int i = 0; i < NUM_PRIORITIES; ++i)
			{
				s_requestQueues[i] = new Vector<RxFileLoader>(0, false);
				s_inflightRequests[i] = new Vector<RxFileLoader>(0, false);
			}
			s_kickTimer = new Timer(20, 0);
			s_kickTimer.addEventListener("TIMER", new Action<TimerEvent>((e) => {LazyKick();}));
			s_kickTimer.start();
			ResetStats();
		}

		public static void ResetStats()
		{
			s_loadedBytes = 0;
			s_cacheBytes = 0;
		}
		
		public static uint GetLoadedBytes()
		{
			return s_loadedBytes;
		}
		
		public static uint GetCacheBytes()
		{
			return s_cacheBytes;
		}
		
		/// <summary>
		/// Calls Kick only when some queue holds a waiting request.
		/// </summary>
		private static void LazyKick()
		{
			foreach (Vector<RxFileLoader> queue in s_requestQueues)
			{
				if (queue.length > 0)
				{
					Kick();
					break;
				}
			}
		}
		
		/// <summary>
		/// Serves strictly by priority: only the first tier that has anything in flight or queued
		/// is filled, and the loop stops there even when that tier is at its limit. With one
		/// PRIORITY_HIGH request in flight and PRIORITY_LOW ones queued, no low request starts
		/// until the high tier is empty.
		/// </summary>
		private static void Kick()
		{
			for (int queueIdx = 0; queueIdx < s_requestQueues.length; ++queueIdx)
			{
				Vector<RxFileLoader> queue = s_requestQueues[queueIdx];

				bool doKick = s_inFlightCounts[queueIdx] > 0 || queue.length > 0;
				if (doKick)
				{
					while (s_inFlightCounts[queueIdx] < s_inFlightLimits[queueIdx] && queue.length > 0)
					{
						RxFileLoader loader = queue.shift();
						// Load raises s_inFlightCounts before returning, so the while condition
						// sees each newly started request.
						loader.Load();
					}
					
					break;
				}
			}
		}
		
		/// <summary>
		/// Each path gets its own loader; Cache queues only files the manifest lists and the cache
		/// lacks.
		/// </summary>
		public static void CacheFiles(Vector<string> fileList)
		{
			foreach (string path in fileList)
			{
				RxFileLoader loader = new RxFileLoader(path);
				loader.Cache();
			}
		}
		
		/// <summary>
		/// Stores the callback, appends the request to its tier and tries to start it at once; Kick
		/// may leave it waiting behind higher tiers or the tier limit.
		/// </summary>
		public virtual void Queue(int priority, Delegate callback)
		{
			RxLoaderProgress.Start(m_url);
			m_queueTime = getTimer_fn.getTimer();
			
			m_priority = priority;
			m_callback = callback;
			s_requestQueues[m_priority].push(this);
			Kick();
		}

		public virtual void EnableProfiling()
		{
		}

		/// <summary>
		/// Moves a request only while it waits in its queue; after Load, the priority stays, so
		/// in-flight bookkeeping remains on the original tier.
		/// </summary>
		public virtual void Requeue(int priority)
		{
			if (priority != m_priority)
			{
				int idx = s_requestQueues[m_priority].indexOf(this);
				if (idx != -1)
				{
					s_requestQueues[m_priority].splice(idx, 1);
					m_priority = priority;
					s_requestQueues[m_priority].push(this);
				}
			}
		}
		
		public virtual void Cache()
		{
			RxFileManifest.LookupFile(m_url, (RxFileManifestEntry manifestFile) => {
				if ((manifestFile != null) && !RxFileCache.instance.IsInCache(manifestFile.hash))
				{
					this.EnableDecompression(false);
					// The download is made for the cache write in CompleteRequest, so the callback
					// just clears the bytes it receives.
					this.Queue(PRIORITY_LOW, new Action<ByteArray>((ByteArray data) => {if (data != null) data.clear();}));
				}
			});
		}
		
		/// <summary>
		/// Takes the request out of its queue if it is waiting, then finishes with null data, which
		/// releases any in-flight slot, closes a running stream and calls the callback with null.
		/// </summary>
		public virtual void Cancel()
		{
			m_cancelled = true;
			int idx = s_requestQueues[m_priority].indexOf(this);
			if (idx != -1)
				s_requestQueues[m_priority].splice(idx, 1);
			CompleteRequest(null);
		}
		
		public virtual void SuppressIOError(bool flag)
		{
			m_suppressIOError = flag;
		}
		
		public virtual void EnableDecompression(bool flag)
		{
			m_enableDecompression = flag;
		}
		
		public virtual void SetCompleteOnCacheWrite(bool flag)
		{
			m_completeOnCacheWrite = flag;
		}
		
		/// <summary>
		/// A resolver supplied here makes Load skip resolution and call OnFileResolved directly.
		/// </summary>
		public virtual void ManualResolve(string localPath, string resolvedPath, int size, RxFileLoaderProfile profile)
		{
			m_resolver = new RxFileResolver(localPath);
			m_resolver.ManualResolve(resolvedPath, size, profile);
		}
		
		/// <summary>
		/// Called only by Kick after dequeuing; the in-flight slot is taken before resolution, so
		/// resolving counts against the tier limit.
		/// </summary>
		private void Load()
		{
			RxLoaderProgress.Tag(m_url, "load");
			
			m_inFlight = true;
			m_retries = 0;
			s_inFlightCounts[m_priority]++;
			s_inFlightTotal++;
			
			if (m_resolver == null)
			{
				m_resolver = new RxFileResolver(m_url);
				m_resolver.Resolve(OnFileResolved);
			}
			else
			{
				OnFileResolved();
			}
		}
		
		private void OnFileResolved()
		{
			m_startTime = getTimer_fn.getTimer();
			m_profile = m_resolver.profile;
			
			// Without a profile or a resolved path, the request fails with no retry.
			if (m_profile == null || m_resolver.resolvedPath == null)
			{
				CompleteRequestWithError("RxFileLoader: File not found", Object_fn.Object(new string[] {"url"}, new object[] {m_url}));
				return;
			}

			m_source = m_profile.name;
			if (m_profile.cache && (RxFileCache.instance != null))
			{
				string profileSection = "ReadCache-" + m_url;
				engine.profile.RxProfiler.BeginSection(profileSection);
				// ReadFile's return value tells whether the file is cached. If its callback has
				// not run by the time ReadFile returns, m_readFromCache is still false and a
				// one-shot 20 s timer falls back to Stream.
				bool isInCache = RxFileCache.instance.ReadFile(m_resolver.resolvedPath, m_resolver.expectedSize, (ByteArray data) => {
					if (m_cacheReadTimeoutTimer != null)
					{
						m_cacheReadTimeoutTimer.stop();
						m_cacheReadTimeoutTimer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnCacheReadTimeout));
						m_cacheReadTimeoutTimer = null;
					}
					
					// This is set even when the read returns null, so the Stream that follows
					// keeps the source "local-cache" and TrackDownloadRate, which needs "cdn",
					// ignores that download.
					m_source = "local-cache";

					// Returns null data when not in cache, so trigger a download.
					if (data != null)
					{
						m_readFromCache = true;
						m_size = (int)data.bytesAvailable;
						s_cacheBytes += (uint)data.bytesAvailable;
						CompleteRequest(data, true);
					}
					else
					{
						Stream();
					}
				});
				engine.profile.RxProfiler.EndSection(profileSection);
				if (isInCache && !m_readFromCache)
				{
					if (m_cacheReadTimeoutTimer != null)
					{
						m_cacheReadTimeoutTimer.stop();
						m_cacheReadTimeoutTimer.reset();
					}
					else
					{
						m_cacheReadTimeoutTimer = new Timer(20000, 1);
						m_cacheReadTimeoutTimer.addEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnCacheReadTimeout), false, 0, false);
					}
					m_cacheReadTimeoutTimer.start();
					return;
				}
			}
			
			Stream();
		}
		
		private void SetupTimeoutTimer()
		{
			CleanupTimeoutTimer();
			
			// The profile timeout is in seconds and zero disables it; a timeout of 30 gives a
			// 30000 ms one-shot timer.
			if (m_profile.timeout != 0)
			{
				int timeout = m_profile.timeout * 1000;
				m_timeoutTimer = new Timer(timeout, 1);
				m_timeoutTimer.addEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnTimeout), false, 0, false);
				m_timeoutTimer.start();
			}
		}
		
		private void CleanupTimeoutTimer()
		{
			if (m_timeoutTimer != null)
			{
				m_timeoutTimer.stop();
				m_timeoutTimer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnTimeout));
				m_timeoutTimer = null;
			}
		}
		
		/// <summary>
		/// A retry keeps the resolver (CloseLoader(false)), so it streams the resolved path again.
		/// Listeners, the timeout and the inflight entry are set before load, so an exception
		/// thrown by load still ends in CompleteRequestWithError.
		/// </summary>
		private void Stream()
		{
			string url;
			if (m_resolver != null)
			{
				url = m_resolver.resolvedPath;
			}
			else
			{
				url = m_url;
			}

			m_loader = new URLStream();
			m_urlRequest = new URLRequest(url);
			m_loader.addEventListener("ioError", new Action<IOErrorEvent>(OnIOError), false, 0, false);
			m_loader.addEventListener("SecurityErrorEvent", new Action<SecurityErrorEvent>(OnSecurityError), false, 0, false);
			m_loader.addEventListener("complete", new Action<Event>(OnComplete), false, 0, false);
			m_loader.addEventListener("HttpStatusEvent", new Action<HTTPStatusEvent>(OnHTTPStatus), false, 0, false);
			SetupTimeoutTimer();
			var infQueue = s_inflightRequests[m_priority];
			infQueue.push(this);
			try
			{
				m_loader.load(m_urlRequest);
			}
			catch (Exception e)
			{
				Error convertedException = Support.ConvertException(e);
				CompleteRequestWithError("RxFileLoader: Exception on load()", Object_fn.Object(new string[] {"url", "message"}, new object[] {m_url, convertedException.message}));
			}
		}
		
		private void OnComplete(Event @event)
		{
			int loaded = (int)m_loader.bytesAvailable;
			// Status 0 means none was reported. Any status other than 200, 206 or 304, or a byte
			// count that differs from a positive expectedSize, fails the request without a retry.
			if ((m_httpStatus != 0) && (m_httpStatus != 200) && (m_httpStatus != 206) && (m_httpStatus != 304))
			{
				CompleteRequestWithError("RxFileLoader: Invalid HTTP status on completion", Object_fn.Object(new string[] {"url", "status", "loaded"}, new object[] {m_url, m_httpStatus, loaded}));
				return;
			}

			if ((m_resolver.expectedSize > 0) && (loaded != m_resolver.expectedSize))
			{
				CompleteRequestWithError("RxFileLoader: I/O error due to file size mismatch", Object_fn.Object(new string[] {"url", "size", "loaded", "status"}, new object[] {m_url, m_resolver.expectedSize, loaded, m_httpStatus}));
				return;
			}
			
			m_size = loaded;
			s_loadedBytes += (uint)loaded;
			ByteArray data = m_loader.getByteArray();
			m_completed = true;
			CompleteRequest(data);
		}
		
		/// <summary>
		/// Finishes success, failure and cancellation alike: it stops the timers, may write the
		/// cache, releases the slot, tracks the rate and closes the stream, then delivers the data,
		/// decoded first if it is a 7-Zip archive, and Kicks unless the data came from the cache.
		/// </summary>
		private void CompleteRequest(ByteArray data, bool fromCache = false)
		{
			RxLoaderProgress.Finish(m_url);
			m_finishTime = getTimer_fn.getTimer();
			
			if (m_retryTimer != null)
			{
				m_retryTimer.stop();
				m_retryTimer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnRetryTimer));
				m_retryTimer = null;
			}
			CleanupTimeoutTimer();
			
			// Only fresh downloads for caching profiles are written; cache hits pass fromCache to
			// skip the write.
			if (m_resolver != null && m_profile != null && m_profile.cache && data != null && !fromCache && (RxFileCache.instance != null))
			{
				Action complete = () => {
					if (m_completeOnCacheWrite && m_callback != null)
					{
						// Clearing m_callback before the call keeps the callback to one call
						// across the cache-write path and the direct paths below.
						Delegate tempCallback = m_callback;
						m_callback = null;
						tempCallback.DynamicInvoke(data);
					}
				};
				RxFileCache.instance.WriteFile(m_resolver.resolvedPath, data, complete);
				m_writtenToCache = true;
			}

			// A request cancelled while still queued never set m_inFlight, so it decrements
			// nothing.
			if (m_inFlight)
			{
				s_inFlightCounts[m_priority]--;
				s_inFlightTotal--;
				m_inFlight = false;
			}
			
			var infQueue = s_inflightRequests[m_priority];
			int idx = infQueue.indexOf(this);
			if (idx >= 0)
			{
				infQueue.splice(idx, 1);
			}
			
			// NOTE: The other download rate measurements skew the numbers,
			//       so need to only track from the CDN.
			if ((m_source == "cdn") && (m_retries == 0))
			{
				TrackDownloadRate(m_size, m_finishTime - m_startTime);
			}
			
			// The default argument also drops the resolver.
			CloseLoader();
			
			if (m_enableDecompression && data != null && Decompress7Zip.Is7ZipArchive(data))
			{
				var decoder = new Decompress7Zip();
				Action<Event> OnDecompressionComplete = null;
				OnDecompressionComplete = (@event) =>
				{
					// FP11 handles ioError as complete, so handle the case regardless
					decoder.removeEventListener("complete", OnDecompressionComplete);
					decoder.removeEventListener("ioError", OnDecompressionComplete);

					// The callback is skipped only when a cache write was started and
					// SetCompleteOnCacheWrite is on; the write's completion then delivers it.
					if ((!m_writtenToCache || !m_completeOnCacheWrite) && m_callback != null)
					{
						Delegate tempCallback = m_callback;
						m_callback = null;
						tempCallback.DynamicInvoke(data);
					}
					
					if (!fromCache)
						Kick();
				};
				decoder.addEventListener("complete", OnDecompressionComplete, false, 0, false);
				decoder.addEventListener("ioError", OnDecompressionComplete, false, 0, false);
				decoder.Decode7ZipAsync(data);
			}
			else
			{
				if ((!m_writtenToCache || !m_completeOnCacheWrite) && m_callback != null)
				{
					Delegate tempCallback = m_callback;
					m_callback = null;
					tempCallback.DynamicInvoke(data);
				}

				// Cache hits do not Kick here; the 20 ms LazyKick poll starts any queued work.
				if (!fromCache)
					Kick();
			}
		}
		
		private void CompleteRequestWithError(string error, object data)
		{
			// A null or empty message skips logging; OnIOError passes null when SuppressIOError is
			// set.
			if (!string.IsNullOrEmpty(error)) engine.core.RxLog.Error(error, data);
			CompleteRequest(null);
		}
		
		/// <summary>
		/// Callers pass false for a retry, keeping the resolver. Exceptions from close are
		/// converted and dropped, so cleanup goes on.
		/// </summary>
		private void CloseLoader(bool clearResolver = true)
		{
			if (m_loader != null)
			{
				m_loader.removeEventListener("ioError", new Action<IOErrorEvent>(OnIOError));
				m_loader.removeEventListener("SecurityErrorEvent", new Action<SecurityErrorEvent>(OnSecurityError));
				m_loader.removeEventListener("complete", new Action<Event>(OnComplete));
				m_loader.removeEventListener("HttpStatusEvent", new Action<HTTPStatusEvent>(OnHTTPStatus));
				try
				{
					m_loader.close();
				}
				catch (Exception e)
				{
					Error convertedException = Support.ConvertException(e);
				}
				
				m_loader = null;
				m_urlRequest = null;
				if (clearResolver)
				{
					m_resolver = null;
				}
			}
		}
		
		private void OnHTTPStatus(HTTPStatusEvent @event)
		{
			// The status is stored for OnComplete and OnIOError. 302 is not logged here, but
			// OnComplete still fails if 302 is the final status.
			m_httpStatus = @event.status;
			if ((m_httpStatus != 0) && (m_httpStatus != 200) && (m_httpStatus != 206) && (m_httpStatus != 302) && (m_httpStatus != 304))
			{
				engine.core.RxLog.Error("RxFileLoader: HTTP status not OK", Object_fn.Object(new string[] {"url", "status"}, new object[] {m_url, m_httpStatus}));
			}
		}
		
		private void OnIOError(IOErrorEvent @event)
		{
			RxLoaderProgress.Tag(m_url, "error");
			CleanupTimeoutTimer();
			
			// 403 and 404 fail at once; other errors retry while m_retries is below the profile's
			// count, so with 2 retries the first two errors retry and the third fails.
			if ((m_retries < m_profile.retries) && (m_httpStatus != 403) && (m_httpStatus != 404))
			{
				AttemptRetry();
			}
			else
			{
				CompleteRequestWithError(m_suppressIOError ? null : "RxFileLoader: I/O Error", Object_fn.Object(new string[] {"url", "resolved", "event"}, new object[] {m_url, m_resolver.resolvedPath, _root.String.toString(@event.text)}));
			}
		}
		
		/// <summary>
		/// The null checks only shape the log entry. The in-flight count is kept while the retry
		/// waits; only the inflight list entry is removed.
		/// </summary>
		private void AttemptRetry()
		{
			int profileRetries = (m_profile == null) ? -1 : m_profile.retries;
			string profileName = (m_profile == null) ? "(null)" : m_profile.name;
			string resolvedPath = (m_resolver == null) ? "(null)" : m_resolver.resolvedPath;
			engine.core.RxLog.Error("RxFileLoader: Attempting Retry", Object_fn.Object(
				new string[] {"num_retries", "max_retries", "status", "url", "resolved_path", "profile"},
				new object[] {m_retries, profileRetries, m_httpStatus, m_url, resolvedPath, profileName}));

			CloseLoader(false);
			
			// Move this request from the inflight list to the pending list.
			var infQueue = s_inflightRequests[m_priority];
			int idx = infQueue.indexOf(this);
			if (idx >= 0)
				infQueue.splice(idx, 1);
			
			int index = m_retries;
			if (index >= RETRY_BACKOFF.length)
				index = (int)(RETRY_BACKOFF.length - 1);
				
			// On the third attempt m_retries is 2, giving 0.5 * (500..1500) = 250-750 ms; from the
			// sixth attempt on the factor stays 1.0.
			double timeout = RETRY_BACKOFF[index] * (500 + 1000 * _root.Math.random());
			m_retries++;
			if (m_retryTimer != null)
			{
				m_retryTimer.stop();
				m_retryTimer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnRetryTimer));
				m_retryTimer = null;
			}
			m_retryTimer = new Timer(timeout, 1);
			m_retryTimer.addEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnRetryTimer), false, 0, false);
			m_retryTimer.start();
		}
		
		/// <summary>
		/// Restarts the stream without requeueing; the slot taken in Load is still held.
		/// </summary>
		private void OnRetryTimer(TimerEvent @event)
		{
			if (m_retryTimer != null)
			{
				m_retryTimer.stop();
				m_retryTimer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnRetryTimer));
				m_retryTimer = null;
			}
			Stream();
		}
		
		/// <summary>
		/// The cache read has not answered within 20 s, so the file is downloaded instead.
		/// </summary>
		private void OnCacheReadTimeout(TimerEvent @event)
		{
			if (m_cacheReadTimeoutTimer != null)
			{
				m_cacheReadTimeoutTimer.stop();
				m_cacheReadTimeoutTimer.removeEventListener("TIMER_COMPLETE", new Action<TimerEvent>(OnCacheReadTimeout));
				m_cacheReadTimeoutTimer = null;
			}
			Stream();
		}
		
		/// <summary>
		/// These handlers fill the opened and progress fields written to the timeout log.
		/// </summary>
		private void OnOpen (Event @event)
		{
			m_opened = true;
		}
		
		private void OnProgress(ProgressEvent @event)
		{
			m_progressBytesLoaded = @event.bytesLoaded;
			m_progressBytesTotal = @event.bytesTotal;
		}
		
		/// <summary>
		/// Security errors fail at once with no retry.
		/// </summary>
		private void OnSecurityError(SecurityErrorEvent @event)
		{
			CompleteRequestWithError("RxFileLoader: Security error", Object_fn.Object(new string[] {"url"}, new object[] {m_url}));
		}
		
		/// <summary>
		/// Retries follow the I/O rule except that no HTTP status stops them; the log reports
		/// s_inFlightTotal as numPending.
		/// </summary>
		private void OnTimeout(TimerEvent @event)
		{
			CleanupTimeoutTimer();

			object data = Object_fn.Object(
				new string[] {"url", "opened", "status", "inFlight", "numPending", "retriesAttempted", "queueTime", "startTime", "finishTime", "progressLoaded", "progressTotal"},
				new object[] {m_url, m_opened, m_httpStatus, m_inFlight, s_inFlightTotal, m_retries, m_queueTime, m_startTime, getTimer_fn.getTimer(), m_progressBytesLoaded, m_progressBytesTotal});
			if (m_retries < m_profile.retries)
			{
				engine.core.RxLog.Error("RxFileLoader: Load timeout occurred - Attempting retry", data);
				AttemptRetry();
			}
			else
			{
				CompleteRequestWithError("RxFileLoader: Load timeout occurred", data);
			}
		}
		
		/// <summary>
		/// Files under 15 KB (15360 bytes) are ignored. For 102400 bytes in 500 ms: 1024000 bytes /
		/// 0.5 s / 1024 = 2000 KB/s, so the average moves from 1000 to 1000 + (2000 - 1000) * 0.25
		/// = 1250. An elapsed time of 0 is raised to 1 ms so the division stays finite.
		/// </summary>
		private static void TrackDownloadRate(int size, int elapsed)
		{
			if (size < 15 * 1024) return;
			s_trackedDownloads++;
			int bytes = size * 10; // Only downloaded first 10%
			if (elapsed < 1) elapsed = 1;
			double seconds = elapsed / 1000.0d;
			double kbps = bytes / seconds / 1024.0d;
			s_kbps += (kbps - s_kbps) * 0.25;
			engine.network.RxLoggly.AddContext("kbps", Number.toFixed(s_kbps, 2));
		}
		
		public static double GetDownloadRate()
		{
			// Returns 0 until at least four downloads have been tracked.
			if (s_trackedDownloads < 4) return 0;
			return s_kbps;
		}
	}
}

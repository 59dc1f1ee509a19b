/*
 * Keeps copies of loaded file bytes in a "cache" folder under the platform cache directory. Each
 * entry is named from the last 20 characters of its resolved path. ReadFile checks the stored
 * size, reads the file asynchronously and hands the bytes to the caller's callback. WriteFile
 * stores bytes only when the entry is missing or its size differs. Every failure removes the entry
 * through RemoveResolvedFile. The hit, miss and file counters are shared by all of these methods
 * and reported by GetStatus. If the folder cannot be created, reading, writing and removal are
 * turned off for the instance's lifetime.
 */
using System;
using flash.filesystem;
using flash.utils;
using PlayScript;
using flash.events;
using _root;
using engine.core;

namespace engine.loader {
    public class RxFileCacheMobile : RxFileCache
    {
        /// <summary>
        /// Set to false only when the constructor fails to create the folder; nothing turns it back
        /// on. While false, ReadFile only counts a miss, WriteFile only invokes its callback, and
        /// RemoveFile does nothing.
        /// </summary>
        private bool m_enabled;
        /// <summary>
        /// Counts writes completed and deletes handled by this instance, and Clear resets it; files
        /// already on disk at startup are not counted.
        /// </summary>
        private uint m_numFiles;
        private int m_cacheListingTime;
        /// <summary>
        /// Hit and miss tallies. Miss bytes add the caller's expectedSize, so a miss with
        /// expectedSize 0 adds no bytes, while hit bytes add the length actually read.
        /// </summary>
        private uint m_cacheHits;
        private uint m_cacheHitsBytes;
        private uint m_cacheMisses;
        private uint m_cacheMissesBytes;

        public RxFileCacheMobile() {
            m_enabled = true;
            // Uses the same folder name that GetCacheName puts in front of each entry, so every
            // entry lives directly in this folder.
            File mobileCacheDir = File.cacheDirectory.resolvePath("cache");
            if (!mobileCacheDir.exists) {
                try {
                    mobileCacheDir.createDirectory();
                } catch (Exception e) {
                    Error ex = Support.ConvertException(e);
                    // Creating the folder failed, so the cache is turned off instead of failing on
                    // every later read or write.
                    m_enabled = false;
                    RxLog.Warning("RxFileCacheMobile: Unable to create cache folder", null);
                }
            }
        }

        /// <summary>
        /// Read file from cache. A successful call returns true and invokes the callback with the file contents
        /// A failed call returns false and does not invoke the callback
        /// </summary>
        /// <param name="resolvedPath">Resolved path</param>
        /// <param name="expectedSize">File size</param>
        /// <param name="callback">Callback once loaded</param>
        public override bool ReadFile(string resolvedPath, int expectedSize, Delegate callback)
        {
            // When the cache is disabled or the entry is absent, control falls through to the miss
            // count at the end and false is returned.
            if (m_enabled)
            {
                string cacheName = GetCacheName(resolvedPath);
                File f = File.cacheDirectory.resolvePath(cacheName);
                if (f.exists)
                {
                    // An expectedSize of 0 means the size is unknown and skips this check. For
                    // example, an expectedSize of 1024 with a stored file of 1000 bytes deletes
                    // the entry, counts a miss and returns false without invoking the callback.
                    if (expectedSize != 0 && f.size != expectedSize)
                    {
                        // invalid file size, assume corrupt file and delete it
                        RxLog.Warning("RxFileCacheMobile: File integrity error", Object_fn.Object(new string[] { "resolvedPath", "expectedSize", "actualSize" }, new object[] { resolvedPath, expectedSize, f.size }));
                        RemoveResolvedFile(resolvedPath);
                        m_cacheMisses++;
                        m_cacheMissesBytes += (uint)expectedSize;
                        return false;
                    }

                    FileStream fs = new FileStream();

                    // Declared as null first so the lambda can refer to itself when it removes its
                    // own listeners.
                    Action<Event> OnReadComplete = null;

                    // One handler serves both the completion event and the error event. It removes
                    // both listeners first, so only the first event to arrive is processed.
                    OnReadComplete = (Event e) =>
                    {
                        fs.removeEventListener(Event.COMPLETE, OnReadComplete);
                        fs.removeEventListener(IOErrorEvent.IO_ERROR, OnReadComplete);

                        ByteArray bytes = null;

                        switch (e.type)
                        {
                            case Event.COMPLETE:
                                // Calling readBytes with no length reads all available bytes from
                                // the stream into the new array.
                                bytes = new ByteArray();
                                bytes.mLeakDebug = "FileCacheMobile 143";
                                try {
                                    fs.readBytes(bytes);
                                    fs.close();
                                } catch (Exception except) {
                                    Error err = Support.ConvertException(except);
                                    RxLog.Warning("RxFileCacheMobile: Exception on file read", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                                    RemoveResolvedFile(resolvedPath);
                                    m_cacheMisses++;
                                    m_cacheMissesBytes += (uint)expectedSize;
                                    // A read exception leaves bytes null, so the callback below
                                    // receives null.
                                    bytes = null;
                                }
                                break;
                            // The error path also leaves bytes null. The entry is deleted so that
                            // a later call misses and reloads the file.
                            case IOErrorEvent.IO_ERROR:
                                fs.close();
                                RxLog.Warning("RxFileCacheMobile: Error on file read", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                                RemoveResolvedFile(resolvedPath);
                                m_cacheMisses++;
                                m_cacheMissesBytes += (uint)expectedSize;
                                break;
                        }

                        // A second size check on the bytes actually read, in case the content
                        // differs from the size checked before opening; a mismatch is handled like
                        // the first check, but the callback still runs with null.
                        if (expectedSize != 0 && bytes != null && bytes.length != expectedSize)
                        {
                            RxLog.Warning("RxFileCacheMobile: File integrity error", Object_fn.Object(new string[] { "resolvedPath", "expectedSize", "actualSize" }, new object[] { resolvedPath, expectedSize, f.size }));

                            // invalid file size, assume corrupt file and delete it
                            RemoveResolvedFile(resolvedPath);

                            // treat as failed read
                            m_cacheMisses++;
                            m_cacheMissesBytes += (uint)expectedSize;
                            bytes = null;
                        }
                        else if (bytes != null)
                        {
                            // valid file
                            m_cacheHits++;
                            // Hits are counted only here, after a full read with a matching or
                            // unchecked size.
                            m_cacheHitsBytes += (uint)bytes.length;
                        }

                        // callback
                        if (callback != null)
                        {
                            (callback as System.Action<ByteArray>)(bytes);
                        }
                    };

                    // pass the event handler functions in to avoid CLR runtime crashes
                    fs.addEventListener(Event.COMPLETE, OnReadComplete, false, 0, false);
                    // Both listeners are attached before openAsync so that neither event can
                    // arrive unobserved.
                    fs.addEventListener(IOErrorEvent.IO_ERROR, OnReadComplete, false, 0, false);

                    try
                    {
                        // Once this call succeeds, the result comes only through OnReadComplete.
                        // The callback must be an Action<ByteArray>, and it is invoked with null
                        // on any failure.
                        fs.openAsync(f, FileMode.READ);
                    }
                    catch (Exception e)
                    {
                        Error err = Support.ConvertException(e);
                        RxLog.Warning("RxFileCacheMobile: Exception on file open for read", Object_fn.Object(new string[] { "resolvedPath", "exception" }, new object[] { resolvedPath, err.message }));
                        fs.removeEventListener(Event.COMPLETE, OnReadComplete);
                        fs.removeEventListener(IOErrorEvent.IO_ERROR, OnReadComplete);
                        // An open failure deletes the entry, counts a miss and returns false, and
                        // the callback is never invoked, so the caller must fall back to another
                        // load.
                        RemoveResolvedFile(resolvedPath);
                        m_cacheMisses++;
                        m_cacheMissesBytes += (uint)expectedSize;
                        return false;
                    }
                    // True means the callback will run later, possibly with null; it does not mean
                    // the read succeeded.
                    return true;
                }
            }
            // Reached when the cache is disabled or the entry does not exist.
            m_cacheMisses++;
            m_cacheMissesBytes += (uint)expectedSize;
            return false;
        }

        /// <summary>
        /// Writes the file contents to cache. Request for write call or not invokes the callback 
        /// </summary>
        /// <param name="resolvedPath">Resolved path</param>
        /// <param name="bytes">File contents</param>
        /// <param name="callback">Callback, invoked when write operation completes</param>
        public override void WriteFile(string resolvedPath, ByteArray bytes, Delegate callback)
        {
            // When the cache is disabled, nothing is written and the callback is invoked at once.
            // The callback is expected to be a parameterless Action.
            if (m_enabled)
            {
                string cacheName = GetCacheName(resolvedPath);
                File f = File.cacheDirectory.resolvePath(cacheName);
                // Only size is compared. For example, an existing 500-byte entry and 500 new bytes
                // count as a match and are left untouched, even if the contents differ.
                if (!f.exists || f.size != bytes.length)
                {
                    if (f.exists && f.size != bytes.length)
                    {
                        // log a warning if the file is corrupt and the cache is going to get overwritten
                        RxLog.Warning("RxFileCacheMobile: Overwriting cache file due to size mismatch", Object_fn.Object(new string[] { "resolvedPath", "currentSize", "actualSize" }, new object[] { resolvedPath, f.size, (bytes as ByteArray).length }));
                    }

                    FileStream fs = new FileStream();

                    Action<Event> OnWriteComplete = null;

                    // Handles whichever of completion or error arrives first, removes both
                    // listeners, closes the stream, then invokes the callback.
                    OnWriteComplete = (Event e) =>
                    {
                        fs.removeEventListener(Event.COMPLETE, OnWriteComplete);
                        fs.removeEventListener(IOErrorEvent.IO_ERROR, OnWriteComplete);

                        fs.close();

                        switch (e.type)
                        {
                            case Event.COMPLETE:
                                // The count goes up on every completed write, including one that
                                // overwrote an existing entry of a different size.
                                m_numFiles++;
                                break;
                            case IOErrorEvent.IO_ERROR:
                                RxLog.Warning("RxFileCacheMobile: Error on file write", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                                // A failed write deletes the entry so that a partial file is not
                                // read back later.
                                RemoveResolvedFile(resolvedPath);
                                break;
                        }

                        if (callback != null)
                        {
                            (callback as System.Action)();
                        }
                    };

                    // pass the event handler functions in to avoid CLR runtime crashes
                    fs.addEventListener(Event.COMPLETE, OnWriteComplete, false, 0, false);
                    // The listeners are attached before opening so the completion of the write
                    // queued below reaches the handler.
                    fs.addEventListener(IOErrorEvent.IO_ERROR, OnWriteComplete, false, 0, false);

                    try
                    {
                        // FileMode.WRITE creates the file or truncates an existing one, so a
                        // size-mismatched entry is fully replaced.
                        fs.openAsync(f, FileMode.WRITE);
                    }
                    catch (Exception e)
                    {
                        Error err = Support.ConvertException(e);
                        RxLog.Warning("RxFileCacheMobile: Exception on file open for write", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                        fs.removeEventListener(Event.COMPLETE, OnWriteComplete);
                        fs.removeEventListener(IOErrorEvent.IO_ERROR, OnWriteComplete);
                        RemoveResolvedFile(resolvedPath);
                        if (callback != null)
                        {
                            (callback as System.Action)();
                        }
                        return;
                    }

                    try
                    {
                        // The write is queued on the asynchronously opened stream. Success and
                        // error are reported through OnWriteComplete, not by this call returning.
                        fs.writeBytes(bytes);
                    }
                    catch (Exception e)
                    {
                        Error err = Support.ConvertException(e);
                        RxLog.Warning("RxFileCacheMobile: Exception on file write", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                        fs.removeEventListener(Event.COMPLETE, OnWriteComplete);
                        fs.removeEventListener(IOErrorEvent.IO_ERROR, OnWriteComplete);
                        // The listeners were removed first, so the handler cannot also invoke the
                        // callback for this write.
                        RemoveResolvedFile(resolvedPath);
                        if (callback != null)
                        {
                            (callback as System.Action)();
                        }
                    }
                }
                else
                {
                    // existing file is the correct size, don't modify it and just return
                    if (callback != null)
                    {
                        (callback as System.Action)();
                    }
                }
            }
            else
            {
                if (callback != null)
                {
                    (callback as System.Action)();
                }
            }
        }

        /// <summary>
        /// Remove a cached file
        /// </summary>
        /// <param name="localPath">Local file path</param>
        public override void RemoveFile(string localPath)
        {
            if (m_enabled)
            {
                // The local path is resolved asynchronously. The entry is removed only if
                // resolution yields a path and its profile is marked as cacheable.
                RxFileResolver resolver = new RxFileResolver(localPath);
                Action resolveComplete = () =>
                {
                    if (resolver.resolvedPath != null && resolver.profile.cache)
                    {
                        RemoveResolvedFile(resolver.resolvedPath);
                    }
                };
                resolver.Resolve(resolveComplete);
            }
        }

        /// <summary>
        /// Remove a file from the cache
        /// </summary>
        /// <param name="resolvedPath">Resolved path</param>
        private void RemoveResolvedFile(string resolvedPath)
        {
            string cacheName = GetCacheName(resolvedPath);
            File f = File.cacheDirectory.resolvePath(cacheName);
            // A missing entry is ignored and no counter changes.
            if (f.exists)
            {
                Action<Event> OnDeleteComplete = null;

                OnDeleteComplete = (Event e) =>
                {
                    f.removeEventListener(Event.COMPLETE, OnDeleteComplete);
                    f.removeEventListener(IOErrorEvent.IO_ERROR, OnDeleteComplete);

                    switch (e.type)
                    {
                        case Event.COMPLETE:
                            // Each time the handler sees a completion event, one file is taken off
                            // the count.
                            m_numFiles--;
                            break;
                        case IOErrorEvent.IO_ERROR:
                            RxLog.Warning("RxFileCacheMobile: Error on file delete", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                            break;
                    }
                };

                // pass the event handler functions in to avoid CLR runtime crashes
                f.addEventListener(Event.COMPLETE, OnDeleteComplete, false, 0, false);
                f.addEventListener(IOErrorEvent.IO_ERROR, OnDeleteComplete, false, 0, false);
                try
                {
                    // Asks for an asynchronous delete. Its result would reach OnDeleteComplete
                    // through the listeners attached above.
                    f.deleteFileAsync();
                }
                catch (Exception e)
                {
                    Error err = Support.ConvertException(e);
                    RxLog.Warning("RxFileCacheMobile: Exception on file delete", Object_fn.Object(new string[] { "resolvedPath" }, new object[] { resolvedPath }));
                    f.removeEventListener(Event.COMPLETE, OnDeleteComplete);
                    f.removeEventListener(IOErrorEvent.IO_ERROR, OnDeleteComplete);
                }
                // Calls the handler directly with a synthetic completion event, right after the
                // delete request or after the exception above. The handler removes both listeners,
                // so the count drops by one immediately.
                OnDeleteComplete(new Event(Event.COMPLETE));
            }
        }

        /// <summary>
        /// Is a file in the cache?
        /// </summary>
        public override bool IsInCache(string resolvedPath)
        {
            // Checks only that the entry exists. It ignores m_enabled and does not check the size.
            string cacheName = GetCacheName(resolvedPath);
            File f = File.cacheDirectory.resolvePath(cacheName);
            return f.exists;
        }

        /// <summary>
        /// Returns the native path for a resolved path, or null if not known
        /// </summary>
        /// <param name="resolvedPath">Resolved path</param>
        public override string GetNativePath(string resolvedPath)
        {
            // Returns the platform file path of the entry when it exists. Like IsInCache, it works
            // even when the cache is disabled.
            string cacheName = GetCacheName(resolvedPath);
            File f = File.cacheDirectory.resolvePath(cacheName);
            if (f.exists)
            {
                return f.nativePath;
            }
            return null;
        }

        /// <summary>
        /// Clears the cache
        /// </summary>
        public override void Clear()
        {
            // Deletes each item in the folder synchronously and ignores failures item by item. It
            // does not check m_enabled.
            File mobileCacheDir = File.cacheDirectory.resolvePath("cache");
            if (mobileCacheDir.exists)
            {
                _root.Array cacheFiles = mobileCacheDir.getDirectoryListing();
                foreach (File fd in cacheFiles)
                {
                    try
                    {
                        fd.deleteFile();
                    }
                    catch (Exception e)
                    {
                        Error err = Support.ConvertException(e);
                    }
                }
                // Reset to zero whether or not every delete above succeeded.
                m_numFiles = 0;
            }
        }

        /// <summary>
        /// Status of file cache as text
        /// </summary>
        public override string GetStatus()
        {
            // Builds a four-line report: file count, listing time, and hits and misses with their
            // byte totals formatted by RxSystemMemory.ToSizeString.
            string status = string.Empty;;
            status += "Cache contains " + m_numFiles + " files\n";
            status += "Cache listing took " + m_cacheListingTime + "ms\n";
            status += m_cacheHits + " cache hits (" + RxSystemMemory.ToSizeString(m_cacheHitsBytes, 2) + ")\n";
            status += m_cacheMisses + " cache misses (" + RxSystemMemory.ToSizeString(m_cacheMissesBytes, 2) + ")\n";
            return status;
        }

        private string GetCacheName(string resolvedPath)
        {
            // A negative start of -20 keeps the last 20 characters, or the whole string if it is
            // shorter. For example, "assets/levels/world1/map.bin" becomes
            // "cache/evels/world1/map.bin". Resolved paths that end in the same 20 characters
            // therefore share one cache file.
            return "cache/" + _root.String.slice(resolvedPath, -20);
        }

    }

}

/*
 * Caches media byte arrays in memory, keyed by lowercased name, up to a fixed count. When file
 * caching is on, each instance gets its own GUID-named folder under Globals.TmpDir. Entries pushed
 * out of memory are written there as "<key>.png", and GetItem and ContainsItem fall back to those
 * files. Eviction picks the entry at a rotating position in the dictionary's enumeration order,
 * not the oldest by insertion. Dispose deletes the folder and nulls the dictionary, after which
 * AddItem returns false and GetItem logs and returns null.
 */
namespace EvveNix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using Android.Views;

	#region " Media Cache Class"

	/// <summary>
    /// Class for caching of multimedia objects.
    /// </summary>
    public class MediaCache
    {
        #region Enumerations
        public enum MediaType
        {
            Image = 0,
            Video = 1,
            Sound = 2,
        }
        #endregion
        #region Implementation

        /// <summary>
        /// Keys are always lowercased before use, so lookups ignore case.
        /// </summary>
        Dictionary<string, byte[]> _mediaCache;
        int _maxItems;
        /// <summary>
        /// Position of the last victim; it is advanced before each eviction, so with 3 slots the
        /// victims fall at positions 1, 2, 0, 1, and so on.
        /// </summary>
        int _currentIndex;
        bool _hasFreeSlot = true;
        bool _cacheToFileSystem;
        public string _cacheFilePath = string.Empty;
        /// <summary>
        /// Scratch buffers and stream held in fields and reused by every call, rather than kept as
        /// locals.
        /// </summary>
        byte[] _fileData;
        byte[] _data;
        FileStream _fs;

        public MediaCache(MediaType MediaType, int MaxItems, bool CacheToFileSystem)
        {
            _mediaCache = new Dictionary<string, byte[]>(MaxItems);
            _maxItems = MaxItems;
            _currentIndex = 0;
            _cacheToFileSystem = CacheToFileSystem;
            if (_cacheToFileSystem)
            {
                // A fresh GUID folder per instance keeps the files of separate caches apart.
                string dir = System.Guid.NewGuid().ToString();
                _cacheFilePath = Globals.TmpDir + "/" + dir;
                if (!System.IO.Directory.Exists(_cacheFilePath))
                {
                    System.IO.Directory.CreateDirectory(_cacheFilePath);
                }
            }
        }

        /// <summary>
        /// Files are deleted before the folder, since Directory.Delete without recursion needs an
        /// empty folder. Any error is logged and not rethrown.
        /// </summary>
        public void Dispose()
        {

            try
            {
                _mediaCache = null;
                _data = null;
                if (_fs != null)
                    _fs.Dispose();
                
                //clear cache directory
                if (System.IO.Directory.Exists(_cacheFilePath))
                {
                    foreach (string tmpfile in System.IO.Directory.GetFiles(_cacheFilePath))
                    {
                        System.IO.File.Delete(tmpfile);
                    }
                    System.IO.Directory.Delete(_cacheFilePath);
                }
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                Globals.WriteLogFile("Error Unloading MediaCache: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a snapshot of the in-memory keys only; entries held only on disk are not listed.
        /// </summary>
        public string[] GetKeys()
        {
            string[] CacheKeys = new string[_mediaCache.Keys.Count];
            int i = 0;
            foreach (string k in _mediaCache.Keys)
            {
                CacheKeys[i] = k.ToLower();
                i += 1;
            }
            return CacheKeys;
        }

        /// <summary>
        /// Adds an item to the cache with a key (The file name is used as 'Key')
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public bool AddItem(string Key, byte[] Value)
        {
            try
            {
                if (_mediaCache == null)
                {
                    return false;
                }

                Key = Key.ToLower();
            
                // placeholder image (doesn't exist) do not save in our cache to conserve memory
                if (Value.Length == 1)
                {
                    return true;
                }
            
                if (_mediaCache.ContainsKey(Key))
                {
                    this.DeleteItem(Key);
                }

                // A file left by an earlier eviction is rewritten, so it holds the new content.
                if (System.IO.File.Exists(_cacheFilePath + "/" + Key + ".png"))
                {
                    System.IO.File.WriteAllBytes(_cacheFilePath + "/" + Key + ".png", Value);
                }

                // Full with file caching, e.g. 2 slots holding a and b and adding c with no c.png:
                // the index goes 0 to 1, b is written to b.png and removed, and c takes the free
                // slot.
                if (_cacheToFileSystem && _mediaCache.Count >= _maxItems)
                {
                    // Non-null only when the key's file exists, that is, when it was rewritten
                    // just above. The item then stays on disk only and is not added to memory.
                    _data = GetMediaFromFileCache(Key);
                    _currentIndex += 1;
                    if (_currentIndex >= _maxItems)
                    {
                        _currentIndex = 0;
                    }

                    // A victim already on disk keeps its existing file unchanged; write errors are
                    // ignored, and the victim is still removed.
                    if (!System.IO.File.Exists(_cacheFilePath + "/" + _mediaCache.ElementAt(_currentIndex).Key + ".png"))
                    {
                        //record the oldest item on file system
                        try
                        {
                            _fs = System.IO.File.Create(_cacheFilePath + "/" + _mediaCache.ElementAt(_currentIndex).Key + ".png");
						    _fs.Write(_mediaCache.ElementAt(_currentIndex).Value, 0, _mediaCache.ElementAt(_currentIndex).Value.Length);
						    _fs.Close();
						    _fs.Dispose();
						
                        }
                        catch
                        {
                        }
                    }

                    _mediaCache.Remove(_mediaCache.ElementAt(_currentIndex).Key);
                    
                    //cache the new item
                    if (_data == null)
                    {
                        _mediaCache.Add(Key, Value);
                    }

                    return true;
                }

                //clean up index    
                if (_mediaCache.Count >= _maxItems)
                {
                    _currentIndex += 1;
                    if (_currentIndex >= _maxItems)
                    {
                        _currentIndex = 0;
                    }

                    _mediaCache.Remove(_mediaCache.ElementAt(_currentIndex).Key);
                }

                _mediaCache.Add(Key, Value);

                return true;

            }
            catch (Exception ex)
            {
                Globals.WriteLogFile("Error MediCache-->AddItem: " + ex.Message + "\n" + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Determines if an item exists in the cache with a given key.  The file name is the 'Key'
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool ContainsItem(string Key)
        {
            Key = Key.ToLower();
            if (_mediaCache.Count > 0)
            {
                //check in-memory media cache
                if (_mediaCache.ContainsKey(Key))
                {
                    return _mediaCache.ContainsKey(Key);
                }

                //check file system media cache
                if (System.IO.File.Exists(_cacheFilePath + "/" + Key + ".png"))
                {
                    return true;
                }
                return false;
            }
            else
                return false;
        }
        
        /// <summary>
        /// Returns an item from the cache by its key.
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public byte[] GetItem(string Key)
        {
            Key = Key.ToLower();
            System.Byte[] Value = null;
            if (_mediaCache == null)
            {
                Globals.WriteLogFile("MediaCache.GetItem-->error!");
                return Value;
            }
            if (_mediaCache.Count == 0){
                return Value;
            }
            if (_mediaCache.ContainsKey(Key))
            {
                _mediaCache.TryGetValue(Key, out Value);
            }
            else
            {
                Value = GetMediaFromFileCache(Key);
            }
            return Value;
        }

        /// <summary>
        /// Acts only on keys held in memory, deleting any same-named file as well. Removal from
        /// memory runs in finally, so a failed file delete still removes the entry.
        /// </summary>
        public bool DeleteItem(string Key)
        {
            Key = Key.ToLower();
            if (_mediaCache.Count == 0)
            {
                return false;
            }
            if (_mediaCache.ContainsKey(Key))
            {
                //remove file cache
                try
                {
                    if (File.Exists(_cacheFilePath + "/" + Key + ".png"))
                        File.Delete(_cacheFilePath + "/" + Key + ".png");
                }
                catch (Exception)
                {
                }
                finally
                {
                    _mediaCache.Remove(Key);
                    System.GC.Collect();
                }
                    
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies every in-memory entry to disk, skipping names that already have a file; the
        /// entries also stay in memory.
        /// </summary>
        public void Flush()
        {
            System.Byte[] Value=null;
            foreach (string key in _mediaCache.Keys)
            {
                if (_mediaCache.TryGetValue(key, out Value))
                {
                    SaveMediaToFileCache(key, Value);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the whole file's bytes, or null when there is no file or reading fails; the
        /// failure is logged.
        /// </summary>
        byte[] GetMediaFromFileCache(string Key)
        {
            _fileData = null;
            Key = Key.ToLower();
            try
            {
                if (System.IO.File.Exists(_cacheFilePath + "/" + Key + ".png"))
                {
                    _fs = System.IO.File.Open(_cacheFilePath + "/" + Key + ".png", System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
                    _fileData = new System.Byte[_fs.Length];
                    _fs.Read(_fileData, 0, Convert.ToInt32(_fs.Length));
                    _fs.Close();
                    _fs.Dispose();
                }
            }
            catch (Exception ex)
            {
                Globals.WriteLogFile("file cache error: " + ex.Message + ", " + ex.StackTrace);
            }
            
            return _fileData;
        }

        /// <summary>
        /// An existing file is never overwritten, and true is returned for it. False means the
        /// write threw.
        /// </summary>
        bool SaveMediaToFileCache(string Key,byte[] Value)
        {
            try
            {
                Key = Key.ToLower();
                if (System.IO.File.Exists(_cacheFilePath + "/" + Key + ".png")) return true;
                _fs = System.IO.File.Create(_cacheFilePath + "/" + Key + ".png");
                _fs.Write(Value, 0, Value.Length);
                _fs.Close();
                _fs.Dispose();
                return true;
            }
            catch (Exception)
            {
            }
            
            return false;
        }

        #endregion

	}

    #endregion
}

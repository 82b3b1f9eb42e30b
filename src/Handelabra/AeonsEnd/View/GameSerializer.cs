/*
 * Saves and loads whole Game objects with BinaryFormatter. It writes to Steam Remote Storage when
 * SteamManager reports Steam as initialized, and under Application.persistentDataPath otherwise.
 * The continue save is the main file: CopyNextUndoFile snapshots it into numbered undo files,
 * end-of-game copies go to time-stamped EndGame files kept only on disk, and RemoveContinue clears
 * save files and the log. Before each save, view state (the static FeedbackSaveIndex and the
 * tutorial flag) is packed as JSON into Game.ViewData, and LoadGame unpacks it after a load. Cloud
 * calls take bare file names, while local calls prepend the save folder.
 */
using Boomlagoon.JSON;
using Handelabra.AeonsEnd.Engine.Model;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Debug = UnityEngine.Debug;
using static Handelabra.AeonsEnd.View.GameConstants;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// Every member is static, including FeedbackSaveIndex and LastLoadGameException, so that state
    /// is shared by the whole process.
    /// </summary>
    public class GameSerializer
    {
        /// <summary>
        /// Cleared at the start of each LoadDataFromFile and set when that load throws. It
        /// therefore describes only the most recent load, and is null after a successful one.
        /// </summary>
        public static Exception LastLoadGameException;

        /// <summary>
        /// Evaluated on every access, so each call decides between cloud and disk using Steam's
        /// state at that moment.
        /// </summary>
        private static bool UseSteamCloud
        {
            get
            {
                return SteamManager.Initialized;
            }
        }

        /// <summary>
        /// Set once in the static constructor, so every path below is built from the value read
        /// when the class was first used.
        /// </summary>
        private static string PersistentDataPath;

        /// <summary>
        /// Single-letter JSON keys inside ViewData. Renaming them would make saved view data from
        /// existing files go unread, because missing keys are skipped on load.
        /// </summary>
        const string ViewDataFeedbackSaveIndexKey = "s";
        const string ViewDataTutorialStateKey = "t";
        /// <summary>
        /// Restored from ViewData on load and reset to 0 by RemoveContinue. Nothing in this class
        /// increments it.
        /// </summary>
        private static int FeedbackSaveIndex = 0;

        private static byte[] _lastContinueGameBytes;

        static GameSerializer()
        {
            PersistentDataPath = Application.persistentDataPath;
        }

        /// <summary>
        /// Checks only that the continue file exists, in the cloud or on disk. It does not check
        /// that the file can be loaded.
        /// </summary>
        public static bool HasContinue()
        {
            return GetContinueGameFileName() != null;
        }

        public static bool IsContinueValid()
        {
            var result = false;
            // The load runs ProcessViewData with a null tutorial manager, which leaves tutorial
            // state untouched. A successful load still copies the saved feedback index into
            // FeedbackSaveIndex.
            if (HasContinue())
            {
                // Try to load it. Do not change controller's game.
                var game = LoadContinueGame(null);
                if (game != null)
                {
                    result = true;
                }
                else
                {
                    Debug.Log("IsContinueValid: game is null.");
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes save files and the log, and resets the feedback index first.
        /// </summary>
        public static void RemoveContinue(bool forceMultiplayer = false, bool keepFeedbackFiles = false)
        {
            Debug.Log("RemoveContinue");
            FeedbackSaveIndex = 0;
            if (UseSteamCloud)
            {
                // All names are gathered before any delete, so removing files cannot shift the
                // indexes that GetFileNameAndSize is walked by.
                var oldFilenames = new List<string>();
                var fileCount = SteamRemoteStorage.GetFileCount();
                for (var x = 0; x < fileCount; ++x)
                {
                    int fileSize = 0;
                    var filename = SteamRemoteStorage.GetFileNameAndSize(x, out fileSize);
                    // Uses IsSaveFile's defaults, so cloud saves with Feedback in the name are
                    // deleted here even when keepFeedbackFiles is set.
                    if (IsSaveFile(filename))
                    {
                        oldFilenames.Add(filename);
                    }
                }
                foreach (var f in oldFilenames)
                {
                    try
                    {
                        if (!SteamRemoteStorage.FileDelete(f))
                        {
                            Debug.LogWarning("Failed to delete Steam Cloud file: " + f);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Failed to delete Steam Cloud continue file: " + f + " Reason: " + ex);
                    }
                }
            }
            // With cloud off, this pass always runs. With cloud on, it is skipped when
            // keepFeedbackFiles is set. keepFeedbackFiles is passed as ignoreFeedback, so local
            // names containing Feedback survive this pass.
            if (!UseSteamCloud || !keepFeedbackFiles)
            {
                var allFiles = Directory.GetFiles(PersistentDataPath);
                foreach (var file in allFiles)
                {
                    var isSaveFile = IsSaveFile(Path.GetFileName(file), forceMultiplayer, keepFeedbackFiles);
                    if (isSaveFile)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("Failed to delete continue file. Reason: " + ex);
                        }
                    }
                }
            }
            // The local log is deleted in both storage modes.
            var logFilepath = GetLogFilePath();
            if (File.Exists(logFilepath))
            {
                try
                {
                    File.Delete(logFilepath);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Failed to delete log file. Reason: " + ex);
                }
            }
        }

        /// <summary>
        /// Only local files are affected. Cloud copies are left alone.
        /// </summary>
        public static void RemoveFeedbackFiles()
        {
            RemoveSaveFiles(FeedbackFilenamePrefix);
        }

        /// <summary>
        /// Matches by Contains, so the marker can appear anywhere: save-Undo-003.dat matches
        /// "Undo". A failure on one file is logged and the loop continues with the next.
        /// </summary>
        private static void RemoveSaveFiles(string prefix)
        {
            var allFiles = Directory.GetFiles(PersistentDataPath);
            foreach (var file in allFiles)
            {
                var filename = Path.GetFileName(file);
                if (filename.Contains(prefix))
                {
                    try
                    {
                        Debug.Log("Deleting file: " + file);
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Failed to delete file. Reason: " + ex);
                    }
                }
            }
        }

        public static void RemoveUndoFiles()
        {
            RemoveSaveFiles(UndoFilenamePrefix);
        }

        /// <summary>
        /// Copies the current continue save into the next-numbered undo file. Nothing is written if
        /// there is no continue save or it cannot be read.
        /// </summary>
        public static void CopyNextUndoFile()
        {
            var tipFilename = GetLastUndoFileName();
            int tipFileIndex = 0;
            // With no undo files the index starts at 0. A highest name that cannot be parsed
            // yields -1 from GetUndoFileIndex, so the next index is also 0.
            if (tipFilename != null)
                tipFileIndex = GetUndoFileIndex(tipFilename) + 1;
            // With save-Undo-004.dat present, the next name is Undo-005, padded to three digits.
            // WriteBytes then expands it to save-Undo-005.dat.
            var nextFilename = string.Format("{0}-{1:000}", UndoFilenamePrefix, tipFileIndex);
            byte[] continueBytes = null;
            // Copy ContinueGame to next undo file
            var continueFile = GetContinueGameFileName();
            if (continueFile != null)
                continueBytes = ReadBytes(continueFile);
            if (continueBytes != null)
            {
                Debug.LogFormat("Copying continue file for undo to {0}", nextFilename);
                if (!WriteBytes(nextFilename, continueBytes, true, false))
                {
                    Debug.LogErrorFormat("Failed to write undo file to {0}", nextFilename);
                }
            }
        }

        /// <summary>
        /// Scans only the local folder and returns the bare name with the highest parsed index, or
        /// null when none exists. When indexes tie, the first name found is kept.
        /// </summary>
        public static string GetLastUndoFileName()
        {
            string result = null;
            var resultIndex = -1;
            var allFiles = Directory.GetFiles(PersistentDataPath);
            foreach (var file in allFiles)
            {
                var filename = Path.GetFileName(file);
                if (filename.Contains(UndoFilenamePrefix))
                {
                    if (result == null)
                    {
                        result = filename;
                        resultIndex = GetUndoFileIndex(filename);
                    }
                    else
                    {
                        var index = GetUndoFileIndex(filename);
                        if (index > resultIndex)
                        {
                            result = filename;
                            resultIndex = index;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Local only, returned in directory order rather than sorted by index.
        /// </summary>
        public static IEnumerable<string> GetUndoFiles()
        {
            var result = new List<string>();
            var allFiles = Directory.GetFiles(PersistentDataPath);
            foreach (var file in allFiles)
            {
                var filename = Path.GetFileName(file);
                if (filename.Contains(UndoFilenamePrefix))
                {
                    result.Add(filename);
                }
            }
            return result;
        }

        /// <summary>
        /// Strips the save prefix, the undo marker, the suffix and every hyphen before parsing. For
        /// example, save-Undo-012.dat leaves "012", which parses to 12; leftovers that are not
        /// numeric log an error and give -1.
        /// </summary>
        private static int GetUndoFileIndex(string name)
        {
            var result = 0;
            var prefix = GetFilePrefix();
            if (!string.IsNullOrEmpty(prefix) && name.StartsWith(prefix, StringComparison.Ordinal))
            {
                name = name.Replace(prefix, "");
            }
            var indexStr = name.Replace(UndoFilenamePrefix, "").Replace(SaveGameFilenamePrefix, "").Replace(SaveGameSuffix, "").Replace("-", "");
            if (!int.TryParse(indexStr, out result))
            {
                Debug.LogError("Could not get undo file index from name: " + name + " str:" + indexStr);
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// True only for names of the form save-*.dat after any file prefix is removed. For
        /// example, save-ContinueGame.dat is true and an EndGame-*.dat name is false. With
        /// ignoreFeedback set, names containing Feedback are also rejected.
        /// </summary>
        private static bool IsSaveFile(string filename, bool forceMultiplayer = false, bool ignoreFeedback = false)
        {
            var result = false;
            var prefix = GetFilePrefix(forceMultiplayer);
            if (!string.IsNullOrEmpty(prefix) && filename.StartsWith(prefix, StringComparison.Ordinal))
            {
                filename = filename.Replace(prefix, "");
            }

            result = filename.StartsWith(SaveGameFilenamePrefix, StringComparison.Ordinal) && filename.EndsWith(SaveGameSuffix, StringComparison.Ordinal);
            if (ignoreFeedback && filename.Contains(FeedbackFilenamePrefix))
                result = false;
            return result;
        }

        /// <summary>
        /// Always writes the feedback index under "s". The tutorial flag goes under "t" only when a
        /// manager is supplied.
        /// </summary>
        private static string GetViewData(TutorialManager tutorialManager)
        {
            var viewDataJson = new JSONObject();
            viewDataJson[ViewDataFeedbackSaveIndexKey] = FeedbackSaveIndex;
            if (tutorialManager != null)
            {
                viewDataJson[ViewDataTutorialStateKey] = tutorialManager.IsTutorialEnabled;
            }
            return viewDataJson.ToString();
        }

        /// <summary>
        /// Restores whichever keys are present. Empty data, unparsable data and errors are logged
        /// as warnings instead of thrown, so a game still loads when its view data is bad.
        /// </summary>
        private static void ProcessViewData(string data, TutorialManager tutorialManager)
        {
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    var json = JSONObject.Parse(data);
                    if (json != null)
                    {
                        if (json.ContainsKey(ViewDataFeedbackSaveIndexKey))
                        {
                            // JSON stores the index as a number, which is cast back to int here.
                            FeedbackSaveIndex = (int) json.GetNumber(ViewDataFeedbackSaveIndexKey);
                        }
                        if (json.ContainsKey(ViewDataTutorialStateKey) && tutorialManager != null)
                        {
                            tutorialManager.EnableTutorial(json.GetBoolean(ViewDataTutorialStateKey));
                        }
                    }
                    else
                    {
                        Debug.LogWarning("ProcessViewData: view data is not the right type.");
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarningFormat("ProcessViewData: Failed to load view data: {0}. Data = {1}", ex, data);
                }
            }
            else
            {
                Debug.LogWarning("ProcessViewData: view data is empty.");
            }
        }

        /// <summary>
        /// Overwrites ViewData on the passed Game before serializing, so the live Game instance
        /// also carries the new view state afterwards.
        /// </summary>
        private static bool SaveGameToPath(Game game, string path, bool quiet, TutorialManager tutorialManager, bool allowCloudSave = true)
        {
            game.ViewData = GetViewData(tutorialManager);
            return SaveObjectToPath(game, path, quiet, allowCloudSave);
        }

        /// <summary>
        /// Returns true only when serialization and the write both succeed. Every exception is
        /// logged and turns into false.
        /// </summary>
        private static bool SaveObjectToPath(object obj, string path, bool quiet, bool allowCloudSave = true)
        {
            _stopwatch.Start();
            SetEnvironmentVariables();
            var worked = false;
            Stream stream = null;
            try
            {
                // Simple assembly style records assemblies by name only. On load,
                // OnAssemblyResolve then matches those names against the assemblies currently
                // loaded.
                var binaryFormatter = new BinaryFormatter
                {
                    AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                };
                if (allowCloudSave && UseSteamCloud)
                {
                    // Cloud storage takes bare file names, so the folder part of the path is
                    // dropped.
                    path = Path.GetFileName(path);
                    var msStream = new MemoryStream();
                    stream = msStream;
                    binaryFormatter.Serialize(msStream, obj);
                    // GetBuffer can return an array larger than the serialized data, so Length
                    // limits the bytes written. FileWrite's result becomes the return value.
                    worked = SteamRemoteStorage.FileWrite(path, msStream.GetBuffer(), (int)msStream.Length);
                    if (!worked)
                    {
                        Debug.LogWarning("Failure saving to Steam Cloud: " + path);
                    }
                } else
                {
                    // FileMode.Create truncates any existing file, and FileShare.None keeps other
                    // opens out while writing.
                    stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                    binaryFormatter.Serialize(stream, obj);
                    worked = true;
                }
            }
            catch (SerializationException ex)
            {
                Debug.LogError("Failed to serialize. Reason: " + ex);
            }
            catch (IOException ex)
            {
                Debug.LogError("Failed to create file. Reason: " + ex);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to save for some other reason: " + ex);
            }
            finally
            {
                // Whichever stream was opened, memory or file, is closed even after a failure.
                if (stream != null)
                {
                    stream.Close();
                }
            }
            _stopwatch.Stop();
            _stopwatch.Reset();
            return worked;
        }

        private static Stopwatch _stopwatch = new Stopwatch();

        /// <summary>
        /// The continue save is save-ContinueGame.dat, written in the save folder or, with Steam
        /// active, by bare name to the cloud.
        /// </summary>
        public static bool SaveForContinue(Game game, TutorialManager tutorialManager)
        {
            string path = GetSaveFilePath(ContinueFilename);
            bool result = SaveGameToPath(game, path, true, tutorialManager);
            Debug.Log(string.Format("SaveForContinue: {0} {1}", result, path));
            return result;
        }

        /// <summary>
        /// The name is EndGame-, the file prefix, DateTime.Now.ToBinary() as a number, then .dat.
        /// It is always written locally, since allowCloudSave is false.
        /// </summary>
        public static bool SaveForFutureStatistics(Game game, TutorialManager tutorialManager)
        {
            string path = GetSaveFolder() + EndGameFilenamePrefix + GetFilePrefix() + DateTime.Now.ToBinary() + SaveGameSuffix;
            return SaveGameToPath(game, path, false, tutorialManager, false);
        }

        /// <summary>
        /// Searches only the local folder, which is where SaveForFutureStatistics always writes.
        /// </summary>
        public static bool HasPastGames()
        {
            string folder = GetSaveFolder();
            string[] files = Directory.GetFiles(folder, EndGameFilenamePrefix + "*" + SaveGameSuffix);
            return files.Length > 0;
        }

        /// <summary>
        /// Returns null when the continue file is missing, fails to load, or does not hold a Game.
        /// </summary>
        public static Game LoadContinueGame(TutorialManager tutorialManager)
        {
            Game game = null;
            var filename = GetContinueGameFileName();
            if (filename != null)
            {
                game = LoadGame(filename, tutorialManager);
            }
            return game;
        }

        /// <summary>
        /// In both modes name is a bare file name. The local branch prepends the save folder, and
        /// the cloud branch uses it as is.
        /// </summary>
        public static object LoadDataFromFile(string name, bool allowCloudSave = true)
        {
            LastLoadGameException = null;

            SetEnvironmentVariables();

            Stream stream = null;
            object result = null;
            try
            {
                var binaryFormatter = new BinaryFormatter
                {
                    AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                };

                string path = null;
                if (allowCloudSave && UseSteamCloud)
                {
                    path = name;
                    // A size mismatch is only logged. Deserialization still runs on the buffer,
                    // whose unread tail stays zero.
                    var size = SteamRemoteStorage.GetFileSize(path);
                    var buffer = new byte[size];
                    stream = new MemoryStream(buffer, true);
                    var readSize = SteamRemoteStorage.FileRead(path, buffer, size);
                    if (size != readSize)
                    {
                        Debug.Log("Steam Cloud size should be " + size + " but read " + readSize);
                    }
                }
                else
                {
                    path = GetSaveFolder() + name;
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                }

                // The resolver is attached only around Deserialize and detached in finally. If an
                // earlier step throws, removing a handler that was never added has no effect.
                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                result = binaryFormatter.Deserialize(stream);
                Debug.Log("Successfully loaded data from " + name + " (" + path + ")");
            }
            catch (Exception ex)
            {
                // Any failure, whether a missing file, a failed cloud read or bad data, ends here:
                // null is returned and the exception is kept in LastLoadGameException.
                Debug.LogError("Failed to load game. Reason: " + ex);
                LastLoadGameException = ex;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// A null result or a non-Game object gives null without processing view data. A Game has
        /// its view data applied before it is returned.
        /// </summary>
        public static Game LoadGame(string name, TutorialManager tutorialManager, bool allowCloudSave = true)
        {
            Game game = null;
            var result = LoadDataFromFile(name, allowCloudSave);
            if (result != null && result is Game)
            {
                game = result as Game;
                ProcessViewData(game.ViewData, tutorialManager);
            }

            return game;
        }

        /// <summary>
        /// Returns the raw bytes, or null on any failure. Names are resolved the same way as in
        /// LoadDataFromFile.
        /// </summary>
        public static byte[] ReadBytes(string name, bool allowCloudSave = true)
        {
            byte[] result = null;
            try
            {
                if (allowCloudSave && UseSteamCloud)
                {
                    var path = name;
                    var size = SteamRemoteStorage.GetFileSize(path);
                    result = new byte[size];
                    var readSize = SteamRemoteStorage.FileRead(path, result, size);
                    if (size != readSize)
                    {
                        Debug.Log("Steam Cloud size should be " + size + " but read " + readSize);
                    }
                }
                else
                {
                    result = File.ReadAllBytes(GetSaveFolder() + name);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to read game data. Reason: " + e);
            }
            return result;
        }

        /// <summary>
        /// With expandName, "Undo-005" becomes save-Undo-005.dat. Without it, the name gets only
        /// the file prefix. Cloud paths carry no folder, and failures return false instead of
        /// throwing.
        /// </summary>
        public static bool WriteBytes(string name, byte[] bytes, bool expandName = true, bool allowCloudSave = true)
        {
            var worked = false;

            _stopwatch.Start();
            try
            {
                if (allowCloudSave && UseSteamCloud)
                {
                    var path = expandName ? GetSaveFileFullName(name) : GetFilePrefix() + name;
                    // A null bytes array throws here, and the general catch turns it into false.
                    worked = SteamRemoteStorage.FileWrite(path, bytes, bytes.Length);
                    if (!worked)
                    {
                        Debug.LogWarning("Failure saving to Steam Cloud: " + path);
                    }
                }
                else
                {
                    File.WriteAllBytes(expandName ? GetSaveFilePath(name) : GetSaveFolder() + GetFilePrefix() + name, bytes);
                    worked = true;
                }
            }
            catch (IOException e)
            {
                Debug.LogError("Failed to create file. Reason: " + e);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to save for some other reason: " + e);
            }
            _stopwatch.Stop();
            _stopwatch.Reset();

            return worked;
        }

        /// <summary>
        /// Ends with the separator, so file names can be appended directly.
        /// </summary>
        public static string GetSaveFolder()
        {
            return PersistentDataPath + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Trims the name first, so " ContinueGame " still yields save-ContinueGame.dat.
        /// </summary>
        public static string GetSaveFileFullName(string name)
        {
            return GetFilePrefix() + SaveGameFilenamePrefix + name.Trim() + SaveGameSuffix;
        }

        public static string GetSaveFilePath(string name)
        {
            return GetSaveFolder() + GetSaveFileFullName(name);
        }

        public static string GetLogFilePath()
        {
            return GetSaveFolder() + GetFilePrefix() + LogFilename;
        }

        public static string GetLogCopyFilePath()
        {
            return GetSaveFolder() + GetFilePrefix() + LogCopyFilename;
        }

        public static string GetFilePrefix(bool forceMultiplayer = false)
        {
            return "";
        }

        /// <summary>
        /// Overwrites any earlier copy. A missing log is skipped, and errors are logged without
        /// throwing.
        /// </summary>
        public static void CopyLogFile()
        {
            try
            {
                var sourceFilename = GetLogFilePath();
                if (File.Exists(sourceFilename))
                {
                    File.Copy(sourceFilename, GetLogCopyFilePath(), true);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// There is no allowCloudSave parameter: whenever Steam is initialized, only the cloud is
        /// checked. A null or empty name gives false.
        /// </summary>
        public static bool DoesSaveFilenameExist(string name)
        {
            var result = false;
            if (!string.IsNullOrEmpty(name))
            {
                if (UseSteamCloud)
                {
                    result = SteamRemoteStorage.FileExists(name);
                }
                else
                {
                    result = File.Exists(GetSaveFolder() + name);
                }
            }
            return result;
        }

        /// <summary>
        /// Cloud delete failures are logged as warnings. Local exceptions are caught and logged,
        /// and File.Delete does not throw for a missing file.
        /// </summary>
        public static void DeleteSaveFilename(string name, bool allowCloudSave = true)
        {
            if (allowCloudSave && UseSteamCloud)
            {
                var path = name;
                if (!SteamRemoteStorage.FileDelete(path))
                {
                    Debug.LogWarning("Failed to delete Steam Cloud file: " + path);
                }
            }
            else
            {
                var path = GetSaveFolder() + name;
                try
                {
                    File.Delete(path);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Failed to delete save file. Reason: " + ex);
                }
            }
        }

        /// <summary>
        /// Returns the bare file name rather than a full path, ready for LoadGame or ReadBytes, or
        /// null when no continue save exists.
        /// </summary>
        public static string GetContinueGameFileName()
        {
            var result = GetSaveFileFullName(ContinueFilename);
            if (!DoesSaveFilenameExist(result))
            {
                result = null;
            }
            return result;
        }

        private static string GetSaveNameFromFileName(string fileName)
        {
            var result = fileName;
            var prefix = GetFilePrefix();
            if (!string.IsNullOrEmpty(prefix))
            {
                result = result.Replace(prefix, "");
            }
            result = result.Replace(SaveGameFilenamePrefix, "").Replace(SaveGameSuffix, null);
            return result;
        }

        /// <summary>
        /// Mono reads this variable to select its reflection-based serializer. It is set before
        /// every save and load.
        /// </summary>
        private static void SetEnvironmentVariables()
        {
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        /// <summary>
        /// Returns the first already-loaded assembly whose simple name matches the request,
        /// ignoring version, culture and key. Returning null lets resolution fail as usual.
        /// </summary>
        static Assembly OnAssemblyResolve(object sender, ResolveEventArgs reArgs)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var name = assembly.GetName();
                if (new AssemblyName(reArgs.Name).Name == name.Name)
                {
                    return assembly;
                }
            }
            return null;
        }
    }
}

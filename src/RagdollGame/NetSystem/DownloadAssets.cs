/*
 * Brings the asset folder under Application.persistentDataPath in line with a server before the
 * main menu scene loads. Start prepares the folder and waits on Synchronize, which compares the
 * local update.xml with the server's copy and runs SynchronizeAssets for its assets section. That
 * step diffs assets.xml entries by id and time: it deletes local files that have no server entry
 * with the same id at the same or a later time, and downloads new or newer ones. Every fetch goes
 * through Download, whose shared failure flag tells the later steps to stop or to keep the old
 * manifest. Server copies are saved to New.xml files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RagdollGame.NetSystem
{
    public class DownloadAssets: MonoBehaviour 
    {
        public RagdollGame.DebugSystem.LogControllerInterface LogControllerInterfaceComponent;
        /// <summary>
        /// Percentage for display: each download, finished or failed, adds _loadingProgressStep
        /// (5). With two manifests and three asset files it reads 25 just before Start sets it to
        /// 100.
        /// </summary>
        public float LoadingProgress = 0.0f;

        private Transform _transform;
        private bool _isDone = false;
        private string _loadingSceneName = "MainMenuScene";
        [SerializeField]
        private string _serverPath = "https://downloads.example/content";
        private string _XMLFilePath = "/assets/assets.xml";
        private string _XMLNewFilePath = "/assets/assetsNew.xml";
        private string _assetsPath = "/assets/";
        private string _updateFilePath = "/update.xml";
        private string _updateNewFilePath = "/updateNew.xml";
        private string _rootPath = string.Empty;
        private string _currentFileName = string.Empty;
        // Set by any download that fails: a manifest that failed is not read, and the server's
        // asset manifest is not adopted.
        private bool _isDownloadFailed = false;
        private float _loadingProgressStep = 5f;

        private IEnumerator Start()
        {
            AttachLogController();
            // Every local path is built from this root, so it has to be set before Synchronize
            // runs.
            _rootPath = Application.persistentDataPath;

            List<string> directories = new List<string> ();
            directories.Add(_rootPath + _assetsPath);

            // Creating the assets folder first lets Download write assets.xml and asset files into
            // it; Directory.CreateDirectory does nothing when the folder already exists.
            CreateDirectories (directories);

            yield return StartCoroutine (Synchronize ());

            _isDone = true;
            LoadingProgress = 100.0f;
            
            RagdollGame.DebugSystem.LogController.LogInfo("DOWNLOADING COMPLETE");

            // Reached after Synchronize whether or not any download failed.
            Application.LoadLevel(_loadingSceneName);
        }

        private void AttachLogController()
        {
            _transform = gameObject.transform;
            
            RagdollGame.DebugSystem.LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;        
        }

        private IEnumerator Synchronize()
        {
            string updateFilePath = _rootPath + _updateFilePath;
            string updateNewFilePath = _rootPath + _updateNewFilePath;
            string updateURL = _serverPath + _updateFilePath;

            RagdollGame.DebugSystem.LogController.LogDebug("Synchronize - start.", _transform);

            // read XMLs: update.xml and updateNew.xml 
            XmlDocument updatesDoc = new XmlDocument();
            // With no XmlResolver, loading fetches no external DTDs or entities.
            updatesDoc.XmlResolver = null;
            if (!File.Exists (updateFilePath))
            {
                // With no local update.xml, a document holding one assets entry at time 0 is used,
                // so the loop below still visits the assets section.
                updatesDoc.LoadXml ("<updates><assets time=\"0\"/></updates>");
            }
            else
            {
                updatesDoc.Load (updateFilePath);
            }

            yield return  StartCoroutine (Download (updateURL, updateNewFilePath));

            // Without the server's manifest the local files stay as they are and the menu loads.
            if (_isDownloadFailed)
            {
                yield break;
            }

            XmlDocument updatesNewDoc = new XmlDocument();
            updatesNewDoc.XmlResolver = null;
            updatesNewDoc.Load (updateNewFilePath);

            XmlNode updatesNode = updatesDoc.SelectSingleNode("updates");
            XmlNode updatesNewNode = updatesNewDoc.SelectSingleNode ("updates");

            // Local children are paired with the server's by index, so the server manifest needs
            // at least as many children in the same order, each with an integer time attribute;
            // otherwise these reads throw.
            int len = updatesNode.ChildNodes.Count;

            // for each child node 
            for (int i = 0; i < len; i++)
            {
                int updatesTimestamp = Convert.ToInt32 (updatesNode.ChildNodes[i].Attributes["time"].Value);
                int updatesNewTimestamp = Convert.ToInt32 (updatesNewNode.ChildNodes[i].Attributes["time"].Value);

                switch(updatesNode.ChildNodes[i].Name)
                {
                case "assets":
                    RagdollGame.DebugSystem.LogController.LogDebug("Synchronize assets");
                    yield return StartCoroutine (SynchronizeAssets ());
                    break;
                default:
                    // continue skips the timestamp copy below, so sections with other names keep
                    // their local time.
                    continue;
                }

                // After SynchronizeAssets returns, the assets section records the server's time.
                updatesNode.ChildNodes[i].Attributes["time"].Value = updatesNewTimestamp.ToString ();
            }

            // Writing the merged manifest back means the next run compares against these times;
            // the server copy is then removed.
            updatesDoc.Save(updateFilePath);
            File.Delete (updateNewFilePath);

            RagdollGame.DebugSystem.LogController.LogDebug("Synchronize - finished.", _transform);
        }

        private IEnumerator SynchronizeAssets()
        {
            string filePath = _rootPath + _XMLFilePath;
            string newFilePath = _rootPath + _XMLNewFilePath;
            string fileURL = _serverPath + _XMLFilePath;
            string assetsPath = _rootPath + _assetsPath;
            string assetsURL = _serverPath + _assetsPath;
            
            RagdollGame.DebugSystem.LogController.LogDebug("SynchronizeAssets - started.", _transform);

            XmlDocument assetBundleDoc = new XmlDocument ();
            assetBundleDoc.XmlResolver = null;
            if (!File.Exists(filePath))
            {
                // On a first run the local list is empty, so IsChangeNode reports every server
                // entry as changed and all of them are downloaded.
                assetBundleDoc.LoadXml ("<assets></assets>");
            }
            else
            {
                assetBundleDoc.Load(filePath);
            }

            yield return  StartCoroutine (Download (fileURL, newFilePath));
            
            if (_isDownloadFailed)
            {
                yield break;
            }

            XmlDocument assetBundleNewDoc = new XmlDocument();
            assetBundleNewDoc.XmlResolver = null;
            assetBundleNewDoc.Load (newFilePath);

            XmlNode assetsNode = assetBundleDoc.SelectSingleNode("assets");
            XmlNode assetsNewNode = assetBundleNewDoc.SelectSingleNode ("assets");

            // First pass: a local file is deleted when the server lists no entry with its id at
            // the same or a later time. Local id 3 is removed if the server lacks id 3. Local id 3
            // at time 5 stays when the server has id 3 at time 7, and the second pass then
            // overwrites it.
            foreach (XmlNode asset in assetsNode.ChildNodes)
            {
                if (IsChangeNode (asset, assetsNewNode.ChildNodes))
                {
                    string assetName = asset.Attributes["src"].Value;
                    // An entry whose src resolves outside the assets folder is logged and its file
                    // left alone.
                    if (!IsInsideFolder (assetsPath, assetsPath + assetName))
                    {
                        RagdollGame.DebugSystem.LogController.LogError("Asset path outside of assets folder: " + assetName, _transform);
                        continue;
                    }
                    File.Delete (assetsPath + assetName);
                }
            }
            
            // Second pass: a server entry is fetched when no local entry has its id at the same or
            // a later time, which covers new ids and newer times.
            foreach (XmlNode assetNewNode in assetsNewNode.ChildNodes)
            {
                if (IsChangeNode (assetNewNode, assetsNode.ChildNodes))
                {
                    RagdollGame.DebugSystem.LogController.LogDebug("New asset with id " + assetNewNode.Attributes["id"].Value, _transform);
                    string assetName = assetNewNode.Attributes["src"].Value;
                    if (!IsInsideFolder (assetsPath, assetsPath + assetName))
                    {
                        RagdollGame.DebugSystem.LogController.LogError("Asset path outside of assets folder: " + assetName, _transform);
                        continue;
                    }
                    // Downloads run one after another; a failure sets the shared flag, but the
                    // loop carries on with the remaining entries.
                    yield return  StartCoroutine (Download (assetsURL + assetName, assetsPath + assetName));
                }
            }

            // The server manifest replaces the local one even for entries skipped above, so those
            // are not retried on the next run; after a failed download the local one stays, so the
            // next run downloads again.
            if (!_isDownloadFailed)
            {
                assetBundleNewDoc.Save(filePath);
            }
            File.Delete (newFilePath);

            RagdollGame.DebugSystem.LogController.LogDebug("SynchronizeAssets - finished.", _transform);

        }

        /// <summary>
        /// Fetches url and writes the response body to path, overwriting any existing file, unless
        /// the request fails.
        /// </summary>
        private IEnumerator Download(string url, string path)
        {
            RagdollGame.DebugSystem.LogController.LogDebug("Downloading from " + url + "\nto " +  path + " - started.", _transform);  
            
            _currentFileName = path;
            WWW www = new WWW(url);

            // Yielding the WWW suspends this coroutine until the request completes.
            yield return www;
            
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                // Bytes are written only when the request finishes without an error, so an error
                // response body is never saved as the file.
                File.WriteAllBytes(path, www.bytes);
            } else {
                RagdollGame.DebugSystem.LogController.LogError("Download failed: " + www.error, _transform);    
                // Nothing in this component clears the flag again, so one failure counts for every
                // later check in the run.
                _isDownloadFailed = true;
            }
            
            www.Dispose();

            RagdollGame.DebugSystem.LogController.LogDebug("Downloading - finished.", _transform);
            // Progress advances for failed downloads as well as successful ones.
            LoadingProgress += _loadingProgressStep;
        }

        /// <summary>
        /// Returns true when nodes holds no entry with selectedNode's id and a time at least as
        /// large; an empty list always counts as changed. Times are parsed with Convert.ToInt32,
        /// which throws on non-numeric text.
        /// </summary>
        private bool IsChangeNode(XmlNode selectedNode, XmlNodeList nodes)
        {
            if (nodes.Count == 0)
            {
                return true;
            }

            string idAttributeValue = selectedNode.Attributes["id"].Value;
            int timeAttributeValue = Convert.ToInt32(selectedNode.Attributes["time"].Value);
            foreach (XmlNode node in nodes)
            {
                string otherIdAttributeValue =  node.Attributes["id"].Value;
                int otherTimeAttributeValue = Convert.ToInt32(node.Attributes["time"].Value);
                if (idAttributeValue == otherIdAttributeValue && timeAttributeValue <= otherTimeAttributeValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both paths are resolved with Path.GetFullPath, so ../ segments are collapsed before the
        /// prefix test. The added trailing separator stops a sibling such as assetsX from matching
        /// assets, and the length test rejects the folder itself. For example, src ../update.xml
        /// resolves to the root folder and is rejected, while sub/a.bin passes.
        /// </summary>
        private bool IsInsideFolder(string folderPath, string filePath)
        {
            string fullFolder = Path.GetFullPath(folderPath);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            string fullFile = Path.GetFullPath(filePath);
            return fullFile.StartsWith(fullFolder, StringComparison.Ordinal) && fullFile.Length > fullFolder.Length;
        }

        private void CreateDirectories(List<string> directories)
        {
            foreach (var directoryPath in directories) {
                Directory.CreateDirectory(directoryPath);
            }
        }

    }
}

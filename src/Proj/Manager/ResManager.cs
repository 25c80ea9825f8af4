/*
 * Loads Unity assets either from Resources or from asset bundles under StreamingAssets, and reads
 * encrypted XML text through them. LoadXml calls LoadTxt, which calls LoadRes for a TextAsset,
 * decrypts it with SecurityHelper and parses it into one shared XmlDocument. Each parse replaces
 * that document's content, so a root from an earlier call belongs to a document that has since
 * been reloaded. Loaded bundles are cached by name. The main manifest is read once, from the first
 * successful bundle load, and reused to load and unload dependencies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;
using UnityEngine;
using Game.Base;

namespace Game.Proj.Manager
{
    public class ResManager
    {
        private static ResManager _instance = null;
        /// <summary>
        /// One document reused by every LoadXml call and exposed by GetXmlDocument.
        /// </summary>
        private XmlDocument m_xmlDocement;
        /// <summary>
        /// Read from the main bundle file on the first successful bundle load and then shared by
        /// every cached bundle for dependency lookups.
        /// </summary>
        private AssetBundleManifest m_abManifestMain;
        /// <summary>
        /// Cache of loaded bundles; entries are removed by UnLoadBunndle.
        /// </summary>
        private Dictionary<string, ResBunndle> m_assetBundles;

        public static ResManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ResManager();
            }
            return _instance;
        }

        public ResManager()
        {
            if (m_xmlDocement == null)
            {
                m_xmlDocement = new XmlDocument();
            }
            if (m_assetBundles == null)
            {
                m_assetBundles = new Dictionary<string, ResBunndle>();
            }
        }

        public XmlDocument GetXmlDocument()
        {
            return m_xmlDocement;
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="objName">物体名称</param>
        /// <param name="bunndleName">bundle名称</param>
        /// <returns></returns>
        public T LoadRes<T>(string objName, string bunndleName, int adDefine = 0) where T : UnityEngine.Object
        {
            T retObj = null;
            // A non-empty bundle name selects the bundle path, and an empty name selects
            // Resources.
            if (bunndleName.Length > 0)
            {
                ResBunndle abl = LoadBunndleFromStreamingAssets(bunndleName);
                if (abl == null)
                {
                    Debug.Log("ResManager 加载的bunndle:" + bunndleName + " 不存在");
                }
                if (abl.m_ab)
                {
                    // Only the file name without folders or extension is used as the asset name,
                    // e.g. "ui/Board.prefab" loads "Board" from the bundle.
                    string[] names = objName.Split('/');
                    string[] fileNames = names[names.Length - 1].Split('.');
                    retObj = abl.m_ab.LoadAsset<T>(fileNames[0]);
                    if (retObj == null)
                    {
                        Debug.Log("ResManager load resName:" + fileNames[0] + " is null");
                    }
                    
                }
            }
            else
            {
                // Resources keeps the folders but cuts at the first dot, e.g. "Config/menu.xml"
                // becomes "Config/menu".
                retObj = Resources.Load<T>(objName.Split('.')[0]);
            }
            return retObj;
        }   

        public XmlNode LoadXml(string fileName, string rootName, string bunndleName)
        {
            XmlNode root = null;
            // ".xml" is added only when it appears nowhere in the name; any position counts as
            // present.
            if (fileName.IndexOf(".xml") < 0)
            {
                fileName = fileName + ".xml";
            }
            string fileStr = LoadTxt(fileName, bunndleName);
            // LoadTxt returns an empty string when the asset is not found, which gives null.
            if(m_xmlDocement != null && fileStr.Length > 0)
            {
                // A malformed string makes XmlDocument.LoadXml throw XmlException.
                m_xmlDocement.LoadXml(fileStr);
                // The root name is used as an XPath relative to the document, so it matches only a
                // top element with that name; anything else gives null.
                root = m_xmlDocement.SelectSingleNode(rootName);
            }
            return root;
        }

        public string LoadTxt(string fileName, string bunndleName)
        {
            string result = "";
            TextAsset textAsset = LoadRes<TextAsset>(fileName, bunndleName);
            if(textAsset)
            {
                // If the asset is missing, the result stays an empty string and no decryption
                // runs.
                SecurityHelper.DecrypCode(textAsset.text, out result);
            }
            return result;
        }

        /// <summary>
        /// 加载Bunndle
        /// </summary>
        /// <param name="bunndleName"></param>
        /// <param name="loadDependences"></param>
        /// <returns></returns>
        public ResBunndle LoadBunndleFromStreamingAssets(string bunndleName, bool loadDependences = true)
        {
            if(m_assetBundles == null)
            {
                m_assetBundles = new Dictionary<string, ResBunndle>();
            }
            ResBunndle abl = null;
            // A cache hit skips the file load and goes straight to the dependency step.
            m_assetBundles.TryGetValue(bunndleName, out abl);
            if (abl == null)
            {
                abl = new ResBunndle();
                // The bundle file sits directly in the fixed Android folder under StreamingAssets.
                string filePath = GetBunndlePath();
                filePath += bunndleName;
                AssetBundle ab = AssetBundle.LoadFromFile(filePath);
                if(ab)
                {
                    Debug.Log("ResBunndle LoadFromFile:" + filePath + " true");
                    abl.m_ab = ab;
                    // The main bundle is unloaded with false right after reading, which keeps the
                    // manifest object usable while releasing the bundle.
                    if(m_abManifestMain == null)
                    {
                        AssetBundle abMain = AssetBundle.LoadFromFile(GetBunndleMainFile());
                        if (abMain)
                        {

                            AssetBundleManifest manifest = abMain.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                            if(manifest)
                            {
                                Debug.Log("ResBunndle abManifest: true");
                                m_abManifestMain = manifest;
                            }
                            else
                            {
                                Debug.Log("ResBunndle abManifest: false");
                            }
                            abMain.Unload(false);
                            abMain = null;
                        }
                    }
                    abl.m_abManifest = m_abManifestMain;
                    // Cached under the loaded bundle's own name.
                    m_assetBundles.Add(ab.name, abl);
                }
                else
                {
                    // On failure, the caller receives a ResBunndle with no bundle in it; it is not
                    // cached, so a later call tries the file again.
                    Debug.Log("ResBunndle LoadFromFile:" + filePath + " false");
                }
            }
            // Dependencies are loaded with loadDependences false because GetAllDependencies
            // already returns direct and indirect dependencies; recursing would repeat that work.
            if(loadDependences == true && abl != null && abl.m_abManifest != null)
            {
                string[] dependences = abl.m_abManifest.GetAllDependencies(bunndleName);
                for (int i = 0; i < dependences.Length; i++)
                {
                    ResBunndle dAbl = null;
                    m_assetBundles.TryGetValue(dependences[i], out dAbl);
                    Debug.Log("ResBunndle begin loadDependences:" + dependences[i] + " bunndle:" + dAbl);
                    if(dAbl == null)
                    {
                        LoadBunndleFromStreamingAssets(dependences[i], false);
                    }
                }
            }

            return abl;
        }

        /// <summary>
        /// 卸载Bunndle
        /// </summary>
        /// <param name="bunndleName"></param>
        /// <param name="unloadDependencies"></param>
        /// <param name="unloadAllObjects"></param>
        public void UnLoadBunndle(string bunndleName, bool unloadDependencies, bool unloadAllObjects)
        {
            if(m_assetBundles == null)
            {
                return;
            }
            ResBunndle abl;
            m_assetBundles.TryGetValue(bunndleName, out abl);
            if (abl != null)
            {
                // Unload(true) also destroys objects already loaded from the bundle, while false
                // leaves them alive.
                abl.m_ab.Unload(unloadAllObjects);
                abl.m_ab = null;
                if(unloadDependencies == true && abl.m_abManifest != null)
                {
                    string[] dependences = abl.m_abManifest.GetAllDependencies(bunndleName);
                    for (int i = 0; i < dependences.Length; i++)
                    {
                        // Each dependency is unloaded without recursion because the manifest list
                        // is already complete.
                        UnLoadBunndle(dependences[i], false, unloadAllObjects);
                    }
                }
                abl.m_abManifest = null;
                m_assetBundles.Remove(bunndleName);
            }
        }

        /// <summary>
        /// Frees Resources-loaded assets that nothing references; Unity does this asynchronously.
        /// </summary>
        public void UnloadUnUseRes()
        {
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// The bundle folder is fixed to the Android build output for every platform.
        /// </summary>
        public string GetBunndlePath()
        {
                return Application.streamingAssetsPath + "/" + "AB/Android/";
        }

        public string GetBunndleMainFile()
        {
                return Application.streamingAssetsPath + "/" + "AB/Android/Android";
        }
    }
}

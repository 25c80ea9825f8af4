/*
 * Pairs an AssetBundle with its AssetBundleManifest in two public fields, both null until
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Base;
using Game.Proj.Data;
namespace Game.Proj.Manager 
{
    public class ResBunndle
    {
        public AssetBundle m_ab = null;
        public AssetBundleManifest m_abManifest = null;
        public ResBunndle()
        {
            m_ab = null;
            m_abManifest = null;
        }
    }
}

namespace Game.Proj.Game
{
    /// <summary>
    /// Where ResManager.LoadRes takes an asset from (its adDefine argument).
    /// </summary>
    public enum AssetsType
    {
        assetbundle = 1,
    }
}

namespace Game.Proj.Game
{
    /// <summary>
    /// Palette picked by CommonHelper.GetTeamOrderColor's team argument.
    /// </summary>
    public enum ColorType
    {
        Team = 1,
    }
}

/*
 * Lists kinds of UI actions, with NoDefine as zero, the default for an unset value.
 */
namespace Game.Proj.UI
{
    public enum CommonEventEnum
    {
        NoDefine,
        Share,
        Rate,
        SoundOn,
        SoundOff,
        GameCenter,
        GameToMenu,
        MenuToStart,
        Buy,
        Restore,
        PlayRewardVideo, 
        CheckHint,
    }
}

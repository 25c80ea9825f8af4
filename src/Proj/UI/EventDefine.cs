/*
 * Numbers UI and game events in blocks of a hundred, each block grouping related events, with
 * NoEvent as zero.
 */
namespace Game.Proj.UI
{
    public enum EventDefine
    {
        NoEvent,
        
        EventCommon = 101,
        EventEdit,
        
        EventAsyncSceneBeforeUnload = 201,
        EventAsyncSceneAfterLoad,
        
        EventStartLeftMenu = 301,
        EventStartGameMenu,

        EventLevelGridRefresh = 501,
        EventLevelTimesStarRefresh,
        EventMenuLeftMenu,
        /// <summary>
        /// Jumps to 506, leaving 504 and 505 unused after EventMenuLeftMenu at 503.
        /// </summary>
        EventMenuRigthMenu = 506,
        
        EventShowOperLayer = 601,
        EventGridClick,
        EventGameReset,
        EventGameNext = 605,
        EventGameHint,
        EventGameShowHint,
        EventGameUndo,
        EventRefreshCoin,
        EventGameLoadMap,
        EventGameLast,
        EventRewardVideoOn,
        EventRollCamera,
        /// <summary>
        /// Jumps to 616, so 614 and 615 go unused after EventRollCamera at 613.
        /// </summary>
        EventEarnScore = 616,
        EventRoleKill,
        EventShowEndlessScore,
        EventLevelProgress,
        EventRoleArrive,
        EventInstallTime,
        EventShowAdHint,

        /// <summary>
        /// Sits at 998, so EventAnimationGroup takes 999.
        /// </summary>
        EventSlideToValue = 998,
        EventAnimationGroup,
    }
}

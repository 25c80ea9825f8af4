/*
 * Declares the enums the game shares across several namespaces: map loading modes, menu and star
 * styles, animation groups, UI and app kinds, chapter unlock and scoring rules, per-game grid and
 * board piece types, and the steps of a level's play flow. LevelType and ScoreType together decide
 * what GameSaveDataManager stores for each chapter. A chapter's LevelType picks the branch in
 * doLevelPassDetail, and ScoreType then picks which per-level fields get merged and written.
 */
using UnityEngine;
using Game.Proj.Manager;
using Game.Base;
namespace Game.Proj.Manager
{
	public enum MapLoadType
	{
		NoLoad = 0,
		Prefabe =1,
		MapInfoXml =2,
	}
}
namespace Game.Proj
{
	public enum MenuLevelGridStyle
	{
		BackColor = 0,
		TitleColor =1,
    };
	  public enum MenuChapterStyle
	{
		BackColor = 0,
		TitleColor =1,
		BackTitleColor =2,
    };
	public enum TimeStarStyle
	{
		BackColor = 0,
		TitleColor =1,
		BackTitleColor =2,
    };
}
namespace Game.Proj.UI
{
	//动画集合对象，根据组名进行动画
	public enum AnimationGroup
	{
		StartEnter = 0,
		MenuEnter =1,
		GameEnter =2,
		GameOver =3,
		GameWin =4,
	
	};
 
}
namespace Game.Proj.Data
{
	public enum UIUseType
	{
		UIEndless = 0,
		UILevel =1,
        UITimesAndStar =2,
        UILevelTwo = 3,


	};

    public enum AppType
    {
        Total = 0,
        Math24 = 1,
        think = 2,
		TT =3,
        App = 4,
    };
  /// <summary>
  /// How a chapter's levels unlock and what best value is stored: a score for Endless, a level
  /// number for the others.
  /// </summary>
  public enum LevelType
    {
        /// <summary>
        /// Numbering starts at 1, so an unset field (0) matches no member; doLevelPassDetail then
        /// takes no branch and saves nothing.
        /// </summary>
        Endless = 1,
        MaxLevel = 2,
        /// <summary>
        /// For this type getMaxPassLevel returns the chapter's level count. Passes for this type
        /// and for CanSkipLevel are counted from per-level records.
        /// </summary>
        AllOpenLevel = 3,
        CanSkipLevel = 4,
    }
    /// <summary>
    /// What is kept per level: nothing, a pass mark, stars, or stars plus best time.
    /// </summary>
    public enum ScoreType
    {
        /// <summary>
        /// Only MaxLevel chapters branch on score type; with NoUse they store the highest level and
        /// write no detail file.
        /// </summary>
        NoUse = 0,
        /// <summary>
        /// Each pass sets the level's star to 1 and rewrites the detail file, so isLevelPass sees
        /// the level as done.
        /// </summary>
        OnOff = 1,
        Star = 2,
        /// <summary>
        /// A lower time replaces the stored one, and a stored time of 0 is always replaced. A
        /// higher star count replaces the stored one.
        /// </summary>
        TimesAndStar = 3,
    }
}

namespace Game.Proj.Game
{
	public enum GridTypeArea
	{
		OneArea = 0,
		MaskArea =1,
		
	};
	public enum BoardTypeArea
	{
		BoardDotArea = 0,
		BoardMaskArea =1,
		LineMask_none =2,
		
	};

	public enum GridTypeLine
	{
		OneLine = 0,
		ArrowLine =1,
		TwoLine =2,
		XLine =3,

    };
	public enum BoardTypeLine
	{
		BoardOneLine = 0,
		BoardXXLine =1,
    };

        public enum GridType10202
        {
			RotaFK = 0,
            RotaTripLT = 1,
            RotaTripRT = 2,
            RotaTripLB = 3,
            RotaTripRB =4,
           
        };
        public enum GridType10212
        {
            FKPingTu = 0,
            SixPingTu = 1,
        };
		public enum BoardType10212
		{
			BoardFPingTu = 0,
            BoardSixPingTu = 1,
		}
		public enum BoardType10202
		{
			BoardRotatePingTu = 0,
		}
		public enum GridType10208
        {
            /// <summary>
            /// Starts at 1, so a zeroed field of this type names no member.
            /// </summary>
            Sight = 1,
            Bend = 2,
            Heard = 3,
            End = 4,
            Three = 5,
            Cross = 6,
            TBend = 7,
        }
		public enum BoardType10208
		{
			BoardPipe = 0,
		}
		
		public enum GridType10209
        {
            HRTwoRow = 1,
            HRThreeRow = 2,
            HRTwoCol = 3,
            HRThreeCol = 4,
            HRRunRow = 5,
            HRRunCol = 6,
            HRFourRow = 7,
            HRFourCol = 8,
            HRHintBegin = 9,
            HRHintTarget = 10,
        }

        public enum BoardType10209
        {
            BoardHRunGo = 0,

        }

		public enum GridType10210
        {
            /// <summary>
            /// Each DotHeader value equals its digit, 1 to 9, and Block follows at 10.
            /// </summary>
            DotHeader1 = 1,
            DotHeader2 = 2,
            DotHeader3 = 3,
            DotHeader4 = 4,
            DotHeader5 = 5,
            DotHeader6 = 6,
            DotHeader7 = 7,
            DotHeader8 = 8,
            DotHeader9 = 9,
            Block = 10,
            Header = 11,
            NumHeader = 12,
            NumTenHeader =13,
        }

      
		public enum BoardType10210
		{
			BoardDotLine = 0,
			BoardLines =1,
			BoardTenLines =2,
			BoardNumLines =3,
			
		}

        public enum GridType10211
        {
            /// <summary>
            /// NoType is 0, the default value of any unset field of this type.
            /// </summary>
            NoType = 0,

            PMSight = 1,
            PMBend = 2,
            PMHeard = 3,
            PMBlock = 4,
            PMEnd = 5,

            PSSight = 6,
			PSBend = 7,

            RollBall = 8,

            AnswerSight = 9,
            AnswerBend = 10,

            AnswerHeader = 11,
        }
		//管道移动棋盘
		public enum BoardType10211
		{
			BoardPipeMove = 0,
		}

		/// <summary>
		/// Steps of a level's play flow, numbered from 0 in declaration order; eTranLevelPass is 106,
		/// the tag Game10103 passes to DelayEnd.
		/// </summary>
		public enum GameTranLayerState
        {
            eTranEnter = 0,

            eTranTimeWait,

            eTranPlay,

			eTranPrepareSubject,

            eTranWaiteRemenber,
            eTranWaiteAnswer,

            eTranePlayEnd,

            eTranGameOver,
            eTranGameLevelPass,
            eTranGameScore,

            eTranGameWaitChange,

            eTranMap,
            /// <summary>
            /// Implicit values count up from eTranEnter, so eTranGameLose is 12. Inserting a member
            /// above it shifts the later implicit values, while eTranLevelPass stays 106.
            /// </summary>
            eTranGameLose,
            eTranLevelPass = 106,
        }
}

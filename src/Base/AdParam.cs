/*
 * Defines a four-member enum with explicit values 0 to 3; the existing comments tie the first two
 * to game over by failure or by a win.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.Data;
using Game.Proj.UI;
using Game.Proj.Game;

namespace Game.Base
{ 
	 public enum AdParam
    {
        eGameAdFail =0,//gameover flalse
        eGameAdWin =1,//gameover win
		eGameAdShowVideo =2,
		eGameAdPause =3,
    }
}

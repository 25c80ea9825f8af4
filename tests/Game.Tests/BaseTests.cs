using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Game.Base;
using Game.Proj.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BaseTests
    {
        [Fact]
        public void EventCenterAddsBroadcastsAndRemovesByCode()
        {
            List<string> heard = new List<string>();
            CallBack<int, string> two = (n, s) => heard.Add(n + s);
            CallBack none = () => heard.Add("none");
            EventCenter.AddListener(70001, two);
            EventCenter.AddListener(70002, none);
            EventCenter.Broadcast(70001, 5, "x");
            EventCenter.Broadcast(70002);
            EventCenter.Broadcast(70003);
            EventCenter.RemoveListener(70001, two);
            EventCenter.Broadcast(70001, 6, "y");
            Assert.Equal(new[] { "5x", "none" }, heard);
        }

        [Fact]
        public void EventCenterRefusesAnotherDelegateTypeOnOneCode()
        {
            CallBack<int> one = n => { };
            EventCenter.AddListener(70010, one);
            Assert.ThrowsAny<Exception>(() => EventCenter.AddListener<string>(70010, s => { }));
            Assert.ThrowsAny<Exception>(() => EventCenter.Broadcast(70010, "wrong"));
            EventCenter.RemoveListener(70010, one);
            Assert.ThrowsAny<Exception>(() => EventCenter.RemoveListener(70010, one));
        }

        [Fact]
        public void BinarySaveFileReadsBackOnlyTheCallersTypes()
        {
            string path = Path.Combine(Path.GetTempPath(), "SaveDetail" + Guid.NewGuid().ToString("N") + ".txt");
            GameSaveDataManager.DetailData level = new GameSaveDataManager.DetailData();
            level.levelId = 3;
            level.star = 2;
            DataSaverHelper.ObjectSaveToTxt(new Dictionary<int, List<GameSaveDataManager.DetailData>> { { 1201, new List<GameSaveDataManager.DetailData> { level } } }, path);
            var read = (Dictionary<int, List<GameSaveDataManager.DetailData>>)DataSaverHelper.TxtReadToObject(path, typeof(GameSaveDataManager.DetailData));
            Assert.Equal(2, read[1201][0].star);
            DataSaverHelper.ObjectSaveToTxt(new System.Collections.Hashtable { { "levelId", 3 } }, path);
            Assert.Throws<SerializationException>(() => DataSaverHelper.TxtReadToObject(path, typeof(GameSaveDataManager.DetailData)));
            File.Delete(path);
        }

        [Fact]
        public void InputControllerTurnsTheMouseIntoPressDragAndRelease()
        {
            InputController input = new GameObject("Input").AddComponent<InputController>();
            List<string> seen = new List<string>();
            input.pressed += p => seen.Add("press " + p.currentPosition + " over UI " + p.startedOverUI);
            input.dragged += p => seen.Add("drag " + p.currentPosition);
            input.released += p => seen.Add("release " + p.currentPosition + " button " + ((MouseButtonInfo)p).mouseButtonId);
            EngineHost.SetMouse(true, new Vector2(100, 200)); EngineHost.Step();
            EngineHost.Step();
            EngineHost.SetMouse(true, new Vector2(102, 200)); EngineHost.Step();
            EngineHost.SetMouse(true, new Vector2(112, 200)); EngineHost.Step();
            EngineHost.SetMouse(false, new Vector2(112, 210)); EngineHost.Step();
            Assert.Equal(new[]
            {
                "press (100.0, 200.0) over UI False",
                "drag (102.0, 200.0)",
                "drag (112.0, 200.0)",
                "release (112.0, 210.0) button 0",
            }, seen);
        }
    }
}

/*
 * Sends named events through Unity Analytics. Each Report method builds a dictionary of labelled
 * values from its arguments and passes it to SendEvent, which reports it under the enum member's
 * name; SendSimpleData wraps one label and value, and SendSimpleEvent sends a name with no
 * payload. Elapsed times are whole seconds between a caller-supplied start and DateTime.Now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace GarvaRio
{
    public class CustomAnalytics
    {
        /// <summary>
        /// Each member's name is the event name sent, so renaming a member changes what gets
        /// reported.
        /// </summary>
        public enum Event
        {
            SceneLoaded,
            Startup,
            DeviceInfo,
            StoryMissionStarted,
            StoryMissionQuit,
            StoryMissionCompleted,
            GamePlayStarted,
            CustomGameCompleted,
            StoryMissionDeath,
            CustomGameDeath,
            StoryProgressReset,
            ViewedSettings,
            ViewedHelp,
            ExternalLink,
            UnlockedLocale,
            UnlockedCharacter,
            CompletedMission,
            UnlockedEverything,
            CaptureSuccess,
            CaptureQuit,
            BuilderStartCreatingNewGame,
            BuilderEditExistingGame,
            BuilderPublishGame,
            BuilderPublishGameWarningViewed,
            BuilderAdminFeedbackViewed,
            ArcadeDownloadOwnGame,
            ArcadeFavoriteGame,
            ArcadePlayGame,
            ArcadeSearch,
            ArcadeTabSelected,
		}

        public static void ReportOnDevice()
        {
            var data = new Dictionary<string, object>
            {
                {"Device Model", SystemInfo.deviceModel},
                {"Device Name", SystemInfo.deviceName},
                {"Device Type", SystemInfo.deviceType.ToString()},
                {"Platform", Application.platform.ToString()},
                {"Device Memory", SystemInfo.systemMemorySize},
                {"Graphics Memory", SystemInfo.graphicsMemorySize},
                {"Graphics Device Name", SystemInfo.graphicsDeviceName},
                {"Draw Call Instancing Support", SystemInfo.supportsInstancing},
                {"Shader API Level", SystemInfo.graphicsShaderLevel},
                {"Network connectivity", Application.internetReachability.ToString()},
            };
            SendEvent(Event.DeviceInfo, data);
        }

        public static void ReportStoryGameStarted(Game game)
        {
            var payload = new Dictionary<string, object>
            {
                {"Game Title", game.title},
                {"Locale", game.locale.ToString()},
                {"Hero Choice", game.heroChoice.ToString()}
            };
            SendEvent(Event.StoryMissionStarted, payload);
        }

        /// <summary>
        /// The caller picks the event; the payload keys match ReportPlayerDeath's, including the
        /// playtime label.
        /// </summary>
        public static void ReportStoryGameEnded(Event e, Game game, DateTime timeStarted, float coinRatio)   
        {
            // Playtime is truncated to whole seconds: a start 95.7 seconds ago reports 95.
            var payload = new Dictionary<string, object>
            {
                {"Game Title", game.title},
                {"Locale", game.locale.ToString()},
                {"Hero Choice", game.heroChoice.ToString()},
                {"Coin Collection %", coinRatio},
                {"Total Playtime Until Death", (int)(DateTime.Now - timeStarted).TotalSeconds},
            };
            SendEvent(e, payload);
        }

        public static void ReportPlayerDeath(Game game, DateTime timeStarted, float coinRatio)   
        {
            var payload = new Dictionary<string, object>
            {
                {"Game Title", game.title},
                {"Locale", game.locale.ToString()},
                {"Hero Choice", game.heroChoice.ToString()},
                {"Coin Collection %", coinRatio},
                {"Total Playtime Until Death", (int)(DateTime.Now - timeStarted).TotalSeconds},
            };
            // Story games report StoryMissionDeath and every other game CustomGameDeath.
            Event e = game.isStoryGame ? Event.StoryMissionDeath : Event.CustomGameDeath;
            SendEvent(e, payload);
        }

        public static void ReportArcadeTabPressed(ArcadeTab tab)
        {
            // Sends the tab's enum name as the value.
            SendSimpleData(Event.ArcadeTabSelected, "Tab Name", tab.ToString());
        }

        /// <summary>
        /// blocksCaptured defaults to 0 when the caller passes no count.
        /// </summary>
        public static void ReportCaptureFinish(Event e, DateTime timeOpened, int blocksCaptured = 0)
        {
            var data = new Dictionary<string, object>
            {
                {"Time Spent Capturing", (int)(DateTime.Now - timeOpened).TotalSeconds},
                {"Blocks Captured", blocksCaptured},
            };
            SendEvent(e, data);
        }

        public static void SendSimpleData(Event e, string label, object data)
        {
            var d = new Dictionary<string, object>
            {
                {label , data},
            };
            SendEvent(e, d);
        }
        
        public static void SendSimpleEvent(Event e)
        {
            Analytics.CustomEvent(e.ToString());
        }

        /// <summary>
        /// Every payload-carrying report in this class goes through here.
        /// </summary>
        public static void SendEvent(Event e, Dictionary<string, object> payload)
        {
            Analytics.CustomEvent(e.ToString(), payload);
        }
    }
}

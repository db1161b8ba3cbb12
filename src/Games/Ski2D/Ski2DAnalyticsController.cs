/*
 * Feeds game-specific data into the shared analytics base. It attaches wallet, game-save and
 * statistics values to outgoing events and logs launch, gameplay start, gameplay end and
 * window-close events. InitAnalytics subscribes to the window-close event and DestroyAnalytics
 * unsubscribes, so the two need to stay paired to avoid a handler being left attached.
 */
using System.Collections.Generic;
using UnityEngine;
using H.Common;
using H.Common.Analytics;
using H.Framework.PlayerSave;
using H.Games.Ski2D.Gameconfig;

namespace H.Games.Ski2D
{
    public class Ski2DAnalyticsController : BaseAnalyticsController
    {
        void Awake()
        {
            CheckForOtherInstances<Ski2DAnalyticsController>();
        }

        protected override void InitAnalytics()
        {
            base.InitAnalytics();

            HCommon.Windows.OnWindowsClose += OnWindowClose;
        }

        protected override void DestroyAnalytics()
        {
            base.DestroyAnalytics();

            HCommon.Windows.OnWindowsClose -= OnWindowClose;
        }

        protected override void AddParameters( ref Dictionary<string, object> customParams )
        {
            PlayerGameWalletSave gameWalletSave = HCommon.Save.GetGameWallet();
            Ski2DSaveData ski2DSave = HCommon.Save.GetGameSave<Ski2DSaveData>();
            StatisticsSaveData statisticsSave = HCommon.Save.GetGameStatisticsSaveData();

            // Chips
            customParams.Add( AnalyticsConst.PARAM_CHIPS , (int)gameWalletSave.GameCurrency );

            // Games
            customParams.Add( AnalyticsConst.PARAM_GAMES , (int)ski2DSave.GetGamesPlayed() );

            // Best score
            customParams.Add( AnalyticsConst.PARAM_BEST_SCORE , (int)ski2DSave.GetBestScore() );

            // Statistics
            foreach ( KeyValuePair<string , object> stat in statisticsSave.BuildParametersDictionary() )
            {
                // Dictionary.Add throws on a duplicate key, so a statistics key equal to a key
                // already in the dictionary would fail here.
                customParams.Add( stat.Key , stat.Value );
            }
        }

        protected override void OnGameplayStart()
        {
            base.OnGameplayStart();

            Ski2DSaveData ski2DSave = HCommon.Save.GetGameSave<Ski2DSaveData>();

            // Without a game save nothing is counted or logged, though the base start handling has
            // already run by this point.
            if( ski2DSave == null )
            {
                return;
            }

            // The game is recorded in the save before the start event is sent.
            ski2DSave.AddGamesPlayed( true );
            LogGameplayStartEvent();
        }

        void LogGameplayStartEvent()
        {
            // Each start event carries a fixed value of 1.
            HCommon.Analytics.LogCustomEvent( AnalyticsEventConst.GAME_STARTED , AnalyticsConst.VALUE_GAMEPLAY , new Dictionary<string , object>() { { AnalyticsConst.PARAM_VALUE , 1 } } );
        }

        protected override void OnGameplayEnd()
        {
            PlayerGameWalletSave gameWalletSave = HCommon.Save.GetGameWallet();

            if( gameWalletSave == null )
            {
                return;
            }

            // The end event's value is the currency gained since gameplay started, and nothing is
            // logged when no wallet save exists.
            HCommon.Analytics.LogCustomEvent( AnalyticsEventConst.GAME_FINISHED , AnalyticsConst.VALUE_GAMEPLAY , new Dictionary<string , object>() { { AnalyticsConst.PARAM_VALUE , gameWalletSave.GetCurrencySinceGameplayStart() } } );
        }

        protected override void OnAppStart()
        {
            base.OnAppStart();

            StatisticsSaveData statisticsSave = HCommon.Save.GetGameStatisticsSaveData();

            // The launch event is only logged when statistics save data exists.
            if( statisticsSave == null )
            {
                return;
            }

            Dictionary<string , object> customParams = new Dictionary<string , object>() { 
                { AnalyticsConst.PARAM_FIRST, AnalyticsConst.VALUE_LAUNCH },
                { AnalyticsConst.PARAM_VALUE, 1 },
            };

            LogCustomEvent( AnalyticsEventConst.LAUNCH_OPENED , customParams );
        }

        private void OnWindowClose()
        {
            // Sent with no extra parameters each time a window closes.
            HCommon.Analytics.LogCustomEvent( AnalyticsEventConst.BACK_OPENED , AnalyticsConst.VALUE_LAUNCH );
        }
    }
}

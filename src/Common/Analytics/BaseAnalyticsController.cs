using System.Collections;
using System.Collections.Generic;
using H.Common.Analytics;
using H.Framework;
using H.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace H.Common.Analytics
{
    
    /// <summary>
    /// Base for analytics components: it subscribes to app and game events, adds common parameters
    /// to every event, and counts taps.
    /// </summary>
    public class BaseAnalyticsController : MonoBehaviour
    {
        protected bool eventSubscribed;
        protected bool isInGameplay;

         private bool isQuitting;

        /// <summary>
        /// Destroys this object when more than one instance of T exists in the scene. Every
        /// instance runs this check; the first one found stays, so exactly one copy is kept.
        /// </summary>
        protected void CheckForOtherInstances<T>() where T : MonoBehaviour
        {
            T[] instances = FindObjectsOfType<T>();
            if (instances.Length > 1 && instances[0] != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Log specified custom event with given params.
        /// </summary>
        /// <param name="eventName"> event name </param>
        /// <param name="customParams"> custom parameters to event </param>
        protected void LogCustomEvent(string eventName, Dictionary<string, object> customParams)
        {
            // A null dictionary is replaced so the steps below can always add to it.
            if (customParams == null)
            {
                customParams = new Dictionary<string, object>();
            }
            // Base parameters go in before the subclass ones, so a subclass that adds a key
            // already present makes Dictionary.Add throw.
            AddBaseParameters(ref customParams);
            AddParameters(ref customParams);
            HFramework.Analytics.LogCustomEvent(eventName, customParams);
        }
    
        /// <summary>
        /// Adding data parameteres which are common to custom events for every game.
        /// </summary>
        /// <param name="customParams"> parameters to which base parameters should be added </param>
        protected void AddBaseParameters(ref Dictionary<string, object> customParams)
        {
            // The sku is lower-cased; during gameplay the current game's name is used instead of
            // the app sku.
            string sku = HCommon.Config.GetAnalyticsConfig().HbiConfig.Sku.ToLower();
            sku = isInGameplay ? HCommon.Config.GetGameConfig().GameName.ToLower() : sku;
            
            // Add throws on a duplicate key, so callers must not pass sku, id, online or hub
            // themselves.
            customParams.Add(AnalyticsConst.PARAM_SKU, sku);
            customParams.Add(AnalyticsConst.PARAM_ID, HInternal.Save.UID);
            customParams.Add(AnalyticsConst.PARAM_ONLINE, Application.internetReachability != NetworkReachability.NotReachable);
        
            bool hubFlag = false;
            customParams.Add(AnalyticsConst.PARAM_HUB_FLAG, hubFlag);

            // When there is no profile save, only the base keys are sent. Profile keys that clash
            // with keys already added make Add throw.
            StatisticsSaveData profileSave = HInternal.Save.GetProfileStatisticsSave();
        
            if (profileSave == null || profileSave.eventParams == null)
            {
                return;
            }
        
            foreach (var param in profileSave.BuildParametersDictionary())
            {
                customParams.Add(param.Key, param.Value);
            }
        }

        /// <summary>
        /// Adding parameteres which are event (in game) specific. To be overriden in subclasses.
        /// </summary>
        /// <param name="customParams"> parameters to which base parameters should be added </param>
        protected virtual void AddParameters(ref Dictionary<string,object> customParams)
        {
    
        }

        /// <summary>
        /// Subscribing to all the events required for logging analytics data. To be overriden in subclasses.
        /// </summary>
        protected virtual void InitAnalytics()
        {
            // Subscribes to the app and game events. Each subscription here must have a matching
            // removal in DestroyAnalytics, or handlers stay attached to the static hubs after this
            // object is gone.
            HCommon.Analytics.OnLogCustomEvent += LogCustomEvent;
            HCommon.Game.OnGamePaused += OnGamePaused;
            HCommon.Game.OnGameEnded += OnGameEnded;
            HCommon.Game.OnGameStarted += OnGameStarted;
            HCommon.Game.OnGameplayStart += OnGameplayStart;
            HCommon.Game.OnGameplayEnd += OnGameplayEnd;
            HCommon.App.OnAppStart += OnAppStart;
            HCommon.App.OnAppEnd += OnAppEnd;
            HCommon.Game.OnSignIn += OnSignIn;
       
            eventSubscribed = true;
        }

        /// <summary>
        /// Unsubscribing from all the events in which analytics was subscribing.  To be overriden in subclasses.
        /// </summary>
        protected virtual void DestroyAnalytics()
        {
            HCommon.Analytics.OnLogCustomEvent -= LogCustomEvent;
            HCommon.Game.OnGamePaused -= OnGamePaused;
            HCommon.Game.OnGameEnded -= OnGameEnded;
            HCommon.Game.OnGameStarted -= OnGameStarted;
            HCommon.Game.OnGameplayStart -= OnGameplayStart;
            HCommon.Game.OnGameplayEnd -= OnGameplayEnd;
            HCommon.App.OnAppStart -= OnAppStart;
            HCommon.App.OnAppEnd -= OnAppEnd;
            HCommon.Game.OnSignIn -= OnSignIn;
        
            eventSubscribed = false;
        }

        /// <summary>
        /// Method called when game is paused/resumed. To be overriden in subclasses.
        /// </summary>
        /// <param name="isPaused"> true if game is paused </param>
        /// <param name="focusLost"> true if paused/resumed because of application focus change </param>
        protected virtual void OnGamePaused(bool isPaused, bool focusLost)
        {
            Dictionary<string,object> dict = new Dictionary<string, object>();
            if (focusLost)
            {
                if (isPaused)
                {
                    PushFocusEvent(AnalyticsEventConst.FOCUS_LOST, dict);
                }
                else
                {
                    PushFocusEvent(AnalyticsEventConst.FOCUS_RESUMED, dict);
                }
            }
            else
            {
                if (isPaused)
                {
                    PushFocusEvent(AnalyticsEventConst.GAME_PAUSED, dict);
                }
                else
                {
                    PushFocusEvent(AnalyticsEventConst.GAME_RESUME, dict);
                }
            }
        }

        private void PushFocusEvent(string eventName, Dictionary<string,object> dict)
        {
            dict.Add(AnalyticsConst.PARAM_FIRST, AnalyticsConst.VALUE_GAMEPLAY);
            // The score is cast to int, which drops any fraction.
            dict.Add(AnalyticsConst.PARAM_VALUE, (int) HCommon.GameplayInterface.GetScore());
            
            LogCustomEvent(eventName, dict);
        }

        private void OnSignIn()
        {
            Dictionary<string,object> dict = new Dictionary<string, object>();
            
            dict.Add(AnalyticsConst.PARAM_FIRST, AnalyticsConst.VALUE_LAUNCH);
            dict.Add(AnalyticsConst.PARAM_VALUE, 1);
            
            LogCustomEvent(AnalyticsEventConst.LAUNCH, dict);
        }
    
        /// <summary>
        /// Method called when main screen is loaded. To be overriden in subclasses.
        /// </summary>
        protected virtual void OnAppStart()
        {
            var profileSave = HInternal.Save.GetProfileStatisticsSave();
            profileSave.Sessions++;
            profileSave.SaveLocally();
        }

        /// <summary>
        /// Method called when on application exit. To be overriden in subclasses.
        /// </summary>
        protected virtual void OnAppEnd()
        {
            
        }

        /// <summary>
        /// Method called when on gameplay end. To be overriden in subclasses.
        /// </summary>
        protected virtual void OnGameplayEnd()
        {
            
        }

        /// <summary>
        /// Method called when on game complete. To be overriden in subclasses.
        /// </summary>
        protected virtual void OnGameEnded()
        {
            isInGameplay = false;
            HCommon.Analytics.LogCustomEvent(AnalyticsEventConst.GAME_EXITED, AnalyticsConst.VALUE_GAMEPLAY);
        }
    
        /// <summary>
        /// Method called when when gameplay starts like like click on play button. To be overriden in subclasses.
        /// </summary>
        protected virtual void OnGameStarted()
        {
            isInGameplay = true;
        }

        /// <summary>
        /// Method called when when gameplay entres move mode like click on play button. To be overriden in subclasses.
        /// </summary>
        protected virtual void OnGameplayStart()
        {
            var wallet = HCommon.Save.GetGameWallet();
            
            if (wallet == null)
            {
                return;
            }
            
            wallet.ResetCurrencyOnGameplayStart();
        }

        /// <summary>
        /// Unity also calls this on launch, but the eventSubscribed check skips that call until
        /// InitAnalytics has run.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus && eventSubscribed)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                
                dict.Add(AnalyticsConst.PARAM_FIRST, AnalyticsConst.VALUE_LAUNCH);
            
                LogCustomEvent(AnalyticsEventConst.RESUME, dict);
            }
        }

        private static Dictionary<string, object> BuildEventParamsScore()
        {
            return new Dictionary<string, object>()
            {
                {AnalyticsConst.PARAM_FIRST, AnalyticsConst.VALUE_GAMEPLAY},
                {AnalyticsConst.PARAM_VALUE, (int) HCommon.GameplayInterface.GetScore()}
            };
        }

        private void Start()
        {
            StartCoroutine(InitAnalyticsController());
        }

        /// <summary>
        /// Setting up this object and preparing analytics for logging
        /// </summary>
        private IEnumerator InitAnalyticsController()
        {
            //adding this object for initialization delay for common scripts.
            yield return new WaitForEndOfFrame();
            InitAnalytics();
        }

        private void Update()
        {
            CountTouches();
        }

        private void CountTouches()
        {
            // Counts only the first touch in its Began phase, so taps with other fingers are not
            // counted. Each tap is saved locally right away.
            if (Input.touchCount > 0 && Input.touches[0].phase==TouchPhase.Began)
            {
                StatisticsSaveData gameSave = HCommon.Save.GetGameStatisticsSaveData();

                if (gameSave == null)
                {
                    return;
                }
                
                gameSave.IncrementEventParam(AnalyticsConst.PARAM_TAPS);
                gameSave.SaveLocally();
            }
        }


        /// <summary>
        /// Unity destroys objects while the app quits; this flag makes OnDestroy skip unsubscribing
        /// then.
        /// </summary>
        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            if (isQuitting)
            {
                return;
            }
            
            DestroyAnalytics();
        }
    }
}

/*
 * Keeps analytics statistics for the save: a session count, an ID type and a list of named event
 * parameters. Parameters are name/value pairs kept unique by name, and each add or increment
 * writes the save locally at once. BuildParametersDictionary flattens the ID type and the
 * parameters into one dictionary. MergeSave reconciles this save with another copy, keeping the
 * higher session count and preferring the Facebook ID type.
 */
using System;
using System.Collections.Generic;
using H.Common.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace H.Common {
    [Serializable]
    public struct StatisticsEventParam {
        [SerializeField] public string paramName;
        [SerializeField] public object paramValue;

        public StatisticsEventParam(string name, object value) {
            paramName = name;
            paramValue = value;
        }
    }

    public class StatisticsSaveData : AbstractSaveData {
        [SerializeField] private int sessions;

        private string idType = String.Empty;

        internal List<StatisticsEventParam> eventParams = new List<StatisticsEventParam>();

        public string IDType {
            get => idType;
            set => idType = value;
        }

        public int Sessions {
            get => sessions;
            set => sessions = value;
        }

        [SerializeField] private bool isGame;

        public void AddEventParam(string paramName, object paramValue) {
            var paramIndex = IndexOfEventParam(paramName);
            if (paramIndex != -1) {
                // The whole entry is replaced because list elements are struct copies; assigning
                // paramValue on eventParams[paramIndex] would not compile.
                eventParams[paramIndex] = new StatisticsEventParam(paramName, paramValue);
            }
            else {
                eventParams.Add(new StatisticsEventParam(paramName, paramValue));
            }
            SaveLocally();
        }

        public void IncrementEventParam(string paramName) {
            var paramIndex = IndexOfEventParam(paramName);
            if (paramIndex != -1) {
                // The stored value must be a boxed int, otherwise the cast throws; a missing name
                // starts at 1, so two calls on a new name give 1 and then 2.
                eventParams[paramIndex] = new StatisticsEventParam(paramName, ((int) eventParams[paramIndex].paramValue) + 1);
            }
            else {
                eventParams.Add(new StatisticsEventParam(paramName, 1));
            }
            SaveLocally();
        }

        public object GetParamIfExist(string paramName) {
            var paramIndex = IndexOfEventParam(paramName);
            // Returns null both for a missing name and for a name stored with a null value.
            return paramIndex != -1 ? eventParams[paramIndex].paramValue : null;
        }

        private int IndexOfEventParam(string paramName) {
            for (int i = 0; i < eventParams.Count; i++) {
                if (eventParams[i].paramName == paramName) {
                    return i;
                }
            }

            return -1;
        }

        public override bool IsLocal => false;

        public Dictionary<string, object> BuildParametersDictionary() {
            var parametersDictionary = new Dictionary<string, object>();

            // A null or empty ID type is left out of the dictionary.
            if (idType != null && idType != string.Empty) {
                parametersDictionary.Add(AnalyticsConst.PARAM_ID_TYPE, idType);
            }
            
            foreach (var param in eventParams) {
                parametersDictionary.Add(param.paramName, param.paramValue);
            }

            return parametersDictionary;
        }

        public bool IsGame {
            get => isGame;
            set => isGame = value;
        }

        public override void MergeSave(AbstractSaveData mergeWith) {
            var statisticsSave = mergeWith as StatisticsSaveData;

            // For example, 12 local sessions merged with 9 keep 12.
            sessions = (sessions >= statisticsSave.Sessions ? sessions : statisticsSave.Sessions);

            // A Facebook ID type here is never replaced. Otherwise the other save's Facebook type
            // wins. Failing that, and unless this save is online, the other save's type is taken
            // whenever it is not offline. So local offline and other online gives online, while
            // local online and other offline stays online.
            if (idType != AnalyticsConst.VALUE_FACEBOOK_ID) {
                idType = statisticsSave.IDType == AnalyticsConst.VALUE_FACEBOOK_ID
                    ? AnalyticsConst.VALUE_FACEBOOK_ID : idType;

                if (idType != AnalyticsConst.VALUE_ONLINE_ID) {
                    idType = statisticsSave.IDType != AnalyticsConst.VALUE_OFFLINE_ID
                        ? statisticsSave.IDType : idType;
                }
            }
        }

        public override void SaveLocally() {
            HCommon.Save.SaveStatistics(this, true);
        }
    }
}

/*
 * Initialises DOTween on Start. Once sign-in completes, it subscribes PrepareWalletSave to
 * scene-load events, and OnDestroy removes that handler only if it was added and the app is not
 * quitting.
 */
using DG.Tweening;
using H.Common;
using H.Framework;
using UnityEngine;

namespace H.Internal.Hub
{
    public class HubController : MonoBehaviour
    {
        bool loadingActionIsSet;
        bool isQuitting;

        void Start()
        {
            DOTween.Init();

            HCommon.App.OnSignInCompleted += () => {
                // This flag tells OnDestroy that the scene-load subscription exists.
                loadingActionIsSet = true;
                HFramework.Scenes.OnSceneLoaded += PrepareWalletSave;
            };
        }

        void PrepareWalletSave(string sceneName)
        {
        }

        void OnApplicationQuit()
        {
            isQuitting = true;
        }

        void OnDestroy()
        {
            if (!isQuitting && loadingActionIsSet) {
                HFramework.Scenes.OnSceneLoaded -= PrepareWalletSave;
            }
        }
    }
}

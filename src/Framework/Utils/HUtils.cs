/*
 * Static helpers backed by the HUtils singleton. Each internal static method fetches the instance
 * through GetInstance, which creates a persistent object when none exists, and forwards to a
 * private method. The helpers call optional UnityAction callbacks after a null check, and turn a
 * faulted or cancelled Task into a logged message plus a string callback. They also find, cache or
 * create scene components. The task helpers return true when they reported a problem and false
 * otherwise, so callers can stop early.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using HFramework = H.Framework.HFramework;

namespace H.Framework.Utils
{
    public class HUtils : Singleton<HUtils>
    {


        #region UNITY_EVENTS

        /// <summary>
        /// Dispatch handler without parameters.
        /// </summary>
        /// <param name="handler">Handler.</param>
        internal static void DispatchHandler(UnityEngine.Events.UnityAction handler)
        {
            GetInstance().DispatchHandlerNoParam(handler);
        }

        /// <summary>
        /// Does nothing when handler is null; setting the parameter to null afterwards changes only
        /// this local copy, not the caller's delegate.
        /// </summary>
        private void DispatchHandlerNoParam(UnityEngine.Events.UnityAction handler)
        {
            if (handler != null)
            {
                handler();
                handler = null;
            }
        }

        /// <summary>
        /// Dispatch handler with one parameter.
        /// </summary>
        /// <param name="handler">Handler.</param>
        /// <param name="message">Message.</param>
        internal static void DispatchHandler<T>(UnityEngine.Events.UnityAction<T> handler, T message)
        {
            GetInstance().DispatchHandlerOneParam<T>(handler, message);
        }

        internal static void DispatchHandler<T, U>(UnityAction<T, U> handler, T firstParam, U secondParam)
        {
            GetInstance().DispatchHandlerTwoParam<T, U>(handler, firstParam, secondParam);
        }

        private void DispatchHandlerOneParam<T>(UnityEngine.Events.UnityAction<T> handler, T message)
        {
            if (handler != null)
            {
                handler(message);
                handler = null;
            }
        }

        private void DispatchHandlerTwoParam<T, U>(UnityEngine.Events.UnityAction<T, U> handler, T firstParam, U secondParam)
        {
            if (handler != null)
            {
                handler(firstParam, secondParam);
                handler = null;
            }
        }

        #endregion

        #region TASK_HANDLERS

        /// <summary>
        /// Returns false when the task neither faulted nor was cancelled, including a task that is
        /// still running; otherwise it logs and reports to errorHandler.
        /// </summary>
        internal static bool HandleTaskError<T>(Task<T> task, UnityEngine.Events.UnityAction<string> errorHandler,
                           string errorTemplateFaulted, string errorTemplateCanceled)
        {
            return GetInstance().HandleError<T>(task, errorHandler, errorTemplateFaulted, errorTemplateCanceled);
        }

        private bool HandleError<T>(Task<T> task, UnityEngine.Events.UnityAction<string> errorHandler,
                                    string errorTemplateFaulted, string errorTemplateCanceled)
        {
            return HandlerError(task.IsFaulted, task.IsCanceled, task.Exception, errorHandler, errorTemplateFaulted,
                errorTemplateCanceled);
        }

        /// <summary>
        /// Same contract as HandleTaskError, but it logs a warning and passes the outer
        /// AggregateException's message rather than the inner one.
        /// </summary>
        internal static bool HandleTaskWarning<T>(Task<T> task, UnityEngine.Events.UnityAction<string> warnHandler,
                                                  string warnTemplateFaulted, string warnTemplateCanceled)
        {
            return GetInstance().HandleWarning<T>(task, warnHandler, warnTemplateFaulted, warnTemplateCanceled);
        }

        private bool HandleWarning<T>(Task<T> task, UnityEngine.Events.UnityAction<string> warnHandler,
            string warnTemplateFaulted, string warnTemplateCanceled)
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                return HandleTaskWarning(task.IsFaulted, task.Exception, warnHandler, warnTemplateFaulted, warnTemplateCanceled);
            }

            return false;
        }

        /// <summary>
        /// Faulted is checked first, and any other call is treated as cancelled. The template is
        /// formatted with the exception as {0}, so it may hold no other placeholder or formatting
        /// throws.
        /// </summary>
        private static bool HandleTaskWarning(bool isFaulted, AggregateException exception, UnityEngine.Events.UnityAction<string> warnHandler, string warnTemplateFaulted, string warnTemplateCanceled)
        {
            string message = string.Empty;

            if (isFaulted)
            {
                message = warnTemplateFaulted;
            }
            else
            {
                message = warnTemplateCanceled;
            }

            // A cancelled task has no exception, so the handler gets the logged line.
            Debug.LogWarningFormat(message, exception);
            // Example: a cancelled task with the template "Save cancelled {0}" logs and dispatches
            // "Save cancelled ", since a null argument formats as empty.
            DispatchHandler(warnHandler, exception != null ? exception.Message : string.Format(message, exception));

            return true;
        }


        /// <summary>
        /// Overload for tasks without a result; calls with a Task&lt;T&gt; go to the generic
        /// version above.
        /// </summary>
        internal static bool HandleTaskError(Task task, UnityEngine.Events.UnityAction<string> errorHandler,
            string errorTemplateFaulted, string errorTemplateCanceled)
        {
            return GetInstance().HandleError(task, errorHandler, errorTemplateFaulted, errorTemplateCanceled);
        }

        private bool HandleError(Task task, UnityEngine.Events.UnityAction<string> errorHandler,
            string errorTemplateFaulted, string errorTemplateCanceled)
        {
            return HandlerError(task.IsFaulted, task.IsCanceled, task.Exception, errorHandler, errorTemplateFaulted,
                errorTemplateCanceled);
        }

        /// <summary>
        /// Handler error for specified errorHandler, errorTemplateFaulted, errorTemplateCanceled.
        /// </summary>
        /// <param name="isFaulted">If set to <c>true</c> is faulted.</param>
        /// <param name="isCanceled">If set to <c>true</c> is canceled.</param>
        /// <param name="exception">Exception.</param>
        /// <param name="errorHandler">Error handler.</param>
        /// <param name="errorTemplateFaulted">Error template faulted.</param>
        /// <param name="errorTemplateCanceled">Error template canceled.</param>
        private static bool HandlerError(bool isFaulted, bool isCanceled, AggregateException exception,
            UnityEngine.Events.UnityAction<string> errorHandler, string errorTemplateFaulted, string errorTemplateCanceled)
        {
            string message = string.Empty;

            // Cancellation is checked before fault, the reverse of the warning path; a task that
            // is neither returns false without logging.
            if (isCanceled)
            {
                message = errorTemplateCanceled;
            }
            else if (isFaulted)
            {
                message = errorTemplateFaulted;
            }
            else
            {
                return false;
            }

            // Cancelled tasks have a null Exception; the handler gets the logged line.
            if (exception != null && exception.InnerException != null)
            {
                // A faulted Task wraps its error in an AggregateException whose InnerException is
                // the first wrapped error. For a task that threw an IOException with the message
                // "disk full", that exception is logged and "disk full" is dispatched.
                Debug.LogErrorFormat(message, exception.InnerException);
                DispatchHandler(errorHandler, exception.InnerException.Message);
            }
            else
            {
                Debug.LogErrorFormat(message, exception);
                // Reached for a cancellation, or for an AggregateException with no inner
                // exception; errorHandler may be null, and the method still returns true.
                DispatchHandler(errorHandler, exception != null ? exception.Message : string.Format(message, exception));
            }

            return true;
        }

        #endregion

        #region SINGLETONS

        /// <summary>
        /// Get specified singleton component (cached) 
        /// </summary>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        internal static T GetComponent<T>(ref T cachedComponent, bool instantiateIfNull = false, bool dontDestroyOnLoad = false) where T : Component
        {
            // Pass a reference to a caching field: it is filled on the first call and reused while
            // the component still exists.
            return GetInstance().GetCachedComponent(ref cachedComponent, instantiateIfNull, dontDestroyOnLoad);
        }

        private T GetCachedComponent<T>(ref T cachedComponent, bool instantiateIfNull = false, bool dontDestroyOnLoad = false) where T : Component
        {
            // Unity's overloaded == treats a destroyed component as null, so a destroyed cached
            // component is looked up again.
            if (cachedComponent == null)
            {
                // Finds only an active object of type T in the loaded scenes.
                cachedComponent = Object.FindObjectOfType<T>();

                if (cachedComponent == null && instantiateIfNull)
                {
                    // The new object is named after T's full type name; dontDestroyOnLoad applies
                    // only to objects created here, not to ones found in the scene.
                    GameObject gameObject = new GameObject(typeof(T).ToString());
                    cachedComponent = gameObject.AddComponent<T>();

                    if(dontDestroyOnLoad == true)
                    {
                        gameObject.AddComponent<DontDestroyOnLoad>();
                    }
                }
                else if (cachedComponent == null)
                {
                    // With instantiateIfNull false, a missing component is logged and null is
                    // returned, so the next call searches again.
                    Debug.LogError(typeof(T).Name + " instance on scene is missing and wont be created automatically!");
                }
            }

            return cachedComponent;
        }

        internal static T FindController<T>() where T: Component
        {
            return GetInstance().FindControllerComponent<T>();
        }

        private T FindControllerComponent<T>() where T: Component
        {
            // Returns null when no active T exists; unlike GetComponent, nothing is cached,
            // created or logged.
            return (T) Object.FindObjectOfType(typeof(T));
        }

        internal static T CreateController<T>(string gameObjectName, bool persistent = true) where T : Component
        {
            return GetInstance().CreateControllerComponent<T>(gameObjectName, persistent);
        }

        /// <summary>
        /// Creates a new GameObject even if a T already exists. DontDestroyOnLoad is added before
        /// T, so T's Awake already runs on a persistent object.
        /// </summary>
        private T CreateControllerComponent<T>(string gameObjectName, bool persistent) where T : Component
        {
            GameObject gameObject = new UnityEngine.GameObject(gameObjectName);

            if (persistent == true)
            {
                gameObject.AddComponent<DontDestroyOnLoad>();
            }

            return gameObject.AddComponent<T>();
        }

        #endregion

    }
}

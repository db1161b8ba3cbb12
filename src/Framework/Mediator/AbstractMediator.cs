using UnityEngine;
using H.Common;
using H.Specific.QuizGame.Prefs;


namespace H.Framework.Mediator {
    /// <summary>
    /// Base for mediators. Subclasses do their setup in Initialize.
    /// </summary>
    public abstract class AbstractMediator {

        protected abstract void Initialize();
    }
}

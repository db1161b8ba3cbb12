/*
 * Base type whose subclasses each define their own Initialize step.
 */
using UnityEngine;
using H.Common;


namespace H.Framework.Mediator {
    public abstract class AbstractMediator {

        protected abstract void Initialize();
    }
}

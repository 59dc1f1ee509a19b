/*
 * Keeps the most recently constructed instance and routes the static login-error calls to its
 * overridable DoLoginError, which does nothing in this class.
 */
using System;

namespace game
{
    public class RxEngineClientError : _root.Object
    {
        public static RxEngineClientError instance;

        public RxEngineClientError()
        {
            instance = this;
        }

        protected virtual void DoLoginError(int statusCode)
        {
        }

        public static void OnLoginError(int statusCode)
        {
            instance.DoLoginError(statusCode);
        }

        public static void OnLoginTimeout()
        {
            RxEngineClientError.OnLoginError(5);
        }
    }
}

/*
 * Forwards screen views and exceptions to a GoogleAnalyticsV3 component. Awake registers a log
 * callback so that each log entry of type Exception is reported. ManualStart opens the session and
 * logs a first screen, and OnDestroy closes it. Each of these methods returns silently when
 * googleAnalytics is not assigned.
 */
using UnityEngine;

namespace Assets.Scripts.Analytics
{
    public class AnalyticsInst : Gamelogic.Singleton<AnalyticsInst>
    {
        public GoogleAnalyticsV3 googleAnalytics;

        public AnalyticsInst()
        {
        }

        public void ManualStart()
        {
            if (googleAnalytics == null)
            {
                return;
            }

            googleAnalytics.StartSession();

            LogScreen("Analytics Init");
        }

        void Awake()
        {
            // Registered in Awake and independent of ManualStart, so exception forwarding does not
            // wait for the session to be started.
            Application.RegisterLogCallback(HandleException);
        }

        /// <summary>
        /// Flushes queued hits before stopping the session, so events logged just before shutdown
        /// are not dropped. Unity calls it when the app quits, too.
        /// </summary>
        void OnDestroy()
        {
            if (googleAnalytics == null)
            {
                return;
            }

            googleAnalytics.DispatchHits();
            googleAnalytics.StopSession();
            googleAnalytics.Dispose();
        }

        public void LogScreen(string screenName)
        {
            if (googleAnalytics == null)
            {
                return;
            }

            googleAnalytics.LogScreen(screenName);
        }

        public void LogException(string description)
        {
            if (googleAnalytics == null)
            {
                return;
            }

            // A screen hit named "Exception" is logged before the exception itself, which is sent
            // with false as its second argument.
            googleAnalytics.LogScreen("Exception");

            googleAnalytics.LogException(description, false);
        }

        void HandleException(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception)
            {
                return;
            }

            // Example: an exception log with condition "X" becomes "Exception_X_" followed by the
            // stack trace.
            LogException(string.Format("{0}_{1}_{2}", type, condition, stackTrace));
        }
    }
}

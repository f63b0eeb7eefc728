/*
 * Counts elapsed time fed in through UpdateTimer and calls the callback once the running total
 * reaches timeOut. A one-shot timer then stays at or past timeOut, so it reports TimerOutOfDate
 * and ignores further updates. A periodic one wraps its total back below timeOut and keeps going.
 */
namespace AlleTro.Timer
{
    internal class Timer
    {
        private TimeOutEventHandler timeOutCallback;
        private float timeOut;
        private float timePassedSinceTimerStart;
        private bool isPeriodic;

        internal Timer(float timeOut, TimeOutEventHandler timeOutCallback, bool isPeriodic)
        {
            this.timeOut = timeOut;
            this.timeOutCallback = timeOutCallback;
            this.isPeriodic = isPeriodic;
        }

        internal void UpdateTimer(float deltaTime)
        {
            // For a fired one-shot timer this stays true for good, so its callback runs only once.
            if (TimerOutOfDate)
            {
                return;
            }

            timePassedSinceTimerStart += deltaTime;
            if (timePassedSinceTimerStart >= timeOut)
            {
                onTimeOut();
            }
        }

        internal bool TimerOutOfDate
        {
            get
            {
                return timePassedSinceTimerStart >= timeOut;
            }
        }

        private void onTimeOut()
        {
            timeOutCallback();
            if (isPeriodic)
            {
                // Keeps the overshoot so periods don't drift; timeOut 1 reached at 1.3 leaves 0.3.
                // A delta spanning several periods fires once and keeps only the last overshoot.
                timePassedSinceTimerStart %= timeOut;
            }
        }
    }
}

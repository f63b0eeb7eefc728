using System.Collections.Generic;
using UnityEngine;

namespace AlleTro.Timer
{
    /// <summary>
    /// Timers advance only while the player is running, so they all pause otherwise. Each timer has
    /// an owner so RemoveAllTimersFrom can cancel it.
    /// </summary>
    public class TimerManager : MonoBehaviour
    {
        private static TimerManager instance;
        private List<KeyValuePair<Component, Timer>> timers = new List<KeyValuePair<Component, Timer>>();

        public static TimerManager Instance => instance;

        public void AddTimer(float timeOut, TimeOutEventHandler timeOutCallback, Component timerOwner, bool periodic = false)
        {
            timers.Add(new KeyValuePair<Component, Timer>(timerOwner, new Timer(timeOut, timeOutCallback, periodic)));
        }

        public void RemoveAllTimersFrom(Component owner)
        {
            timers.RemoveAll(pair => pair.Key == owner);
        }

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (GameController.Instance.PlayerIsRunning())
            {
                updateAllTimers();
            }
        }

        void LateUpdate()
        {
            // Runs even while paused. It removes fired one-shot timers after all Update calls, so
            // the list never shrinks during updateAllTimers.
            timers.RemoveAll(pair => pair.Value.TimerOutOfDate);
        }

        private void updateAllTimers()
        {
            // Count is reread on every pass, so a timer added by a callback also advances this
            // frame.
            for (int i = 0; i < timers.Count; i++)
            {
                timers[i].Value.UpdateTimer(Time.deltaTime);
            }
        }
    }
}

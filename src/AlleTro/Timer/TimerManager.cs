using System.Collections.Generic;
using System.Linq;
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
        private int updatingIndex = -1;

        public static TimerManager Instance => instance;

        public void AddTimer(float timeOut, TimeOutEventHandler timeOutCallback, Component timerOwner, bool periodic = false)
        {
            timers.Add(new KeyValuePair<Component, Timer>(timerOwner, new Timer(timeOut, timeOutCallback, periodic)));
        }

        public void RemoveAllTimersFrom(Component owner)
        {
            // Removed timers up to the one being updated move the update loop back with them, so
            // no timer after them is skipped this frame.
            updatingIndex -= timers.Take(updatingIndex + 1).Count(pair => pair.Key == owner);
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
            // Runs even while paused. It removes fired one-shot timers after all Update calls;
            // only RemoveAllTimersFrom shrinks the list during updateAllTimers.
            timers.RemoveAll(pair => pair.Value.TimerOutOfDate);
        }

        private void updateAllTimers()
        {
            // Count is reread on every pass, so a timer added by a callback also advances this
            // frame.
            for (updatingIndex = 0; updatingIndex < timers.Count; updatingIndex++)
            {
                timers[updatingIndex].Value.UpdateTimer(Time.deltaTime);
            }
            updatingIndex = -1;
        }
    }
}

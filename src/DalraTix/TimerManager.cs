/*
 * Hidden singleton MonoBehaviour that ticks every registered auto timer once per frame with
 * Time.deltaTime. It then removes the timers whose bActive is false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DalraTix
{
    public class TimerManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance shares one list of timers.
        /// </summary>
        static List<Timer> timers = new List<Timer>();

        void OnEnable()
        {
            gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        void OnDisable()
        {
            // After this, timers is empty and later AddTimer or Update calls start from a fresh list.
            timers.Clear();
        }

        static TimerManager instance;
        public static TimerManager Instance
        {
            get
            {
                if (!instance)
                {
                    GameObject managerObject = new GameObject("TimerManager", typeof(TimerManager));
                    instance = managerObject.GetComponent<TimerManager>();
                }
                return instance;
            }
        }

        public void AddTimer(Timer newTimer)
        {
            if (!timers.Contains(newTimer))
            {
                timers.Add(newTimer);
            }
        }

        public void RemoveTimer(Timer oldTimer)
        {
            while (timers.Contains(oldTimer))
            {
                timers.Remove(oldTimer);
            }
        }

        void Update()
        {
            for (int t = 0; t < timers.Count; t++)
            {
                timers[t].Tick(Time.deltaTime);
            }

            for (int t = 0; t < timers.Count; t++)
            {
                if (!timers[t].bActive)
                {
                    RemoveTimer(timers[t]);
                    // Removal shifts later entries down, so the index steps back to check the
                    // timer that moved into this slot.
                    t--;
                }
            }
        }
    }
}

/*
 * Runs an action once a time span has passed, either counting down or counting up, and can repeat
 * it a set number of times or without end. The generic subclasses carry one to four arguments by
 * overriding ExcecuteTimer, and each sets only its own action. Auto-ticking timers register with
 * TimerManager, which calls Tick every frame with Time.deltaTime. Manual timers advance only
 * through ManualTick. Stop, Start, Reset and Pause change the public flags that Tick checks before
 * doing anything.
 */
using UnityEngine;
using System;

namespace DalraTix
{
    public class Timer
    {
        public bool bLooping;
        public bool bTimerFinished = false;
        /// <summary>
        /// TimerManager drops a timer from its list once this is false; Pause leaves it true, so a
        /// paused timer stays registered.
        /// </summary>
        public bool bActive = false;
        public bool bAutoTick = true;
        public bool bIsCountUpTimer = false;

        public double startTime;
        /// <summary>
        /// Seconds left in countdown mode, or seconds elapsed since the last firing in count-up
        /// mode.
        /// </summary>
        public double timeRemaining;
        public double timerLength;

        /// <summary>
        /// Repeats still allowed after the next firing; a negative loopCount makes the timer repeat
        /// without end.
        /// </summary>
        public int loopsLeft;
        public int loopCount;

        public bool bPaused = false;


        /// <summary>
        /// Left null by the protected constructors, whose subclasses call their own action from
        /// their ExcecuteTimer override.
        /// </summary>
        private System.Action action;

        // AutoTick can't be changed after timer initialization!
        public Timer(float TimerLength, System.Action Action, int LoopCount = 0, bool AutoTick = true)
        {
            action = Action;
            Init(TimerLength, LoopCount, AutoTick);
        }

        public Timer(float TimerLength, System.Action Action, bool IsCountUpTimer, int LoopCount = 0, bool AutoTick = true)
        {
            action = Action;
            Init(TimerLength, LoopCount, AutoTick, IsCountUpTimer);
        }

        // Inheritance constructor
        protected Timer(float TimerLength, int LoopCount, bool AutoTick)
        {
            Init(TimerLength, LoopCount, AutoTick);
        }

        protected Timer(float TimerLength, int LoopCount, bool AutoTick, bool IsCountUpTimer)
        {
            Init(TimerLength, LoopCount, AutoTick, IsCountUpTimer);
        }

        private void Init(float TimerLength, int LoopCount, bool AutoTick)
        {
            Init(TimerLength, LoopCount, AutoTick, false);
        }

        /// <summary>
        /// Resets all state and ends in Start, so an auto-ticking timer is already registered while
        /// a subclass constructor body is still storing its action and arguments. Ticks only come
        /// later from TimerManager.Update.
        /// </summary>
        private void Init(float TimerLength, int LoopCount, bool AutoTick, bool IsCountUpTimer)
        {
            timerLength = TimerLength;
            bAutoTick = AutoTick;
            startTime = 0;
            loopCount = LoopCount;

            loopsLeft = loopCount;

            bTimerFinished = false;
            bActive = true;
            bIsCountUpTimer = IsCountUpTimer;

            if (IsCountUpTimer)
            {
                timeRemaining = 0;
            }
            else
            {
                timeRemaining = timerLength;
            }

            Start();
        }

        protected virtual void ExcecuteTimer()
        {
            action();
        }

        /// <summary>
        /// Ignored for auto-ticking timers, so they are never ticked twice in one frame.
        /// </summary>
        public void ManualTick(double deltaTime)
        {
            if (bAutoTick == false)
            {
                Tick(deltaTime);
            }
        }

        /// <summary>
        /// A countdown fires on the first tick after timeRemaining reaches 0, then reloads the full
        /// length and drops any overshoot. With loopCount 2, loopsLeft goes 2 → 1 → 0, and the
        /// third firing stops the timer, so the action runs loopCount + 1 = 3 times.
        /// </summary>
        internal void Tick(double gameDeltaTime)
        {
            if (!bTimerFinished && bActive && !bPaused)
            {
                if (!bIsCountUpTimer)
                {
                    if (timeRemaining > 0)
                    {
                        timeRemaining -= gameDeltaTime;
                    }
                    else
                    {
                        timeRemaining = 0;
                        ExcecuteTimer();

                        if (loopsLeft > 0 || loopCount < 0)
                        {
                            loopsLeft--;
                            timeRemaining = timerLength;
                        }
                        else
                        {
                            Stop();
                        }
                    }
                }
                else
                {
                    // A count-up timer with a length of 0 or less keeps counting and never fires.
                    if (timerLength > 0)
                    {
                        if (timeRemaining < timerLength)
                        {
                            timeRemaining += gameDeltaTime;
                        }
                        else
                        {
                            ExcecuteTimer();

                            if (loopsLeft > 0 || loopCount < 0)
                            {
                                loopsLeft--;
                                timeRemaining = 0;
                            }
                            else
                            {
                                Stop();
                            }
                        }
                    }
                    else
                    {
                        timeRemaining += gameDeltaTime;
                    }
                }
            }


        }

        /// <summary>
        /// Leaves timeRemaining as it is, so restarting a countdown that stopped at 0 fires on the
        /// first tick; call Reset first to wait a full length again.
        /// </summary>
        public void Start()
        {
            bPaused = false;
            // Auto-ticking timers register with the TimerManager singleton; reading Instance creates
            // its object if it does not exist yet.
            if (bAutoTick == true && TimerManager.Instance)
            {
                bActive = true;
                bTimerFinished = false;
                TimerManager.Instance.AddTimer(this);
            }
            else if (bAutoTick == false)
            {
                bActive = true;
                bTimerFinished = false;
            }
        }

        /// <summary>
        /// TimerManager drops inactive timers after its next update, so a stopped auto timer must be
        /// started again to tick.
        /// </summary>
        public void Stop()
        {
            bTimerFinished = true;
            bActive = false;
        }

        /// <summary>
        /// Restores the full length and loop count. It does not register with TimerManager, so an
        /// auto timer that the manager has already dropped also needs Start.
        /// </summary>
        public void Reset()
        {
            timeRemaining = timerLength;
            loopsLeft = loopCount;
            bActive = true;
            bPaused = false;
            bTimerFinished = false;
        }



        /// <summary>
        /// Tick does nothing while paused; Start clears the flag, and the remaining time is kept.
        /// </summary>
        public void Pause()
        {
            bPaused = true;
        }
    }

    /// <summary>
    /// Adds one stored argument; this action hides the base class's private one, which stays null.
    /// </summary>
    public class Timer<T1> : Timer
    {
        private Action<T1> action;
        protected T1    arg1;


        public Timer(float TimerLength, Action<T1> Action, T1 Arg1, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;
            arg1 = Arg1;
        }

        public Timer(float TimerLength, Action<T1> Action, T1 Arg1, bool IsCountUpTimer, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        {
            action = Action;
            arg1 = Arg1;
        }

        // Inheritance constructor
        protected Timer(float TimerLength, int LoopCount, bool AutoTick)
            : base(TimerLength, LoopCount, AutoTick)
        { }

        protected Timer(float TimerLength, int LoopCount, bool AutoTick, bool IsCountUpTimer)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        { }


        protected override void ExcecuteTimer()
        {
            action(arg1);
        }
    }

    /// <summary>
    /// Each level calls the parent's protected constructor, so only the most derived action is set,
    /// and the inherited arg fields are filled here.
    /// </summary>
    public class Timer<T1, T2> : Timer<T1>
    {
        private Action<T1, T2> action;
        protected T2 arg2;
        
        public Timer(float TimerLength, Action<T1, T2> Action, T1 Arg1, T2 Arg2, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;
            arg1 = Arg1;
            arg2 = Arg2;
        }

        public Timer(float TimerLength, Action<T1, T2> Action, T1 Arg1, T2 Arg2, bool IsCountUpTimer, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        {
            action = Action;
            arg1 = Arg1;
            arg2 = Arg2;
        }

        // Inheritance constructor
        protected Timer(float TimerLength, int LoopCount, bool AutoTick)
            : base(TimerLength, LoopCount, AutoTick)
        { }

        protected Timer(float TimerLength, int LoopCount, bool AutoTick, bool IsCountUpTimer)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        { }


        protected override void ExcecuteTimer()
        {
            action(arg1, arg2);
        }
    }

    /// <summary>
    /// Extends the chain with a third stored argument.
    /// </summary>
    public class Timer<T1, T2, T3> : Timer<T1, T2>
    { 
        private Action<T1, T2, T3> action;
        protected T3 arg3;
        
        public Timer(float TimerLength, Action<T1, T2, T3> Action, T1 Arg1, T2 Arg2, T3 Arg3, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;
            arg1 = Arg1;
            arg2 = Arg2;
            arg3 = Arg3;
        }

        public Timer(float TimerLength, Action<T1, T2, T3> Action, T1 Arg1, T2 Arg2, T3 Arg3, bool IsCountUpTimer, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        {
            action = Action;
            arg1 = Arg1;
            arg2 = Arg2;
            arg3 = Arg3;
        }

        // Inheritance constructor
        protected Timer(float TimerLength, int LoopCount, bool AutoTick)
            : base(TimerLength, LoopCount, AutoTick)
        { }

        protected Timer(float TimerLength, int LoopCount, bool AutoTick, bool IsCountUpTimer)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        { }


        protected override void ExcecuteTimer()
        {
            action(arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// Extends the chain with a fourth stored argument; this level's ExcecuteTimer is the one that
    /// runs.
    /// </summary>
    public class Timer<T1, T2, T3, T4> : Timer<T1, T2, T3>
    {

        private Action<T1, T2, T3, T4> action;
        protected T4 arg4;

        public Timer(float TimerLength, Action<T1, T2, T3, T4> Action, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;
            arg1 = Arg1;
            arg2 = Arg2;
            arg3 = Arg3;
            arg4 = Arg4;
        }

        public Timer(float TimerLength, Action<T1, T2, T3, T4> Action, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, bool IsCountUpTimer, int LoopCount = 0, bool AutoTick = true)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        {
            action = Action;
            arg1 = Arg1;
            arg2 = Arg2;
            arg3 = Arg3;
            arg4 = Arg4;
        }

        // Inheritance constructor
        protected Timer(float TimerLength, int LoopCount, bool AutoTick)
            : base(TimerLength, LoopCount, AutoTick)
        { }

        protected Timer(float TimerLength, int LoopCount, bool AutoTick, bool IsCountUpTimer)
            : base(TimerLength, LoopCount, AutoTick, IsCountUpTimer)
        { }


        protected override void ExcecuteTimer()
        {
            action(arg1, arg2, arg3, arg4);
        }
    }
}

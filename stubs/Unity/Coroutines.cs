// Stand-in for the Unity engine (UnityEngine): coroutines and what they wait on. Host resumes them in the
// phases of its player loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal long tick;
        internal double until;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Host.realtime + time; }
        public override bool keepWaiting => Host.realtime < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only progress is kept here; Unity's AsyncOperation also has isDone and
        /// allowSceneActivation.
        /// </summary>
        public float progress { get; internal set; }
    }
}

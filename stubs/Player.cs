// Stand-in for the Unity engine's player loop (UnityEngine): coroutines, their yield instructions and
// Player, a frame driver of the stand-in's own with which the host runs the game's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        private const float step = 0.02f;
        private static int frame;
        private static readonly List<Action> later = new List<Action>();

        internal static float time
        {
            get { return frame * step; }
        }

        // Runs the frames of that many seconds, one at the least.
        public static void Run(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds / step)); i > 0; i--)
            {
                Frame();
            }
        }

        // Work that answers on the next frame.
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        private static void Frame()
        {
            frame++;
            Action[] due = later.ToArray();
            later.Clear();
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (Action action in due)
            {
                action();
            }
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.live)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (MonoBehaviour behaviour in Live())
            {
                foreach (Coroutine coroutine in behaviour.routines.ToArray())
                {
                    if (behaviour.routines.Contains(coroutine) && coroutine.Ready() && !coroutine.Step())
                    {
                        behaviour.routines.Remove(coroutine);
                    }
                }
            }
            LeanTween.Tick(step);
        }

        private static List<MonoBehaviour> Live()
        {
            return GameObject.scene.ToArray().SelectMany(gameObject => gameObject.components.OfType<MonoBehaviour>()).Where(behaviour => behaviour.live).ToList();
        }
    }

    public class Coroutine
    {
        private readonly IEnumerator routine;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal bool Ready()
        {
            object wait = routine.Current;
            if (wait is WaitForSeconds seconds)
            {
                // A wait ends once the fixed 0.02 s frame clock reaches its end, within a
                // thousandth of a second, so WaitForSeconds(0.5f) resumes after exactly 25 frames;
                // Unity measures scaled game time over frames of varying length.
                return Player.time >= seconds.until - 0.001f;
            }
            return !(wait is AsyncOperation operation) || operation.isDone;
        }

        internal bool Step()
        {
            return routine.MoveNext();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float until;

        public WaitForSeconds(float seconds)
        {
            until = Player.time + seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}

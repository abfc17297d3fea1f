using System;
using System.Collections;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// Runs delayed callbacks on one long-lived object, so they go on after the caller is
    /// disabled. Waits follow scaled time: while the game is paused (timeScale 0) they hold. The
    /// returned or stored IEnumerator is the started coroutine, for StopCoroutine or Stop.
    /// </summary>
    public class CoroutinesHolder : MonoSingleton<CoroutinesHolder>
    {
        public IEnumerator AfterSeconds(float seconds, Action action)
        {
            return Run(SecondsRoutine(seconds, action));
        }

        public IEnumerator AfterFrames(int frames, Action action)
        {
            return Run(FramesRoutine(frames, action));
        }

        public IEnumerator AfterNewAnimationComplete(Animator animator, Action action)
        {
            return Run(NewAnimationRoutine(animator, 1f, action));
        }

        /// <summary>
        /// Stops the coroutine held in pointer, if any, and stores the new one there.
        /// </summary>
        public static void AfterSeconds(ref IEnumerator pointer, float seconds, Action action)
        {
            Stop(ref pointer);
            pointer = Instance.AfterSeconds(seconds, action);
        }

        public static void Stop(ref IEnumerator pointer)
        {
            if (pointer != null)
            {
                Instance.StopCoroutine(pointer);
                pointer = null;
            }
        }

        public static void NextFrame(Action action)
        {
            Instance.AfterFrames(1, action);
        }

        public static void NextFrame(ref IEnumerator pointer, Action action)
        {
            Stop(ref pointer);
            pointer = Instance.AfterFrames(1, action);
        }

        /// <summary>
        /// Waits until the animation that starts now reaches normalizedTime (1 is its end).
        /// </summary>
        public static void AfterNewAnimationComplete(Animator animator, float normalizedTime, Action action)
        {
            Instance.Run(NewAnimationRoutine(animator, normalizedTime, action));
        }

        public static void AfterNewAnimationComplete(ref IEnumerator pointer, Animator animator, Action action)
        {
            Stop(ref pointer);
            pointer = Instance.AfterNewAnimationComplete(animator, action);
        }

        private IEnumerator Run(IEnumerator routine)
        {
            StartCoroutine(routine);
            return routine;
        }

        private static IEnumerator SecondsRoutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator FramesRoutine(int frames, Action action)
        {
            for (var i = 0; i < frames; i++)
            {
                yield return null;
            }
            action();
        }

        /// <summary>
        /// A state played or triggered this frame becomes the animator's current state on its next
        /// update, so the wait reads the state from the next frame on.
        /// </summary>
        private static IEnumerator NewAnimationRoutine(Animator animator, float normalizedTime, Action action)
        {
            yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < normalizedTime)
            {
                yield return null;
            }
            action();
        }
    }
}

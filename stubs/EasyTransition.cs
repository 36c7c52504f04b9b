// Stand-in for the Easy Transition asset: no renderer here, so a transition is no screen effect;
// a transition to a scene loads that scene after its delay, unless it is cancelled first.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EasyTransition
{
    public class TransitionSettings : ScriptableObject { }

    public class TransitionManager
    {
        static readonly TransitionManager instance = new TransitionManager();
        int pending;

        public static TransitionManager Instance() => instance;

        public void Transition(TransitionSettings transition, float startDelay) { }

        public void Transition(string sceneName, TransitionSettings transition, float startDelay) =>
            pending = LeanTween.delayedCall(startDelay, () => SceneManager.LoadScene(sceneName)).id;

        public void Cancel() => LeanTween.cancel(pending);
    }
}

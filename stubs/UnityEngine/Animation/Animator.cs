// Stand-in for Unity's Animator: parameters, speed and the playing state; clip lengths come from the controller a host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string currentState;
        List<(string name, float value)> parameters = new List<(string, float)>();

        public void SetTrigger(string name) => SetParameter(name, 1f);
        public void SetInteger(string name, int value) => SetParameter(name, value);
        public bool GetBool(string name) => GetParameter(name) != 0f;
        public int GetInteger(string name) => (int)GetParameter(name);

        public void Play(string stateName) => currentState = stateName;

        // The state's length is that of the clip it plays; a state that was never played is the controller's first (default) one.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip[] clips = runtimeAnimatorController.animationClips;
            AnimationClip clip = System.Array.Find(clips, c => c.name == currentState) ?? (currentState == null && clips.Length > 0 ? clips[0] : null);
            return new AnimatorStateInfo { length = clip == null ? 0f : clip.length };
        }

        void SetParameter(string name, float value)
        {
            int index = parameters.FindIndex(p => p.name == name);
            if (index < 0) parameters.Add((name, value));
            else parameters[index] = (name, value);
        }

        float GetParameter(string name) => parameters.Find(p => p.name == name).value;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length;
    }
}

// Stand-in for Unity's built-in components: they keep plain state, nothing is rendered or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Light : Behaviour
    {
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public Vector3 center;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { played.Add(clip); }
        public void Play() { isPlaying = true; }

        internal override Component Copy()
        {
            AudioSource c = (AudioSource)base.Copy();
            c.played = new List<AudioClip>();
            return c;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) => name == n;
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Ignores the trigger in this stub, unlike Unity, which sets it for the animator.
        /// </summary>
        public void SetTrigger(string n) { }
        public void SetBool(string n, bool value) { bools[n] = value; }
        public bool GetBool(string n) => bools.TryGetValue(n, out bool v) && v;
        /// <summary>
        /// Always reports a state named Default in this stub, whatever is playing, unlike Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = "Default" };

        internal override Component Copy()
        {
            Animator c = (Animator)base.Copy();
            c.bools = new Dictionary<string, bool>(bools);
            return c;
        }
    }
}

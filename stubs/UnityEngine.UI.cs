// Stand-in for Unity's UI and audio components: plain value holders that the scripts set and read;
// nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic { }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    // Keeps the parameters it was given; a trigger reads as true once set.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { bool value; return parameters.TryGetValue(name, out value) && value; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioClip lastPlayed;
        /// <summary>
        /// isPlaying stays true until Stop in this stub, whereas Unity clears it when the clip
        /// finishes playing.
        /// </summary>
        public bool isPlaying;

        public void Play() { isPlaying = true; lastPlayed = clip; }
        public void PlayOneShot(AudioClip oneShot) { lastPlayed = oneShot; }
        public void Stop() { isPlaying = false; }
    }
}

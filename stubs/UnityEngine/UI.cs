// Stand-in for the Unity engine: UI components, sprites and audio, written for this project's scripts.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip lastPlayed;
        public bool isPlaying;

        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
    }

    public class Image : Graphic
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Assigning isOn directly raises no onValueChanged here, whereas Unity's Toggle.isOn
        /// setter invokes it when the value changes.
        /// </summary>
        public bool isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled)
            {
                isOn = !isOn;
                onValueChanged.Invoke(isOn);
            }
        }

        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}

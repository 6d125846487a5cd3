/*
 * Loads a table of keyed audio clips and subtitle lines from a JSON file in StreamingAssets during
 * Awake, then plays them on request through a single shared instance. Play chooses one of four
 * AudioSources by looking for substrings in the entry's resource path. Voice lines also show their
 * text in a subtitle panel for the length of the clip, using a coroutine. When the GameManager
 * reports a panel change, any running subtitle coroutine is stopped, the panel is hidden, and the
 * voice source is faded out and reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSourceSound;

    [SerializeField]
    private string fileName = "audio.json";


    [SerializeField]
    private AudioSource audioSourceVA;
    [SerializeField]
    private AudioSource audioSourceMusic;
    [SerializeField]
    private AudioSource audioSourceAmbiance;
    [SerializeField]
    private GameObject subtitles;
    private Text subtitlesText;
    private Coroutine subtitleCoroutine;
    private float audioFadeDuration = 0.5f;
    private Coroutine fadeAudioCoroutine;

    /// <summary>
    /// Keyed by the JSON item key. Dictionary.Add throws on a repeated key, so keys in the file
    /// must be unique.
    /// </summary>
    private readonly Dictionary<string, AudioText> audioContent = new Dictionary<string, AudioText>();

    /// <summary>
    /// One loaded entry: the clip from Resources, its subtitle text, and the resource path that
    /// Play inspects to choose a channel.
    /// </summary>
    struct AudioText
    {
        public AudioClip audio;
        public string text;
        public string filepath;

        public AudioText(AudioClip clip, string line, string filep)
        {
            audio = clip;
            text = line;
            filepath = filep;
        }
    }

    /// <summary>
    /// JsonUtility maps the file onto these shapes: a root object holding an items array, where
    /// each item has key, text and audioFile.
    /// </summary>
    [Serializable]
    private class AudioData
    {
        public AudioDataItem[] items;
    }

    [Serializable]
    private class AudioDataItem
    {
        public string key;
        public string text;
        public string audioFile;
    }


    public static AudioManager Instance { get; private set; }

    /// <summary>
    /// Only the first instance is kept. A later one destroys this component and returns before
    /// loading anything.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        if (subtitles != null)
        {
            // The subtitle Text is expected on the first child of the first child of the subtitles
            // object.
            subtitlesText = subtitles.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        }
        if (subtitles != null)
        {
            subtitles.gameObject.SetActive(false);
        }

        var path = Path.Combine(Application.streamingAssetsPath, fileName);
        // Without the file the dictionary stays empty, and every Play call returns early.
        if (!File.Exists(path)) { return; };

        byte[] data = File.ReadAllBytes(path);
        string dataSTR = Encoding.UTF8.GetString(data);

        AudioData audioData = JsonUtility.FromJson<AudioData>(dataSTR);

        foreach (var item in audioData.items)
        {
            // Resources.Load gives null when no clip exists at that path. The entry is still
            // added, and its subtitle duration then falls back to three seconds.
            AudioClip clip = Resources.Load<AudioClip>(item.audioFile);

            var newItem = new AudioText(clip, item.text, item.audioFile);
            audioContent.Add(item.key, newItem);
        }
    }

    private void Start()
    {
        GameManager.Instance.PanelChangeEvent.AddListener(OnPanelChange);
    }

    /// <summary>
    /// Only the voice channel is faded here; sound effects, music and ambiance keep playing across
    /// panels.
    /// </summary>
    private void OnPanelChange(Panel oldPanel, Panel newPanel)
    {
        if (subtitleCoroutine != null)
        {
            StopCoroutine(subtitleCoroutine);
            subtitles.gameObject.SetActive(false);
        }

        StartCoroutine(FadeAudio());
    }

    public void Play(string key)
    {
        Debug.Log("AudioManager plays : " + key);

        if (!audioContent.ContainsKey(key)) { return; }
        var filepath = audioContent[key].filepath;

        // The checks run in order, and the test is case-sensitive. For example, "VA/intro" goes to
        // voice, "SFX/door" to sound, and "Amb/wind" matches none and falls through to ambiance.
        if (filepath.Contains("VA"))
        {
            audioSourceVA.Stop();
            // Stopping every coroutine on this component also ends a running fade or an earlier
            // subtitle before the new line starts.
            this.StopAllCoroutines();
            subtitles.gameObject.SetActive(false);

            audioSourceVA.PlayOneShot(audioContent[key].audio);

            if (string.IsNullOrEmpty(audioContent[key].text) || subtitles == null)
            {
                return;
            }

            // Subtitles stay up for the clip's length, or three seconds if the clip failed to
            // load.
            float duration = audioContent[key].audio == null ? 3f : audioContent[key].audio.length;

            if (subtitleCoroutine != null)
            {
                StopCoroutine(subtitleCoroutine);
            }

            subtitleCoroutine = StartCoroutine(DisplaySubtitles(audioContent[key].text, duration));
            return;
        }
        if (filepath.Contains("SFX"))
        {
            audioSourceSound.Stop();
            audioSourceSound.PlayOneShot(audioContent[key].audio);
            return;
        }
        if (filepath.Contains("Music"))
        {
            audioSourceMusic.Stop();
            audioSourceMusic.PlayOneShot(audioContent[key].audio);
            return;
        }
        // Any path containing none of VA, SFX or Music plays on the ambiance source.
        audioSourceAmbiance.Stop();
        audioSourceAmbiance.PlayOneShot(audioContent[key].audio);
    }

    private IEnumerator DisplaySubtitles(string text, float duration)
    {
        subtitles.gameObject.SetActive(true);
        subtitlesText.text = text;
        yield return new WaitForSeconds(duration);
        subtitles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lowers voice volume linearly over audioFadeDuration. With 0.5 and 0.25 seconds elapsed,
    /// volume is 0.5. The source is then stopped and volume restored to 1, so the next voice line
    /// plays at full level.
    /// </summary>
    private IEnumerator FadeAudio()
    {
        float time = 0f;
        while (time < audioFadeDuration)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            time += Time.deltaTime;
            audioSourceVA.volume = 1f - (time / audioFadeDuration);
        }

        audioSourceVA.Stop();
        audioSourceVA.volume = 1f;
    }
}

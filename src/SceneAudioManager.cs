/*
 * Adds click sounds to every Button Unity has loaded and exposes per-scene audio settings. Awake
 * collects all loaded Buttons, including inactive ones, and subscribes each one not listed in
 * ignoreButtonSound to the T3 sound. It then replaces that listener with the T1, T2 or close sound
 * on buttons in the three tier arrays. OnDestroy removes those subscriptions and then raises
 * OnSceneAudioManagerDestroy. Playback itself goes through AudioManager.Instance, and the
 * read-only properties pass the serialized mixer, clip and name data to other code.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SceneAudioManager : MonoBehaviour
{
    [SerializeField] AudioMixer audioMixer;
    [SerializeField] AudioClipInfo[] mixerAudioClips;
    [SerializeField] AudioClipInfo[] audioClips;

    [SerializeField] string[] mixerGroupNames;
    [SerializeField] string[] mixerSnapshotNames;
    [SerializeField] int waitTime;

    [SerializeField] Button[] level1Buttons;
    [SerializeField] Button[] level2Buttons;
    [SerializeField] Button[] closeButtons;
    [SerializeField] Button[] ignoreButtonSound;

    List<Button> allButtonList;
    List<Button> level1ButtonsList;
    List<Button> level2ButtonsList;
    List<Button> closeButtonsList;

    /// <summary>
    /// Raised at the end of OnDestroy, after every button listener has been removed, so subscribers
    /// can release anything tied to this scene's mixer data.
    /// </summary>
    public event System.Action OnSceneAudioManagerDestroy;

    public int WaitTime
    {
        get { return waitTime; }
    }

    public AudioMixer AudioMixer
    {
        get { return audioMixer; }
    }

    public AudioClipInfo[] MixerAudioClips
    {
        get { return mixerAudioClips; }
    }

    public AudioClipInfo[] AudioClips
    {
        get { return audioClips; }
    }

    public string[] MixerGroupNames
    {
        get { return mixerGroupNames; }
    }

    public string[] MixerSnapshotNames
    {
        get { return mixerSnapshotNames; }
    }

    void Awake()
    {
        // FindObjectsOfTypeAll also returns inactive and disabled buttons, so hidden panels get
        // sounds too.
        List<Object> allObjects = Resources.FindObjectsOfTypeAll(typeof(Button)).ToList();
        allButtonList = new List<Button>();
        for (int i = 0; i < allObjects.Count; i++)
        {
            var btn = (Button)allObjects[i];
            allButtonList.Add(btn);
            // A button that is ignored here but also listed in a tier array still gets that tier's
            // sound below, because removing a listener that was never added does nothing.
            if (!ignoreButtonSound.Contains(btn))
            {
                btn.onClick.AddListener(PlayButtonT3Sound);
            }
        }

        level1ButtonsList = new List<Button>();
        for (int i = 0; i < level1Buttons.Length; i++)
        {
            var btn = level1Buttons[i];
            // Null slots in the serialized arrays are skipped, so the lists hold only real buttons
            // and OnDestroy can use them without null checks.
            if (btn != null)
            {
                // Removing T3 first makes a tier button play only its own sound rather than T3 and
                // the tier sound together.
                btn.onClick.RemoveListener(PlayButtonT3Sound);
                btn.onClick.AddListener(PlayButtonT1Sound);
                level1ButtonsList.Add(btn);
            }
        }

        level2ButtonsList = new List<Button>();
        for (int i = 0; i < level2Buttons.Length; i++)
        {
            var btn = level2Buttons[i];
            if (btn != null)
            {
                btn.onClick.RemoveListener(PlayButtonT3Sound);
                btn.onClick.AddListener(PlayButtonT2Sound);
                level2ButtonsList.Add(btn);
            }
        }

        closeButtonsList = new List<Button>();
        for (int i = 0; i < closeButtons.Length; i++)
        {
            var btn = closeButtons[i];
            if (btn != null)
            {
                btn.onClick.RemoveListener(PlayButtonT3Sound);
                btn.onClick.AddListener(PlayButtonCloseSound);
                closeButtonsList.Add(btn);
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < level1ButtonsList.Count; i++)
        {
            level1ButtonsList[i].onClick.RemoveListener(PlayButtonT1Sound);
        }
        for (int i = 0; i < level2ButtonsList.Count; i++)
        {
            level2ButtonsList[i].onClick.RemoveListener(PlayButtonT2Sound);
        }
        for (int i = 0; i < closeButtonsList.Count; i++)
        {
            closeButtonsList[i].onClick.RemoveListener(PlayButtonCloseSound);
        }

        // Buttons that never received T3 are included. Removing a listener that is absent does
        // nothing, so the blanket loop is harmless.
        for (int i = 0; i < allButtonList.Count; i++)
        {
            allButtonList[i].onClick.RemoveListener(PlayButtonT3Sound);
        }

        if (OnSceneAudioManagerDestroy != null)
        {
            OnSceneAudioManagerDestroy();
        }
    }

    /// <summary>
    /// Each handler looks up AudioManager.Instance when the click happens, not when it is
    /// subscribed.
    /// </summary>
    public void PlayButtonT1Sound()
    {
        AudioManager.Instance.PlayButton1Sound();
    }

    public void PlayButtonT2Sound()
    {
        AudioManager.Instance.PlayButton2Sound();
    }

    public void PlayButtonT3Sound()
    {
        AudioManager.Instance.PlayButton3Sound();
    }

    public void PlayButtonCloseSound()
    {
        AudioManager.Instance.PlayButtonCloseSound();
    }
}

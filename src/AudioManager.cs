/*
 * Keeps one audio object alive across scene loads and reacts to each load. It cancels any clips
 * still waiting from the scene before, stops the music, then finds that scene's SceneAudioManager
 * and plays its list once the wait is over. Effects requested by the screens go through PlaySound
 * on the effects source. Start reads the mute switches from ConfigBehaviour, so that instance must
 * exist by the time Start runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the game's sounds: the effects on one source, and on the other the music of each scene,
/// the clips its SceneAudioManager lists, after the scene's wait time. The switches in the
/// configuration mute each source.
/// </summary>
public class AudioManager : MonoBehaviour {

    /// <summary>
    /// The single kept instance; any later copy destroys itself in Awake, so every caller reaches
    /// this one.
    /// </summary>
    private static AudioManager mInstance;

    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource soundSource;

    [SerializeField] private AudioClip acceptDailyPrize,
        acceptQuest,
        acceptSuperCupReward,
        acceptTrophyReward,
        accpetChapterGift,
        button1Sound,
        button2Sound,
        button3Sound,
        buttonCloseSound,
        cardAnimation,
        clickDailyPrize,
        clickSuperCupReward,
        clickedChapterGift,
        dropEnergyDrink,
        finishTrophy,
        hideCard,
        hideEnvelope,
        levelUp,
        longMailAlert,
        matchReward,
        openChapterReward,
        openDailyPrize,
        openEnvelope,
        openInfoPopup,
        openSuperCupReward,
        openTrophy,
        openTrophyReward,
        playerChange,
        postGame,
        rewardsPopupAccept,
        seeMatch,
        setEquipment,
        showCard,
        swipe,
        ticketSpent,
        toggleBench,
        toggleField,
        xPEarned;

    public static AudioManager Instance {
        get { return mInstance; }
    }

    void Awake() {
        if (mInstance == null) {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
            // Only the kept instance subscribes, and OnDestroy removes the handler, so a destroyed
            // manager is never called on a later load.
            SceneManager.sceneLoaded += OnSceneLoaded;
        } else {
            Destroy(gameObject);
        }
    }

    void Start() {
        // The mute state is read once here; later changes to the switches have to come through
        // EnableMusic and EnabeSound.
        EnableMusic(ConfigBehaviour.Instance.Music);
        EnabeSound(ConfigBehaviour.Instance.Sound);
    }

    void OnDestroy() {
        if (mInstance == this) {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            mInstance = null;
        }
    }

    public void EnableMusic(bool enable) {
        // Muting leaves the source playing silently, so switching music back on resumes the
        // current track instead of restarting it.
        musicSource.mute = !enable;
    }

    public void EnabeSound(bool enable) {
        soundSource.mute = !enable;
    }

    // The envelopes scene starts with no effect of the scene before still sounding.
    public void InitPacketsSounds() {
        soundSource.Stop();
    }

    public void PlayAcceptDailyPrize() { PlaySound(acceptDailyPrize); }
    public void PlayAcceptQuest() { PlaySound(acceptQuest); }
    public void PlayAcceptSuperCupReward() { PlaySound(acceptSuperCupReward); }
    public void PlayAcceptTrophyReward() { PlaySound(acceptTrophyReward); }
    public void PlayAccpetChapterGift() { PlaySound(accpetChapterGift); }
    public void PlayButton1Sound() { PlaySound(button1Sound); }
    public void PlayButton2Sound() { PlaySound(button2Sound); }
    public void PlayButton3Sound() { PlaySound(button3Sound); }
    public void PlayButtonCloseSound() { PlaySound(buttonCloseSound); }
    public void PlayCardAnimation() { PlaySound(cardAnimation); }
    public void PlayClickDailyPrize() { PlaySound(clickDailyPrize); }
    public void PlayClickSuperCupReward() { PlaySound(clickSuperCupReward); }
    public void PlayClickedChapterGift() { PlaySound(clickedChapterGift); }
    public void PlayDropEnergyDrink() { PlaySound(dropEnergyDrink); }
    public void PlayFinishTrophy() { PlaySound(finishTrophy); }
    public void PlayHideCard() { PlaySound(hideCard); }
    public void PlayHideEnvelope() { PlaySound(hideEnvelope); }
    public void PlayLevelUp() { PlaySound(levelUp); }
    public void PlayLongMailAlert() { PlaySound(longMailAlert); }
    public void PlayMatchReward() { PlaySound(matchReward); }
    public void PlayOpenChapterReward() { PlaySound(openChapterReward); }
    public void PlayOpenDailyPrize() { PlaySound(openDailyPrize); }
    public void PlayOpenEnvelope() { PlaySound(openEnvelope); }
    public void PlayOpenInfoPopup() { PlaySound(openInfoPopup); }
    public void PlayOpenSuperCupReward() { PlaySound(openSuperCupReward); }
    public void PlayOpenTrophy() { PlaySound(openTrophy); }
    public void PlayOpenTrophyReward() { PlaySound(openTrophyReward); }
    public void PlayPlayerChange() { PlaySound(playerChange); }
    public void PlayPostGame() { PlaySound(postGame); }
    public void PlayRewardsPopupAccept() { PlaySound(rewardsPopupAccept); }
    public void PlaySeeMatch() { PlaySound(seeMatch); }
    public void PlaySetEquipment() { PlaySound(setEquipment); }
    public void PlayShowCard() { PlaySound(showCard); }
    public void PlaySwipe() { PlaySound(swipe); }
    public void PlayTicketSpent() { PlaySound(ticketSpent); }
    public void PlayToggleBench() { PlaySound(toggleBench); }
    public void PlayToggleField() { PlaySound(toggleField); }
    public void PlayXPEarned() { PlaySound(xPEarned); }

    /// <summary>
    /// PlayOneShot layers clips on the same source, so quick repeated effects overlap rather than
    /// cut each other off.
    /// </summary>
    private void PlaySound(AudioClip clip) {
        soundSource.PlayOneShot(clip);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // Cancels the previous scene's pending wait, so its clips never start once the new scene
        // is up.
        StopAllCoroutines();
        // Stopped before the lookup, so a scene without a SceneAudioManager, or one with no clip
        // list, stays without music.
        musicSource.Stop();
        SceneAudioManager sceneAudio = FindObjectOfType<SceneAudioManager>();
        if (sceneAudio != null && sceneAudio.AudioClips != null) {
            StartCoroutine(PlaySceneClips(sceneAudio));
        }
    }

    private IEnumerator PlaySceneClips(SceneAudioManager sceneAudio) {
        // WaitForSeconds counts scaled game time, so a changed time scale stretches or shortens
        // this wait.
        yield return new WaitForSeconds(sceneAudio.WaitTime);
        for (int i = 0; i < sceneAudio.AudioClips.Length; i++) {
            AudioClipInfo info = sceneAudio.AudioClips[i];
            // Every entry plays in the same frame. Each looping entry replaces the music clip, so
            // only the last one keeps playing. For example, with [A looping, B once, C looping], A
            // starts and is at once replaced by C, B plays a single time, and the music ends up on
            // C.
            if (info.loop) {
                musicSource.clip = info.clip;
                musicSource.loop = true;
                musicSource.Play();
            } else {
                // One-shot entries go to the effects source, so the sound switch mutes them, not
                // the music switch.
                soundSource.PlayOneShot(info.clip);
            }
        }
    }
}

/*
 * Runs the level-select screen. On Start it seeds first-run PlayerPrefs, counts completed levels
 * in three stages (levels 0–3, 4–9 and 10–18), writes the progress labels, colors the level
 * buttons and scrolls to the page named by the "stage" key. The loadLevel handlers gate each stage
 * on the counts taken in Start, store the stage, and start a coroutine that loads the level scene
 * asynchronously behind a loading screen with a slider. When numWon has reached 2 and stage 1 is
 * finished, Start shows a video ad. The rewardAd counter mixes in rewarded videos, and pendingAd
 * defers the ad when none is ready. resetPrefs clears progress and reloads the scene so Start
 * recomputes everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Levels : MonoBehaviour
{
    /// <summary>
    /// Loading screens, hint panels and sliders come in sets of three, one per stage page, so each
    /// stage shows its own themed overlay.
    /// </summary>
    public GameObject scrollView, loadingScreen1, loadingScreen2, loadingScreen3, resetPanel, hintPanel1, hintPanel2, hintPanel3, randomMode, randomHelpPanel;
    public GameObject[] levelButtons;
    /// <summary>
    /// Per-stage overlays shown while an ad is about to play; the matching closeBanner callback
    /// hides each one.
    /// </summary>
    public GameObject adScreen1, adScreen2, adScreen3;
    /// <summary>
    /// Shared by every load coroutine; it holds the scene load currently in progress.
    /// </summary>
    AsyncOperation async;
    public Slider slider1, slider2, slider3, adSlider1, adSlider2, adSlider3;
    /// <summary>
    /// Each stage color has a full-opacity version for completed levels and an alpha-128 (about
    /// half opacity) version for visited levels.
    /// </summary>
    Color color1, color2, color3, color1Partial, color2Partial, color3Partial;
    /// <summary>
    /// Its currentPage must be kept in step with the ScrollRect position set in Start, so the pager
    /// knows which of the three pages is showing.
    /// </summary>
    Scroller scrollScript;
    public Text levelProg1, levelProg2, levelProg3;
    /// <summary>
    /// Counts of levels with state 2 in each stage, computed once in Start; the loadLevel handlers
    /// read them later to unlock stages.
    /// </summary>
    int numComplete1, numComplete2, numComplete3;
    AudioSource audioSrc;
    public AudioClip buttonClip;

    // Start is called before the first frame update
    void Start()
    {
        // Both lookups must run before any button handler, because playSound uses audioSrc and the
        // page setup below uses scrollScript.
        audioSrc = GetComponent<AudioSource>();
        scrollScript = scrollView.GetComponent<Scroller>();

        color1 = new Color32(224, 210, 103, 255);
        color1Partial = new Color32(224, 210, 103, 128);
        color2 = new Color32(59, 122, 87, 255);
        color2Partial = new Color32(59, 122, 87, 128);
        color3 = new Color32(31, 57, 97, 255);
        color3Partial = new Color32(31, 57, 97, 128);

        // A missing "horizontal" key is taken as a first run, and a single check guards all
        // defaults. Keys written only by resetPrefs, such as the blockD and t keys, are not seeded
        // here.
        if(!PlayerPrefs.HasKey("horizontal"))
        {
            //set defaults
            PlayerPrefs.SetInt("horizontal", 0);
            PlayerPrefs.SetInt("vertical", 0);
            PlayerPrefs.SetInt("diagonal", 0);
            PlayerPrefs.SetInt("square", 0);
            PlayerPrefs.SetInt("lAttack", 0);
            PlayerPrefs.SetInt("dLevel", 1);
            PlayerPrefs.SetInt("aLevel", 1);
            PlayerPrefs.SetInt("height", 2);
            PlayerPrefs.SetInt("stage", 1);
            PlayerPrefs.SetInt("numWon", 0);
            PlayerPrefs.SetInt("rewardAd", 0);
            PlayerPrefs.SetInt("pendingAd", 0);
            // Nineteen levels in all, numbered 0 to 18 across the three stages.
            for(int i=0; i<19; i++)
            {
                //0 for not visited, 1 for visited, 2 for completed
                PlayerPrefs.SetInt("completed"+i, 0);
            }
            PlayerPrefs.SetInt("block1", 0);
            PlayerPrefs.SetInt("block2", 0);
            PlayerPrefs.SetInt("randomUnlock", 0);
        }

        // Stage 1 covers levels 0 to 3. For example, completed0 = 2, completed1 = 1 and the rest 0
        // give numComplete1 = 1 and the label "(1 completed)".
        for(int i=0; i<4; i++)
        {
            if (PlayerPrefs.GetInt("completed" + i) == 2)
            {
                numComplete1++;
            }
        }
        if(numComplete1 == 0)
        {
            levelProg1.text = "(None completed)";
        }
        else if(numComplete1 == 4)
        {
            levelProg1.text = "(All completed)";
        }
        else
        {
            levelProg1.text = "(" + numComplete1 + " completed)";
        }

        // Stage 2 covers levels 4 to 9, so 6 completions mean the whole stage is done.
        for (int i = 4; i < 10; i++)
        {
            if (PlayerPrefs.GetInt("completed" + i) == 2)
            {
                numComplete2++;
            }
        }
        if (numComplete2 == 0)
        {
            levelProg2.text = "(None completed)";
        }
        else if (numComplete2 == 6)
        {
            levelProg2.text = "(All completed)";
        }
        else
        {
            levelProg2.text = "(" + numComplete2 + " completed)";
        }

        // Stage 3 covers levels 10 to 18, so 9 completions mean the whole stage is done.
        for (int i = 10; i < 19; i++)
        {
            if (PlayerPrefs.GetInt("completed" + i) == 2)
            {
                numComplete3++;
            }
        }
        if (numComplete3 == 0)
        {
            levelProg3.text = "(None completed)";
        }
        else if (numComplete3 == 9)
        {
            levelProg3.text = "(All completed)";
            // The flag only changes from 0 to 1 here, and randomMode is activated on that same
            // Start.
            if(PlayerPrefs.GetInt("randomUnlock") == 0)
            {
                PlayerPrefs.SetInt("randomUnlock", 1); //unlock random mode
                randomMode.SetActive(true);
            }
        }
        else
        {
            levelProg3.text = "(" + numComplete3 + " completed)";
        }

        //---set slider---
        if (PlayerPrefs.GetInt("stage") == 1)
        {
            // The first-level hint stays up until level 0 is completed.
            if (PlayerPrefs.GetInt("completed0") != 2)
            {
                hintPanel1.SetActive(true);
            }
            if (numComplete1 < 4)
            {
                // The three pages sit at horizontal positions 0, 0.5 and 1, and every page uses
                // the same vertical position of 0.1.
                scrollView.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0f, 0.1f);
                scrollScript.currentPage = 0;
            }
            else //completed stage 1, set slider to stage 2
            {
                scrollView.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0.1f);
                scrollScript.currentPage = 1;
                // The stage moves forward by only one step per Start. If stages 1 and 2 were both
                // finished while stage was still 1, this visit shows page 1, and the next visit
                // moves on to page 2.
                PlayerPrefs.SetInt("stage", 2);
            }
        }
        else if (PlayerPrefs.GetInt("stage") == 2)
        {
            if (numComplete2 < 6)
            {
                scrollView.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0.1f);
                scrollScript.currentPage = 1;
            }
            else//completed stage 2, set slider to stage 3
            {
                scrollView.GetComponent<ScrollRect>().normalizedPosition = new Vector2(1f, 0.1f);
                scrollScript.currentPage = 2;
                PlayerPrefs.SetInt("stage", 3);
            }
        }
        else if (PlayerPrefs.GetInt("stage") == 3)
        {
            scrollView.GetComponent<ScrollRect>().normalizedPosition = new Vector2(1f, 0.1f);
            scrollScript.currentPage = 2;
        }

        // Runs after the counting loops, and it reads the completed keys again rather than using
        // the counts.
        setColor();

        // Only an exact value of 2 triggers the ad logic. numWon is reset to 0 on every path
        // inside, even when stage 1 is unfinished and no ad is shown or queued.
        if (PlayerPrefs.GetInt("numWon") == 2)
        {
            // Tracing rewardAd from 0 gives: standard ad, count 1; standard ad, count 2; rewarded
            // ad, count back to 1; standard ad, count 2; rewarded ad; and so on.
            if(PlayerPrefs.GetInt("rewardAd") == 2)
            {
                PlayerPrefs.SetInt("numWon", 0);
                // Ads appear only after all four stage-1 levels are completed.
                if (numComplete1 == 4) //ad depending on stage
                {
                    if (Advertisement.IsReady())
                    {
                        PlayerPrefs.SetInt("rewardAd", 1);
                        PlayerPrefs.SetInt("pendingAd", 0);
                        // The stored stage picks which stage-themed ad screen and slider are
                        // shown.
                        StartCoroutine(openBanner2(PlayerPrefs.GetInt("stage"))); //reward video ad
                    }
                    else
                    {
                        // No ad is ready, so a standard ad is queued for a later visit and
                        // rewardAd stays unchanged.
                        PlayerPrefs.SetInt("pendingAd", 1);
                    }
                }
            }
            else
            {
                PlayerPrefs.SetInt("numWon", 0);
                if (numComplete1 == 4) //ad depending on stage
                {
                    if (Advertisement.IsReady())
                    {
                        PlayerPrefs.SetInt("rewardAd", PlayerPrefs.GetInt("rewardAd") + 1);
                        PlayerPrefs.SetInt("pendingAd", 0);
                        StartCoroutine(openBanner1(PlayerPrefs.GetInt("stage")));
                    }
                    else
                    {
                        PlayerPrefs.SetInt("pendingAd", 1);
                    }
                }
            }
            
        }
        else if(PlayerPrefs.GetInt("pendingAd") == 1 && Advertisement.IsReady())
        {
            // A deferred ad is always shown as a standard video and leaves rewardAd untouched. It
            // runs only on a visit where numWon is not 2.
            PlayerPrefs.SetInt("pendingAd", 0);
            StartCoroutine(openBanner1(PlayerPrefs.GetInt("stage")));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the back button arrives as Escape. The handler sends the app to the
        // background through the current activity's moveTaskToBack instead of quitting.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<bool>("moveTaskToBack", true);
        }
    }

    /// <summary>
    /// Starts a fresh random run, with score and ad counters zeroed before the scene load begins.
    /// </summary>
    public void playRandom()
    {
        playSound();
        PlayerPrefs.SetInt("score", 0);
        PlayerPrefs.SetInt("numWon", 0);
        PlayerPrefs.SetInt("rewardAd", 0);
        StartCoroutine(loadRandom());
    }

    public void openRandomHelp()
    {
        randomHelpPanel.SetActive(true);
        // Resets the shownRandomHelp key to 0 each time the help panel is opened.
        PlayerPrefs.SetInt("shownRandomHelp", 0);
    }

    public void closeHint1()
    {
        playSound();
        hintPanel1.SetActive(false);
    }
    public void closeHint2()
    {
        playSound();
        hintPanel2.SetActive(false);
    }
    public void closeHint3()
    {
        playSound();
        hintPanel3.SetActive(false);
    }


    /// <summary>
    /// Level state 0 maps to gray, 1 to the stage's half-opacity color and 2 to its full color; any
    /// other stored value leaves the button color unchanged. levelButtons must hold at least 19
    /// entries, in level order.
    /// </summary>
    void setColor()
    {
        for(int i=0; i<4; i++)
        {
            if(PlayerPrefs.GetInt("completed"+i) == 1)
            {
                levelButtons[i].GetComponent<Image>().color = color1Partial;
            }
            else if (PlayerPrefs.GetInt("completed" + i) == 0)
            {
                levelButtons[i].GetComponent<Image>().color = Color.gray;
            }
            else if (PlayerPrefs.GetInt("completed" + i) == 2)
            {
                levelButtons[i].GetComponent<Image>().color = color1;
            }
        }

        for (int i = 4; i < 10; i++)
        {
            if (PlayerPrefs.GetInt("completed" + i) == 1)
            {
                levelButtons[i].GetComponent<Image>().color = color2Partial;
            }
            else if (PlayerPrefs.GetInt("completed" + i) == 0)
            {
                levelButtons[i].GetComponent<Image>().color = Color.gray;
            }
            else if (PlayerPrefs.GetInt("completed" + i) == 2)
            {
                levelButtons[i].GetComponent<Image>().color = color2;
            }
        }

        for (int i = 10; i < 19; i++)
        {
            if (PlayerPrefs.GetInt("completed" + i) == 1)
            {
                levelButtons[i].GetComponent<Image>().color = color3Partial;
            }
            else if (PlayerPrefs.GetInt("completed" + i) == 0)
            {
                levelButtons[i].GetComponent<Image>().color = Color.gray;
            }
            else if (PlayerPrefs.GetInt("completed" + i) == 2)
            {
                levelButtons[i].GetComponent<Image>().color = color3;
            }
        }
    }

    /// <summary>
    /// Puts the same default values back as the first-run block and also clears per-level data.
    /// randomUnlock is not among the keys reset, so the random mode unlock survives a reset.
    /// </summary>
    public void resetPrefs()
    {
        playSound();
        PlayerPrefs.SetInt("horizontal", 0);
        PlayerPrefs.SetInt("vertical", 0);
        PlayerPrefs.SetInt("diagonal", 0);
        PlayerPrefs.SetInt("square", 0);
        PlayerPrefs.SetInt("lAttack", 0);
        PlayerPrefs.SetInt("dLevel", 1);
        PlayerPrefs.SetInt("aLevel", 1);
        PlayerPrefs.SetInt("height", 2);
        PlayerPrefs.SetInt("stage", 1);
        PlayerPrefs.SetInt("block1", 0);
        PlayerPrefs.SetInt("block2", 0);
        PlayerPrefs.SetInt("numWon", 0);
        PlayerPrefs.SetInt("rewardAd", 0);
        PlayerPrefs.SetInt("pendingAd", 0);

        for (int i = 0; i < 19; i++)
        {
            //0 for not visited, 1 for visited, 2 for completed
            PlayerPrefs.SetInt("completed" + i, 0);
            // Both block keys are zeroed for every level, whether or not they already exist.
            PlayerPrefs.SetInt("blockD1_" + i, 0);
            PlayerPrefs.SetInt("blockD2_" + i, 0);
            // The numDiscovered key marks a level with saved discovery data. Only then are its s
            // key and its l keys with suffixes 0 to 9 deleted.
            if (PlayerPrefs.HasKey("numDiscovered" + i))
            {
                //progress reset
                PlayerPrefs.DeleteKey("numDiscovered" + i);
                PlayerPrefs.DeleteKey("s" + i);
                for (int j = 0; j < 10; j++)
                {
                    if (PlayerPrefs.HasKey("l" + i + "_" + j))
                    {
                        PlayerPrefs.DeleteKey("l" + i + "_" + j);
                    }
                }
            }
            // The number of t keys per level matches the level's stage size: 4 in stage 1, 6 in
            // stage 2 and 9 in stage 3. Only keys that already exist are set to 0.
            if (i < 4)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (PlayerPrefs.HasKey("t" + i + "_" + j))
                    {
                        PlayerPrefs.SetInt("t" + i + "_" + j, 0);
                    }
                }
            }
            else if (i < 10)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (PlayerPrefs.HasKey("t" + i + "_" + j))
                    {
                        PlayerPrefs.SetInt("t" + i + "_" + j, 0);
                    }
                }
            }
            else if (i < 19)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (PlayerPrefs.HasKey("t" + i + "_" + j))
                    {
                        PlayerPrefs.SetInt("t" + i + "_" + j, 0);
                    }
                }
            }

        }
        // Reloading this scene runs Start again, so counts, labels, colors and the page position
        // reflect the cleared data.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void openResetPanel()
    {
        playSound();
        resetPanel.SetActive(true);
    }

    public void closeResetPanel()
    {
        playSound();
        resetPanel.SetActive(false);
    }

    public void mainMenu()
    {
        playSound();
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Level 0 is always playable. Setting stage before loading makes the next visit to this screen
    /// open on that level's page.
    /// </summary>
    public void loadLevel0()
    {
        playSound();
        PlayerPrefs.SetInt("stage", 1);
        StartCoroutine(loadScreen1(0));
        
    }

    public void loadLevel1()
    {
        playSound();
        // Levels 1 to 3 unlock only after level 0 is completed; until then the hint panel is shown
        // instead.
        if (PlayerPrefs.GetInt("completed0") != 2)
        {
            hintPanel2.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("stage", 1);
            StartCoroutine(loadScreen1(1));
        }
    }

    public void loadLevel2()
    {
        playSound();
        if (PlayerPrefs.GetInt("completed0") != 2)
        {
            hintPanel2.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("stage", 1);
            StartCoroutine(loadScreen1(2));
        }
    }

    public void loadLevel3()
    {
        playSound();
        if (PlayerPrefs.GetInt("completed0") != 2)
        {
            hintPanel2.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("stage", 1);
            StartCoroutine(loadScreen1(3));
        }
    }

    public void loadLevel4()
    {
        playSound();
        // Uses the stage-1 count taken in Start, so a level finished since this scene loaded does
        // not count until the screen is entered again.
        if (numComplete1 == 4)
        {
            PlayerPrefs.SetInt("stage", 2);
            StartCoroutine(loadScreen2(4));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel5()
    {
        playSound();
        if (numComplete1 == 4)
        {
            PlayerPrefs.SetInt("stage", 2);
            StartCoroutine(loadScreen2(5));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel6()
    {
        playSound();
        if (numComplete1 == 4)
        {
            PlayerPrefs.SetInt("stage", 2);
            StartCoroutine(loadScreen2(6));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel7()
    {
        playSound();
        if (numComplete1 == 4)
        {
            PlayerPrefs.SetInt("stage", 2);
            StartCoroutine(loadScreen2(7));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel8()
    {
        playSound();
        if (numComplete1 == 4)
        {
            PlayerPrefs.SetInt("stage", 2);
            StartCoroutine(loadScreen2(8));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel9()
    {
        playSound();
        if (numComplete1 == 4)
        {
            PlayerPrefs.SetInt("stage", 2);
            StartCoroutine(loadScreen2(9));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel10()
    {
        playSound();
        // Stage 3 opens only when all six stage-2 levels are completed; stage-1 progress is not
        // checked here.
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(10));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel11()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(11));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel12()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(12));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel13()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(13));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel14()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(14));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel15()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(15));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel16()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(16));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel17()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(17));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    public void loadLevel18()
    {
        playSound();
        if (numComplete2 == 6)
        {
            PlayerPrefs.SetInt("stage", 3);
            StartCoroutine(loadScreen3(18));
        }
        else
        {
            hintPanel3.SetActive(true);
        }
    }

    /// <summary>
    /// Same loading pattern as loadScreen1, but it targets the "Random1" scene.
    /// </summary>
    IEnumerator loadRandom()
    {
        loadingScreen1.SetActive(true);
        async = SceneManager.LoadSceneAsync("Random1");
        // With activation held back, Unity stops the reported progress at 0.9 until activation is
        // allowed. That value is the cue to fill the slider and let the scene switch.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            slider1.value = async.progress;
            if (async.progress == 0.9f)//fake
            {
                slider1.value = 1.0f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    IEnumerator loadScreen1(int level)
    {
        loadingScreen1.SetActive(true);
        async = SceneManager.LoadSceneAsync("level" + level);
        async.allowSceneActivation = false;
        // Polls once per frame. The loop ends when the scene activates, and this screen is
        // unloaded at that point.
        while (!async.isDone)
        {
            slider1.value = async.progress;
            if (async.progress == 0.9f)
            {
                slider1.value = 1.0f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    IEnumerator loadScreen2(int level)
    {
        loadingScreen2.SetActive(true);
        async = SceneManager.LoadSceneAsync("level" + level);
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            slider2.value = async.progress;
            if (async.progress == 0.9f)
            {
                slider2.value = 1.0f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    IEnumerator loadScreen3(int level)
    {
        loadingScreen3.SetActive(true);
        async = SceneManager.LoadSceneAsync("level" + level);
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            slider3.value = async.progress;
            if (async.progress == 0.9f)
            {
                slider3.value = 1.0f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Every button handler except openRandomHelp calls this first.
    /// </summary>
    void playSound()
    {
        // GetInt returns 0 when "fx" was never stored, so sound stays off until another screen
        // sets the key.
        if (PlayerPrefs.GetInt("fx") == 0)
        {
            return; //sound is off
        }
        // One-shot playback at 0.4 volume, so rapid presses can overlap instead of cutting each
        // other off.
        audioSrc.PlayOneShot(buttonClip, 0.4f);
    }

    /// <summary>
    /// Fills the stage's ad slider by 0.005 per frame. It calls Advertisement.Show after about 180
    /// frames, once progress reaches 0.9, and then ends. A stage other than 1 to 3 shows nothing.
    /// </summary>
    IEnumerator openBanner1(int stage)
    {
        float prog = 0f;
        if(stage == 1)
        {
            adScreen1.SetActive(true);
            while (prog < 1)
            {
                prog += 0.005f;
                adSlider1.value = prog;
                if (prog >= 0.9f)
                {
                    // The callback hides the overlay whatever the ShowResult is, whether the ad
                    // finished, was skipped or failed.
                    Advertisement.Show("video", new ShowOptions { resultCallback = closeBanner1 });
                    yield break;
                }
                yield return null;
            }
        }
        else if (stage == 2)
        {
            adScreen2.SetActive(true);
            while (prog < 1)
            {
                prog += 0.005f;
                adSlider2.value = prog;
                if (prog >= 0.9f)
                {
                    Advertisement.Show("video", new ShowOptions { resultCallback = closeBanner2 });
                    yield break;
                }
                yield return null;
            }
        }
        else if (stage == 3)
        {
            adScreen3.SetActive(true);
            while (prog < 1)
            {
                prog += 0.005f;
                adSlider3.value = prog;
                if (prog >= 0.9f)
                {
                    Advertisement.Show("video", new ShowOptions { resultCallback = closeBanner3 });
                    yield break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Same flow as openBanner1, but it requests the "rewardedVideo" placement instead of "video".
    /// </summary>
    IEnumerator openBanner2(int stage)
    {
        float prog = 0f;
        if (stage == 1)
        {
            adScreen1.SetActive(true);
            while (prog < 1)
            {
                prog += 0.005f;
                adSlider1.value = prog;
                if (prog >= 0.9f)
                {
                    Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = closeBanner1 });
                    yield break;
                }
                yield return null;
            }
        }
        else if (stage == 2)
        {
            adScreen2.SetActive(true);
            while (prog < 1)
            {
                prog += 0.005f;
                adSlider2.value = prog;
                if (prog >= 0.9f)
                {
                    Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = closeBanner2 });
                    yield break;
                }
                yield return null;
            }
        }
        else if (stage == 3)
        {
            adScreen3.SetActive(true);
            while (prog < 1)
            {
                prog += 0.005f;
                adSlider3.value = prog;
                if (prog >= 0.9f)
                {
                    Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = closeBanner3 });
                    yield break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Ignores the result; it only removes the stage-1 overlay so the level buttons can be used
    /// again.
    /// </summary>
    private void closeBanner1(ShowResult result)
    {
        adScreen1.SetActive(false);
    }

    private void closeBanner2(ShowResult result)
    {
        adScreen2.SetActive(false);
    }

    private void closeBanner3(ShowResult result)
    {
        adScreen3.SetActive(false);
    }
}

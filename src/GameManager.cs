/*
 * Runs one puzzle scene: it loads the word list named by the stored currentCategory from
 * Resources, lays out each word as shuffled letter tiles plus an equal row of answer slots, and
 * judges the word Controller builds from them. statu gates input: WaitForAnimation sets Anim,
 * waits 0.4 seconds, then returns to Ready, moves to the next word, or ends the category as
 * Completed. Progress, hint balance and sound and music settings live in PlayerPrefs, which the
 * menu scene also reads. Start dereferences AdHandler.singleton without a null check, so that
 * object must already exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public Statu statu;
    /// <summary>
    /// JSON shape expected in a category text asset: an object with a words array whose items each
    /// hold one word string.
    /// </summary>
    [Serializable] public class WordList { public List<Word> words; }
    [Serializable] public class Word { public string word; }
    public List<Word> words;
    public List<GameObject> allLetters, allSelectedLetters;
    public string currentWord, createdWord;
    /// <summary>
    /// wordCount is the index of the word on screen and starts at -1 because GetNewWord increments
    /// before use; tempWordCount is the last index of the unfiltered list.
    /// </summary>
    int wordCount, tempWordCount;
    /// <summary>
    /// Controller handles input only in Ready; Anim blocks it while a spawn, correct or wrong
    /// animation plays.
    /// </summary>
    public enum Statu { None, Anim, Ready, Completed };

    public Transform letterPlace, createdWordPlace;
    public GameObject letterPrefab, selectedLetterPrefab, bgMusicPrefab;
    public GameObject[] screens;
    public Text totalWordText, hintText, completedText;
    public bool paused, completed;
    public Image soundImg, musicImg;
    public Sprite soundOn, soundOff, musicOn, musicOff;

    public GameObject bgMusic;
    public AudioClip completedSound, wrongSound;

    bool requestReward;

    void Start()
    {
        string currentCategory = PlayerPrefs.GetString("currentCategory");
        // The category key doubles as the Resources asset name; an unknown key makes
        // Resources.Load return null and the next line throws.
        TextAsset textJson = Resources.Load<TextAsset>(currentCategory);
        WordList list = JsonUtility.FromJson<WordList>(textJson.text);
        // Taken before the daily filter shrinks words, so it keeps the last index of the full
        // list; for 10 words it is 9.
        tempWordCount = list.words.Count - 1;
        words = list.words;

        if (currentCategory == "daily")
        {
            wordCount = -1;
            // Leaves words holding only the entry at index dailyCount, so a daily session is one
            // puzzle and counts as 1/1.
            words.RemoveAll(x => x != words[PlayerPrefs.GetInt("dailyCount")]);
        }
        else
        {
            // Resume rule: a saved lastWord of 0, or one at or past the last index, restarts from
            // the first word; otherwise GetNewWord lands on the saved index, e.g. saved 4 gives
            // wordCount 3, then 4 after its increment.
            if (PlayerPrefs.GetInt(currentCategory + "lastWord") == 0 || PlayerPrefs.GetInt(currentCategory + "lastWord") >= words.Count - 1)
            {
                wordCount = -1;
            }
            else
            {
                wordCount = PlayerPrefs.GetInt(currentCategory + "lastWord") - 1;
            }
        }

        allLetters = new List<GameObject>();
        allSelectedLetters = new List<GameObject>();

        statu = Statu.None;

        hintText.text = "Hint (" + PlayerPrefs.GetInt("hint") + ")";

        requestReward = false;

        // A BgMusic object carried over from an earlier scene is reused so the music keeps
        // playing; the prefab is used only when none is found.
        bgMusic = GameObject.Find("BgMusic");

        if (bgMusic == null)
        {
            bgMusic = Instantiate(bgMusicPrefab, Vector3.zero, Quaternion.identity);
            bgMusic.name = "BgMusic";
        }

        DontDestroyOnLoad(bgMusic);


        // Must follow the list and wordCount setup above, since GetNewWord increments wordCount
        // and appends to both lists.
        GetNewWord();
        CheckSound();
        CheckMusic();


        RequestInterstitialAd();
        // One interstitial is attempted after the delay; the coroutine ends with this object when
        // the scene unloads.
        StartCoroutine(ShowInterstitialAd());
        RequestRewardAd();
        AdHandler.singleton.RewardCallback.AddListener(RewardVideoComplete);
    }

    void RequestInterstitialAd()
    {
       
    }

    IEnumerator ShowInterstitialAd()
    {
        yield return new WaitForSeconds(Constants.INTERSTITIAL_SHOW_DELAY);
       
       AdHandler.singleton.ShowInterstitial();
    }

    void RequestRewardAd()
    {
    }

   void RewardVideoComplete()
    {
        // Adds REWARD_HINT to the stored balance, saves at once, and refreshes the label from the
        // stored value.
        PlayerPrefs.SetInt("hint", PlayerPrefs.GetInt("hint") + Constants.REWARD_HINT);
        PlayerPrefs.Save();
        hintText.text = "Hint (" + PlayerPrefs.GetInt("hint") + ")";
    }

    void Update()
    {
        // Escape opens the pause screen exactly like PauseBtn and is ignored while paused or after
        // completion.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!paused && !completed)
            {
                AdHandler.singleton.ShowInterstitial();
                paused = true;
                OpenScreen(0);
                screens[0].transform.GetChild(2).GetComponent<Text>().text = "Watch a video " + Constants.REWARD_HINT + " hint";
            }
        }
    }

    void CheckSound()
    {
        // 0, which is also what GetInt returns for an unset key, means sound on; 1 means muted.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            soundImg.sprite = soundOn;
            GetComponent<AudioSource>().mute = false;

        }
        else
        {
            soundImg.sprite = soundOff;
            GetComponent<AudioSource>().mute = true;
        }
    }

    void CheckMusic()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            musicImg.sprite = musicOn;
            if (bgMusic != null)
            {
                bgMusic.GetComponent<AudioSource>().mute = false;
            }
            
        }
        else
        {
            musicImg.sprite = musicOff;
            if (bgMusic != null)
            {
                bgMusic.GetComponent<AudioSource>().mute = true;
            }
        }
    }

    /// <summary>
    /// Fisher–Yates shuffle: n walks down from the last index and each position swaps with a random
    /// index in 0..n, so every ordering is equally likely; strings of zero or one character come
    /// back unchanged.
    /// </summary>
    public string Shuffle(string str)
    {
        char[] array = str.ToCharArray();
        System.Random rng = new System.Random();
        int n = array.Length;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            char temp = array[k];
            array[k] = array[n];
            array[n] = temp;
        }
        return new string(array);
    }

    /// <summary>
    /// Appends getLetter to createdWord and writes it into answer slot getLetterID. ID -1 means
    /// redraw every slot instead: a slot whose name starts with SelectedLetter is cleared, while a
    /// slot renamed by HintBtn shows its name, so hinted letters survive a reset. Callers pass an
    /// empty string with -1.
    /// </summary>
    public void UpdateCreatedWord(string getLetter, int getLetterID)
    {
        if (getLetterID == -1)
        {
            createdWord += getLetter;
            for (int i = 0; i < allSelectedLetters.Count; i++)
            {
                if (!allSelectedLetters[i].name.StartsWith("SelectedLetter"))
                {
                    allSelectedLetters[i].transform.GetChild(1).GetComponent<Text>().text = allSelectedLetters[i].name;
                }
                else
                {
                    allSelectedLetters[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                }
            }
        }
        else
        {
            createdWord += getLetter;
            allSelectedLetters[getLetterID].transform.GetChild(1).GetComponent<Text>().text = getLetter;
        }
    }

    /// <summary>
    /// Advances to the next word, removes the previous tiles and slots, and builds one tile plus
    /// one empty slot per character. Destroy takes effect at frame end, so childCount stays fixed
    /// while these loops index the children.
    /// </summary>
    public void GetNewWord()
    {
        wordCount++;
        // Shows a 1-based position, e.g. wordCount 0 of 12 words reads 1/12.
        totalWordText.text = (wordCount + 1) + "/" + words.Count;

        if (letterPlace.childCount > 0)
        {
            for (int i = 0; i < letterPlace.childCount; i++)
            {
                Destroy(letterPlace.GetChild(i).gameObject);
            }
        }
        if (createdWordPlace.childCount > 0)
        {
            for (int i = 0; i < createdWordPlace.childCount; i++)
            {
                Destroy(createdWordPlace.GetChild(i).gameObject);
            }
        }

        currentWord = words[wordCount].word;
        string shuffledWord = Shuffle(currentWord);
        char[] charArray = shuffledWord.ToCharArray();

        if (charArray.Length >= 5)
        {
            letterPlace.GetComponent<GridLayoutGroup>().constraintCount = 3;
        }
        else
        {
            letterPlace.GetComponent<GridLayoutGroup>().constraintCount = 2;
        }

        for (int i = 0; i < charArray.Length; i++)
        {
            GameObject newLetter = Instantiate(letterPrefab, Vector2.zero, Quaternion.identity);
            // The tile's name is its letter; Controller passes it to UpdateCreatedWord, so it must
            // stay one character.
            newLetter.name = charArray[i].ToString();
            newLetter.transform.SetParent(letterPlace, false);
            newLetter.transform.localScale = Vector2.one;
            newLetter.transform.GetChild(0).GetComponent<Text>().text = string.Empty + charArray[i];
            newLetter.GetComponent<Image>().color = Constants.LETTER_NORMAL_COLOR;
            newLetter.GetComponent<Animator>().Play("LetterSpawn");
            allLetters.Add(newLetter);

            GameObject newSelectedLetter = Instantiate(selectedLetterPrefab, Vector2.zero, Quaternion.identity);
            newSelectedLetter.transform.SetParent(createdWordPlace, false);
            newSelectedLetter.transform.localScale = Vector2.one;
            // Slots are added in the word's order, so allSelectedLetters[i] is the slot for letter
            // i of currentWord.
            allSelectedLetters.Add(newSelectedLetter);
        }

        // Input stays blocked until the spawn window ends.
        StartCoroutine(WaitForAnimation("Spawn"));
    }

    /// <summary>
    /// Ordinal string comparison, so letters must be picked in the word's exact order; for the word
    /// TEA, picking E then A then T fails. A wrong answer returns tiles to the normal color; a
    /// right one leaves them selected until replaced.
    /// </summary>
    public void CheckCreatedWord()
    {
        if (createdWord == currentWord)
        {
            for (int i = 0; i < allLetters.Count; i++)
            {
                allLetters[i].GetComponent<Animator>().Play("LetterCorrect");
            }
            StartCoroutine(WaitForAnimation("Correct"));
        }
        else
        {
            createdWord = string.Empty;
            // Clearing createdWord first makes the redraw empty every slot except hinted ones.
            UpdateCreatedWord(string.Empty, -1);
            for (int i = 0; i < allLetters.Count; i++)
            {
                allLetters[i].GetComponent<Image>().color = Constants.LETTER_NORMAL_COLOR;
                allLetters[i].GetComponent<Animator>().Play("LetterWrong");
            }
            StartCoroutine(WaitForAnimation("Wrong"));
        }
    }

    IEnumerator WaitForAnimation(string animName)
    {
        statu = Statu.Anim;
        yield return new WaitForSeconds(0.4f);
        if (animName == "Spawn")
        {
            statu = Statu.Ready;
        }
        else if (animName == "Correct")
        {
            // With 5 words the last index is 4, so a correct answer at wordCount 4 completes the
            // category.
            if (wordCount < words.Count - 1)
            {
                // The lists are emptied here because GetNewWord only appends, and slot indexes
                // must start again at 0 for the new word.
                allLetters.Clear();
                allSelectedLetters.Clear();
                createdWord = string.Empty;
                UpdateCreatedWord(createdWord, -1);
                GetNewWord();
            }
            else
            {
                GetComponent<AudioSource>().PlayOneShot(completedSound);
                createdWord = string.Empty;
                UpdateCreatedWord(createdWord, -1);
                statu = Statu.Completed;

                completed = true;
                OpenScreen(1);
                completedText.text = "Congrats!\n you earn " + Constants.DAILY_HINT + " hint";

                if (PlayerPrefs.GetString("currentCategory") == "daily")
                {
                    // Credit is given only while dailyCount is below the list's last index, so it
                    // stops there; with 10 daily words, dailyCount 8 becomes 9 and pays, and a
                    // later finish at 9 pays nothing.
                    if (PlayerPrefs.GetInt("dailyCount") < tempWordCount)
                    {
                        PlayerPrefs.SetInt("dailyCount", PlayerPrefs.GetInt("dailyCount") + 1);

                        PlayerPrefs.SetInt("hint", PlayerPrefs.GetInt("hint") + Constants.DAILY_HINT);
                        PlayerPrefs.Save();
                        hintText.text = "Hint (" + PlayerPrefs.GetInt("hint") + ")";
                    }
                }
                else
                {
                    // A value of 1 under the category key is what Menu counts as completed; the
                    // resume point is reset so the next visit starts at the first word.
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("currentCategory"), 1);
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("currentCategory") + "lastWord", 0);
                    PlayerPrefs.Save();
                }

            }
        }
        else if (animName == "Wrong")
        {
            // The error sound plays only after the 0.4-second wait, together with the return to
            // Ready.
            GetComponent<AudioSource>().PlayOneShot(wrongSound);
            statu = Statu.Ready;
            createdWord = string.Empty;
            UpdateCreatedWord(createdWord, -1);
        }
    }

    /// <summary>
    /// -1 hides the pause screen, 0 shows it, 1 shows the completed screen; other ids do nothing.
    /// Screens are animated, not switched on or off.
    /// </summary>
    void OpenScreen(int id)
    {
        if (id == -1)
        {
            screens[0].GetComponent<Animator>().Play("PausedHide");
        }
        else if (id == 0)
        {
            screens[0].GetComponent<Animator>().Play("PausedShow");
        }
        else if (id == 1)
        {
            screens[1].GetComponent<Animator>().Play("CompletedShow");
        }
    }

    public void SoundBtn()
    {
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            PlayerPrefs.SetInt("sound", 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            PlayerPrefs.Save();
        }
        CheckSound();
    }

    public void MusicBtn()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            PlayerPrefs.SetInt("music", 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("music", 0);
            PlayerPrefs.Save();
        }
        CheckMusic();
    }

    public void HintBtn()        // hint butonunun calismasi icin yapilanlar
    {
        // checkLettersEmpty must hold, which guarantees at least one empty slot, so the random
        // retry loop below can always finish.
        if (statu == Statu.Ready && PlayerPrefs.GetInt("hint") > 0 && !paused && !completed && checkLettersEmpty() && !waitForHint)
        {
            waitForHint = true;
            PlayerPrefs.SetInt("hint", PlayerPrefs.GetInt("hint") - 1);
            PlayerPrefs.Save();
            hintText.text = "Hint (" + PlayerPrefs.GetInt("hint") + ")";
            char[] charArray = currentWord.ToCharArray();
            int randomLetter = UnityEngine.Random.Range(0, charArray.Length);
            // Retries random positions until checkLettersForHint accepts one.
            while (checkLettersForHint(charArray[randomLetter].ToString(), randomLetter) == false)
            {
                randomLetter = UnityEngine.Random.Range(0, charArray.Length);
            }
            // Renaming the slot to its letter marks it as hinted, which the -1 redraw in
            // UpdateCreatedWord relies on.
            allSelectedLetters[randomLetter].transform.name = charArray[randomLetter].ToString();
            allSelectedLetters[randomLetter].transform.GetChild(1).GetComponent<Text>().text = charArray[randomLetter].ToString();
            waitForHint = false;
        }
    }
    bool waitForHint;
    /// <summary>
    /// Rejects a position only when its slot already shows the correct letter; an empty slot, or
    /// one showing a different letter, is accepted and overwritten.
    /// </summary>
    bool checkLettersForHint(string getChar, int getRandomLetter)
    {
        if (allSelectedLetters[getRandomLetter].transform.GetChild(1).GetComponent<Text>().text != string.Empty)  // eger bir harf yerlesmisse
        {
            if (allSelectedLetters[getRandomLetter].transform.GetChild(1).GetComponent<Text>().text == getChar)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Returns true at the first empty slot; false when every slot is filled or there are no slots.
    /// </summary>
    bool checkLettersEmpty()     // bos harfin olup olmadiginin kontrolu
    {
        for (int i = 0; i < allSelectedLetters.Count; i++)
        {
            if (allSelectedLetters[i].transform.GetChild(1).GetComponent<Text>().text == string.Empty)
            {
                return true;
            }
        }
        return false;
    }

    public void PauseBtn()
    {
        if (!paused && !completed)
        {
            // An interstitial is requested every time the pause screen opens.
            AdHandler.singleton.ShowInterstitial();
            paused = true;
            OpenScreen(0);
            screens[0].transform.GetChild(2).GetComponent<Text>().text = "Watch a video " + Constants.REWARD_HINT + " hint";
        }
    }

    /// <summary>
    /// The hint is credited later through RewardVideoComplete when AdHandler invokes
    /// RewardCallback.
    /// </summary>
    public void WatchBtn() {

        AdHandler.singleton.ShowRewardVideo();
       
    }

    public void ContinueBtn()
    {
        paused = false;
        OpenScreen(-1);
    }

    /// <summary>
    /// The resume point is saved only when leaving from the pause screen and not on the last word;
    /// e.g. paused on index 4 of 10 stores 4. A daily session has one word, so 0 &lt; 0 fails and
    /// nothing is stored.
    /// </summary>
    public void MenuBtn()
    {
        if (paused)
        {
            if (wordCount < words.Count - 1)
            {
                string currentCategory = PlayerPrefs.GetString("currentCategory");
                PlayerPrefs.SetInt(currentCategory + "lastWord", wordCount);
                PlayerPrefs.Save();
            }
        }
        SceneManager.LoadScene("Menu");
    }
}

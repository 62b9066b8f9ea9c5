/*
 * Runs the menu scene: grants starting hints on first launch, unlocks the daily button once a day
 * has passed since the last daily start, lists categories from the categories JSON resource, and
 * opens the game scene for the chosen one. The choice reaches GameManager through the
 * currentCategory and currentCategoryName PlayerPrefs keys. Completion keys written by GameManager
 * drive the progress ring, which Update animates half a percent per frame toward its target. Sound
 * and music toggles share PlayerPrefs keys with the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using UnityEngine.Advertisements;
using System;
using System.Globalization;

public class Menu : MonoBehaviour
{
    [Serializable] public class CategoryList { public List<Category> categories; }
    /// <summary>
    /// name is the label shown, file is both the Resources word list and the PlayerPrefs completion
    /// key, and icon is a sprite name under CategoryIcons.
    /// </summary>
    [Serializable] public class Category { public string name, file, icon; }
    public List<Category> categories;

    public GameObject[] screens;
    public Image soundImg, musicImg, percentImg;
    public Sprite soundOn, soundOff, musicOn, musicOff;
    public GameObject categoryPrefab, bgMusicPrefab;

    public RectTransform contentCategories;
    public Text percentText, hintText;

    /// <summary>
    /// percentForImg is the target completion percent; percentFill is the value currently shown and
    /// rises toward it.
    /// </summary>
    float percentForImg, percentFill;
    bool requestReward;

    public GameObject bgMusic;
    public Button dailyBtn;
    
    void Start ()
    {
        // firstTime reads 0 until set here, so DayCheck is skipped on first launch and the daily
        // button keeps its scene setup.
        if (PlayerPrefs.GetInt("firstTime") == 0)
        {
            PlayerPrefs.SetInt("hint", Constants.START_HINT);
            PlayerPrefs.SetInt("firstTime", 1);
            PlayerPrefs.Save();
        }
        else {
            DayCheck();
        }

        TextAsset textJson = Resources.Load<TextAsset>("categories");
        CategoryList list = JsonUtility.FromJson<CategoryList>(textJson.text);
        categories = list.categories;

        hintText.text = "Hint : " + PlayerPrefs.GetInt("hint");

        bgMusic = GameObject.Find("BgMusic");

        if (bgMusic == null)
        {
            bgMusic = Instantiate(bgMusicPrefab, Vector3.zero, Quaternion.identity);
            bgMusic.name = "BgMusic";
        }


        DontDestroyOnLoad(bgMusic);

        OpenScreen(0);
        CheckPercent();
        CheckSound();
        CheckMusic();


        if(AdHandler.singleton)
            AdHandler.singleton.RewardCallback.AddListener(RewardVideoComplete);

        RequestRewardAd();
    }

    void DayCheck()
    {
        // No daily puzzle has been started yet, so the button keeps its scene setup.
        if (!PlayerPrefs.HasKey("PlayDate"))
        {
            return;
        }
        string previousTime = PlayerPrefs.GetString("PlayDate");
        // PlayDate is written in the invariant culture, so a culture change can't break this parse.
        DateTime oldDate = Convert.ToDateTime(previousTime, CultureInfo.InvariantCulture);
        // TimeSpan.Days counts whole days, so 23 hours after the last daily start still reads 0
        // and keeps the button locked.
        if (DateTime.Now.Subtract(oldDate).Days >= 1)
        {
            dailyBtn.interactable = true;
            dailyBtn.transform.GetChild(0).GetComponent<Text>().text = "DAILY";
        }
        else
        {
            dailyBtn.interactable = false;
            dailyBtn.transform.GetChild(0).GetComponent<Text>().text = "DAILY - NEXT DAY";
        }
    }

    void RequestRewardAd() {
    }

    void RewardVideoComplete() {
        PlayerPrefs.SetInt("hint", PlayerPrefs.GetInt("hint") + Constants.REWARD_HINT);
        PlayerPrefs.Save();
        hintText.text = "Hint : " + PlayerPrefs.GetInt("hint");
    }

    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits only from the first screen.
            if (screens[0].activeInHierarchy == true)
            {
                Application.Quit();
            }
        }



        // percentForImg is always a whole number, so 0.5 steps land on it exactly; reaching 50
        // takes 100 frames.
        if (percentFill < percentForImg)
        {
            percentFill += 0.5f;
            percentText.text = "%" + Mathf.RoundToInt(percentFill);
            // fillAmount expects 0 to 1, hence the division by 100.
            percentImg.fillAmount = (percentFill / 100);
        }
	}

    void OpenScreen(int screenID)
    {
        for (int i = 0; i<screens.Length; i++)
        {
            if (i == screenID)
            {
                screens[i].SetActive(true);
            }
            else
            {
                screens[i].SetActive(false);
            }
        }
    }

    void CheckPercent()
    {
        int completedCategoryCount;
        int totalCategoryCount = categories.Count;

        completedCategoryCount = 0;

        for (int i = 0; i < categories.Count; i++)
        {
            if (PlayerPrefs.GetInt(categories[i].file) == 1)
            {
                completedCategoryCount++;
            }
        }
        // Integer division rounds down before the float assignment: 1 of 3 completed gives 33. An
        // empty category list makes totalCategoryCount 0 and the division throws.
        percentForImg = (completedCategoryCount * 100) / totalCategoryCount;
    }

    /// <summary>
    /// Only the icon changes here; muting of sound effects is applied by GameManager in the game
    /// scene.
    /// </summary>
    void CheckSound()
    {
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            soundImg.sprite = soundOn;
        }
        else
        {
            soundImg.sprite = soundOff;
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

    public void CategoriesBtn()
    {
        OpenScreen(1);
        // Buttons are built only the first time; later calls just reopen the screen, so completion
        // marks refresh only after the scene reloads.
        if (contentCategories.transform.childCount == 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                GameObject newCategory = Instantiate(categoryPrefab, Vector3.zero, Quaternion.identity);

                newCategory.transform.SetParent(contentCategories, false);
                newCategory.transform.localScale = Vector3.one;
                newCategory.transform.GetChild(0).GetComponent<Text>().text = string.Empty + categories[i].name;
                newCategory.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("CategoryIcons/" + categories[i].icon);

                if (PlayerPrefs.GetInt(categories[i].file) == 1)
                {
                    newCategory.transform.GetChild(2).GetComponent<Image>().enabled = true;
                    newCategory.transform.GetChild(2).GetComponent<Image>().color = Constants.COMPLETED_COLOR;
                }
                // A copy per iteration gives each listener its own index; capturing i directly
                // would give every button the final value of i.
                int j = i;
                newCategory.GetComponent<Button>().onClick.AddListener(() => OpenCategory(j));
                

                if (i == categories.Count - 1)
                {
                    // Sizes the scroll content for one category per row, e.g. cell height 100 plus
                    // spacing 20 with 5 categories gives 600.
                    contentCategories.sizeDelta = new Vector2(contentCategories.sizeDelta.x, 
                        (contentCategories.GetComponent<GridLayoutGroup>().cellSize.y + contentCategories.GetComponent<GridLayoutGroup>().spacing.y) * categories.Count);
                }
            }
        }
    }

    /// <summary>
    /// -1 selects the daily puzzle and stamps PlayDate with the current time for DayCheck to
    /// compare later; any other id must be a valid index into categories.
    /// </summary>
    public void OpenCategory(int id)
    {
        if (id == -1)
        {
            DateTime dtimeNow = DateTime.Now;
           string sTimeNow = Convert.ToString(dtimeNow, CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("currentCategory", "daily");
            PlayerPrefs.SetString("currentCategoryName", "Daily");
            PlayerPrefs.SetString("PlayDate", sTimeNow);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetString("currentCategory", categories[id].file);
            PlayerPrefs.SetString("currentCategoryName", categories[id].name);
            PlayerPrefs.Save();
        }

        AdHandler.singleton.ShowInterstitial();
        SceneManager.LoadScene("Game");
    }



    public void WatchBtn(){
        // The hint is credited through RewardVideoComplete, which Start subscribes only when the
        // ad object already existed.
        AdHandler.singleton.ShowRewardVideo();
    }

    public void MoreGamesBtn() {
        Application.OpenURL(Constants.MORE_GAMES_URL);
    }
}

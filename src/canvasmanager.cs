/*
 * Runs the in-game UI: panels, level number, player name, music toggle, pause and scene loads.
 * Start builds the SliderScript list from distanceMeter's children. While the game runs, Update
 * sorts that list by slider value and hangs the crown above the leader, whether player or enemy.
 * It reads and writes gamemanager's static levelRepeat, killedno and destroyObject. Name, music
 * and level are kept in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class canvasmanager : MonoBehaviour
{
    public static canvasmanager Instance;
    public List<SliderScript> sliders = new List<SliderScript>();
    public GameObject menuPanel, uIPanel, winPanel,namePanel, failPanel;
    public int levelNo;
    public TextMeshProUGUI levelText, shadowText, eliminatedText, eliminatedShadow, nameText;
    public Text LevelNum;
    public Transform distanceMeter;
    public GameObject crownPos;
    public AudioSource aS;
    public static int addNo;
    public TMP_InputField nameChange;
    string changedname;
    public GameObject PausePanel;
    bool isMusic = true;
    public GameObject MusicOn, MusicOff;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
        // The level number is the active scene's build index, so RetryMethod and NextLevel load
        // scenes by that index.
        levelNo = SceneManager.GetActiveScene().buildIndex;
        winPanel.SetActive(false);
        // On a repeat the menu is skipped, and the child of uIPanel's first child at the index
        // enemyscript stored in destroyObject is removed.
        if(!gamemanager.levelRepeat)
        {
            menuPanel.SetActive(true);
        }
        else
        {
            menuPanel.SetActive(false);
            DestroyImmediate(uIPanel.transform.GetChild(0).GetChild(gamemanager.destroyObject).gameObject);
        }
        crownPos = GameObject.Find("crown");
        namePanel.SetActive(false);
        nameText.text = PlayerPrefs.GetString("PlayerName", "Player");
        if (nameText.text == "")
        {
            nameText.text = "Player";
        }
        failPanel.SetActive(false);
        // GetInt returns 0 when the Music key is absent, so music starts off until MusicBtn saves
        // 1.
        isMusic = PlayerPrefs.GetInt("Music") == 1;
        if (PlayerPrefs.GetInt("Music") != 1)
        {
            MusicOn.SetActive(false);
            MusicOff.SetActive(true);
            GetComponent<AudioSource>().Stop();
        }
        else
        {
            MusicOn.SetActive(true);
            MusicOff.SetActive(false);
            GetComponent<AudioSource>().Play();
            
        }
    }
    private void Start()
    {
        foreach (Transform i in distanceMeter)
        {
            sliders.Add(i.GetComponent<SliderScript>());
        }
        DisplayInfo();
        aS = GetComponent<AudioSource>();
        print(gamemanager.levelRepeat);
    }
    public void ChangeMethod()
    {
        menuPanel.SetActive(false);
        namePanel.SetActive(true);
    }
    public void ExitMethod()
    {
        namePanel.SetActive(false);
        menuPanel.SetActive(true);
    }
    private void Update()
    {
        if (gamemanager.Instance.gameStart)
        {
            // Sorting is descending, so index 0 is the leader and the last index is the runner
            // EliminatedTextMethod removes.
            sliders = sliders.OrderByDescending(i => i.mainSlider.value).ToList();
        }
        // This also runs before the game starts, using the list's current order; the crown is
        // parented to the leader and placed 2.7 units above it.
        if (sliders[0].isPlayer)
        {
            playerScript player = sliders[0].Player.GetComponent<playerScript>();
            crownPos.transform.SetParent(player.transform);
            Vector3 pos = new Vector3(player.transform.position.x, player.transform.position.y + 2.7f, player.transform.position.z);
            crownPos.transform.position = pos;
        }
        else
        {
            enemyscript en = sliders[0].Player.GetComponent<enemyscript>();
            crownPos.transform.SetParent(en.transform);
            Vector3 pos = new Vector3(en.transform.position.x, en.transform.position.y + 2.7f, en.transform.position.z);
            crownPos.transform.position = pos;
        }
    }
    public void EliminatedTextMethod()
    {
        // Takes the last entry, the lowest slider value after the sort, shows its name and marks
        // it lost through its enemyforce and enemyscript components, so that object needs both.
        eliminatedText.text = sliders[sliders.Count - 1].Player.name;
        eliminatedShadow.text = sliders[sliders.Count - 1].Player.name;
        sliders[sliders.Count - 1].Player.GetComponent<enemyforce>().looseMethod();
        sliders[sliders.Count - 1].Player.GetComponent<enemyscript>().loose = true;
    }
    public void DisplayInfo()
    {
        levelText.text = "" + levelNo;
        shadowText.text = "" + levelNo;
        LevelNum.text = "竞赛 " + levelNo;
    }
    public void RetryMethod()
    {
        SceneManager.LoadScene(levelNo);
        
    }
    public void saveName()
    {
        changedname = nameChange.text;
        print(changedname);
        // An empty entry shows the default label but the empty string is still saved, and on the
        // next load Awake then shows Player.
        if(changedname != "")
        {
            nameText.text = changedname;
        }
        else
        {
            nameText.text = "玩家";
        }
        
        PlayerPrefs.SetString("PlayerName", changedname);
        namePanel.SetActive(false);
        menuPanel.SetActive(true);
    }
    public void MenuRetryMethod()
    {
        SceneManager.LoadScene(levelNo);
        gamemanager.levelRepeat = false;
        gamemanager.Instance.gameStart = true;
        gamemanager.killedno = 0;
        // addNo cycles 0, 1, 2, 0 across menu retries; being static, the count survives the scene
        // load.
        if (addNo == 2)
        {
            addNo = 0;
        }
        else
            addNo++;
    }
    public void exit()
    {
        Application.Quit();
        print("Quit");
    }
    public void PrivacyPolicy()
    {
        Application.OpenURL("https://games.example/privacy-policy.html");
    }
    public void NextLevel()
    {
        // The level advances only when killedno is exactly 1; otherwise the same scene reloads
        // with levelRepeat unchanged.
        if (gamemanager.killedno == 1)
        {
            levelNo++;
            gamemanager.levelRepeat = false;
            gamemanager.killedno = 0;
            PlayerPrefs.SetInt("Levels", levelNo);
        }
        SceneManager.LoadScene(levelNo);
    }
    public void MusicBtn()
    {
        isMusic =! isMusic;
        if (isMusic)
        {
            MusicOn.SetActive(true);
            MusicOff.SetActive(false);
            GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("Music", 1);
        }
        else
        {
            MusicOn.SetActive(false);
            MusicOff.SetActive(true);
            GetComponent<AudioSource>().Stop();
            PlayerPrefs.SetInt("Music", 0);
        }
    }
    public void PauseBtn()
    {
        PausePanel.SetActive(true);
        // A timeScale of 0 freezes deltaTime-based motion and WaitForSeconds timers until GoOn
        // restores 1.
        Time.timeScale = 0;
    }
    public void GoOn()
    {
        PausePanel.SetActive(false);
        Time.timeScale = 1;
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectLevelItem : MonoBehaviour {
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public Text levelNum;
    public Text levelDesc;
    public GameObject underDevPanel;
    public GameObject levelLockPanel;
    Button button;

    private void Awake()
    {
        // The Button must sit on this object. MarkDeveloping and LockLevel use it after Awake.
        button = GetComponent<Button>();

    }

    public void Init(int lvlNum, string lvlDesc, int starCount)
    {
        levelNum.text = lvlNum.ToString();
        levelDesc.text = lvlDesc;
        ShowStar(starCount);
    }
    /// <summary>
    /// Stars are only switched on, never off. A count of 0 or less shows none and 3 or more shows
    /// all three, so stars from an earlier call stay visible.
    /// </summary>
    public void ShowStar(int starCount)
    {
        if(starCount > 0)
        {
            star1.SetActive(true);
        }

        if (starCount > 1)
        {
            star2.SetActive(true);
        }

        if (starCount > 2)
        {
            star3.SetActive(true);
        }
    }


    /// <summary>
    /// 레벨을 선택하여 동적으로 씬을 전환하기 위한 함수
    /// </summary>
    /// <param name="levelName">원하는 레벨을 선택</param>
    public void LoadLevel(string levelName)
    {
        AudioManager.instance.Play(AudioType.Click);
        SceneManager.LoadScene(levelName);
    }
    /// <summary>
    /// 미개발 상태인 씬을 처리하기 위한 함수
    /// </summary>
    public void MarkDeveloping()
    {
        underDevPanel.SetActive(true);
        // Makes the tile unclickable while the overlay panel shows.
        button.interactable = false;
    }
    /// <summary>
    /// 레벨이 잠긴 상태인 씬을 처리하기 위한 함수
    /// </summary>
    public void LockLevel()
    {
        levelLockPanel.SetActive(true);
        button.interactable = false;
    }
}

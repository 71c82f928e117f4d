/*
 * Controls level 1's store modal, which is hidden at Start and shown by ShowModal. CloseModal
 * hides it with a back sound, and GoToStore loads the Store scene with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level01UI : MonoBehaviour
{
    public static Level01UI instance;

    public GameObject StoreModal;
    public Button nextLvlBtn;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        StoreModal.SetActive(false);
    }

    public void GoToStore()
    {
        AudioManager.instance.Play(AudioType.Click);
        SceneManager.LoadScene("Store");
    }

    public void CloseModal()
    {
        AudioManager.instance.Play(AudioType.Back);
        StoreModal.SetActive(false);
    }

    public void ShowModal()
    {
        StoreModal.SetActive(true);
    }
}

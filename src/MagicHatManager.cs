/*
 * Keeps a count of magic hats in a single surviving instance. The count is read from PlayerPrefs
 * in Start, defaulting to 3, and written back on pause and on quit.
 */
using UnityEngine;
using TMPro;

public class MagicHatManager : MonoBehaviour
{

    public static string magicHatId = "valdalor_magichat_quantity";

    public static int defaultValue = 3;
    public static MagicHatManager instance;

    public int numOfMagicHat;

    public int GetNumOfMagicHat()
    {
        return numOfMagicHat;
    }

    public void SetNumOfMagicHat(int quantity)
    {
        numOfMagicHat = quantity;
    }

    public void LoadMagicHatInfo()
    {
        numOfMagicHat = PlayerPrefs.GetInt(magicHatId, defaultValue);
    }

    public void SaveMagicHatInfo()
    {
        // Negative counts are stored as 0, e.g. -2 saves as 0, while the count in memory stays
        // unchanged.
        if (numOfMagicHat <= 0)
        {
            PlayerPrefs.SetInt(magicHatId, 0);
        }
        else
        {
            PlayerPrefs.SetInt(magicHatId, numOfMagicHat);
        }

    }

    public void AddMagicHat(int number)
    {
        // No bounds check; a negative number can push the count below zero until the next save
        // clamps it.
        numOfMagicHat = numOfMagicHat + number;
    }

    private void Awake()
    {
        // The boot scene loaded again brings a second manager; the first keeps its count.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // A duplicate destroyed in Awake must not reload the count or persist itself.
        if (instance != this)
            return;
        LoadMagicHatInfo();
        instance = this;
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnApplicationQuit()
    {
        SaveMagicHatInfo();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveMagicHatInfo();
        }
        else
        {

        }
    }
}

/*
 * Loads a 7 by 7 table of sprites from Resources when the object wakes and exposes it through a
 * static instance that is kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellMoldImageList : MonoBehaviour
{
    public static CellMoldImageList instance; 
    public List<List<Sprite>> listImage;

    public void LoadFromResources()
    {
        listImage = new List<List<Sprite>>();
        for (int i = 0; i < 7; i++)
        {
            List<Sprite> listItem = new List<Sprite>();
            for (int j = 0; j < 7; j++)
            {
                // listImage[i][j] gets the sprite whose path ends in cell_i-j, so i = 2, j = 5
                // reads cell_2-5.
                string path = "Textures/TENX_Play/cells/cell_" + i + "-" + j;
                // Resources.Load returns null for a missing asset, and that null is still added,
                // so every row keeps seven entries.
                Sprite image = Resources.Load<Sprite>(path);
                listItem.Add(image);
            }
            listImage.Add(listItem);
        }
    }

    public void Awake()
    {
        LoadFromResources();
        instance = this;
    }
    
    public void Start()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }
}

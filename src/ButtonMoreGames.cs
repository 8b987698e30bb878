using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Home's button for the newest game: shows that game's icon, downloaded from the address remote
/// config gives. The button keeps its own image when the download fails.
/// </summary>
public class ButtonMoreGames : MonoBehaviour
{
    public Image icon;

    public void LoadData(string url, int timeout)
    {
        StartCoroutine(LoadIcon(url, timeout));
    }

    IEnumerator LoadIcon(string url, int timeout)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
        request.timeout = timeout;
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("Load icon failed: " + request.error);
            yield break;
        }
        Texture2D texture = DownloadHandlerTexture.GetContent(request);
        icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}

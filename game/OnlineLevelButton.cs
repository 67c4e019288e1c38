/*
 * Presents one online puzzle slot: author, downloads, likes, rank and a thumbnail fetched from the
 * puzzle's image URI. Update compares dataContext and Rank with the values last shown and redraws
 * through OnDataContextChanged. That method hands the puzzle to the four buttons as their value,
 * or clears and disables them for an empty slot. Liking goes through the puzzle service, and
 * sharing passes the puzzle and thumbnail to the share scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValviTix.Services;

public class OnlineLevelButton : MonoBehaviour
{
	public ShadowedText downloadsText;
    public ShadowedText likesText;
    public ShadowedText ratingsText;
    public ShadowedText authorText;
    public ShadowedText rankLabel;

    public Transform thumbnail;
    public SpriteRenderer thumbnailRenderer;
    public GameObject thumbnailPlaceholder;
    public Vector2 thumbnailSize;
    public Thumbnail thumbnailTexture;

    public int Rank { get; set; }

    public GUIButton saveButton;
    public GUIButton rateButton;
    public GUIButton shareButton;
    public GUIButton playButton;
   
    public PuzzleData dataContext;
    private PuzzleData _currentDataContext;
    public string highLightColor = "orange";

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Starts at -2 so the first Update redraws even when dataContext is null and Rank is still 0.
    /// </summary>
    private int _rank = -2;
	// Update is called once per frame
	void Update () {
        // This is a reference comparison. Editing a field of the same PuzzleData object does not
        // redraw; assigning another object or changing Rank does.
        if (_currentDataContext != dataContext || _rank != Rank)
        {
            _rank = Rank;
            OnDataContextChanged(_currentDataContext, dataContext);
        }
	}

    void OnDataContextChanged(PuzzleData oldData, PuzzleData newData)
    {
        _currentDataContext = newData;

        if (_currentDataContext != null)
        {
            // update view with puzzle from service.
            authorText.Text = _currentDataContext.AuthorName;
            downloadsText.Text = _currentDataContext.downloadcount.ToString();
            likesText.Text = _currentDataContext.Likes.ToString();
            ratingsText.Text = "not rated";

            rankLabel.Text = string.Format("# {0}", Rank);

            // Each button carries the puzzle as its value, and the like handler reads it back from
            // there.
            playButton.value = saveButton.value = rateButton.value = shareButton.value = _currentDataContext;
            playButton.enabled = shareButton.enabled =  rateButton.enabled = saveButton.enabled = true;
            StartCoroutine(LoadThumbnailCoro());
        }
        else // no data context, empty slot
        {
            authorText.Text = "unknown";
            downloadsText.Text = string.Empty;
            likesText.Text = "0";
            ratingsText.Text = "0.0";

            HideThumbnail(0.3f);
            rankLabel.Text = string.Empty;
            playButton.value = saveButton.value = rateButton.value = shareButton.value = null;
            playButton.enabled = shareButton.enabled = rateButton.enabled = saveButton.enabled = false;
        }
    }

    IEnumerator LoadThumbnailCoro()
    {
        // The URI is read before the yield, so the download belongs to the puzzle shown when it
        // started.
        var url = _currentDataContext.imageuri;
        HideThumbnail(0.3f);
        var www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            Debug.Log("Found thumbnail:" + url);
            thumbnailTexture = new Thumbnail(www.texture);
            var sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            // Uniform scale from the tighter of the two ratios of thumbnailSize to the texture's
            // pixel size, which keeps the image's proportions. For example, thumbnailSize (200,
            // 150) with a 400x200 texture gives min(0.5, 0.75) = 0.5.
            var maxScale = Mathf.Min(thumbnailSize.x / www.texture.width, thumbnailSize.y / www.texture.height);
            thumbnailRenderer.gameObject.transform.localScale = new Vector3(maxScale, maxScale, 1);
            thumbnailRenderer.sprite = sprite;
            ShowThumbnail(1);
        }
        else
        {
            Debug.Log("Thumbnail not found: " + url);
            // On failure the placeholder stays visible, and a later share passes no thumbnail.
            thumbnailTexture = null;
        }
    }

    void ShowThumbnail(float fadeTime)
    {
        iTween.FadeTo(thumbnailRenderer.gameObject, 1, fadeTime);
        iTween.FadeTo(thumbnailPlaceholder, 0, fadeTime);
    }

    void HideThumbnail(float fadeTime)
    {
        iTween.FadeTo(thumbnailRenderer.gameObject, 0, fadeTime);
        iTween.FadeTo(thumbnailPlaceholder, 1, fadeTime);
    }

    void UpdateLikesCount()
    {
        if (_currentDataContext != null)
        {
            likesText.Text = _currentDataContext.Likes.ToString();
        }
        else
        {
            likesText.Text = "0";
        }
    }

    void PlayOnlineLevelButtonClicked(GUIButton button)
    {
    }

    void SaveOnlineLevelButtonClicked(GUIButton button)
    {
    }

    void LikeOnlineLevelButtonClicked(GUIButton button)
    {
        // The puzzle is captured here because the callback runs later. On success its Likes is
        // updated in place, and UpdateLikesCount is sent upwards from the button so that an
        // ancestor can reread it. This component is reached when the button sits beneath it.
        var pd = button.value as PuzzleData;
        PuzzleBank.SharedInstance.LikePuzzle(button.value as PuzzleData, CFHPlayer.SharedInstance.Id,
        (result)=>
        {
            if (result.Status == ServiceResponseStatus.Success)
            {
                if (result.Data.Succeeded)
                {
                    pd.Likes = result.Data.NewCount;
                    button.SendMessageUpwards("UpdateLikesCount", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    // Only the already-liked error shows a message. Other codes, and responses
                    // whose Status is not Success, are dropped without feedback.
                    switch ((PuzzleLikeErrorCode)result.Data.ErrorCode)
                    {
                        case PuzzleLikeErrorCode.Ok:
                            break;
                        case PuzzleLikeErrorCode.ErrorAlreadyLiked:
                            MessageBoxManager.ShowMessageBox(string.Empty,
                                "You already liked this puzzle.", string.Empty, string.Empty,
                                CFHMessageBoxButtons.Close);
                            break;
                    }
                }
            }
         });
    }

    void ShareOnlineLevelButtonClicked(GUIButton button)
    {
        if (_currentDataContext != null)
        {
            // The share scene's static fields are filled before ShareLevel so it can return to the
            // current level and show the downloaded thumbnail. That thumbnail is null if the
            // download failed or has not finished.
            ShareScene.NavigateBackTarget = Application.loadedLevelName;
            ShareScene.PuzzleThumbnail = thumbnailTexture;
            ShareScene.ShareLevel(_currentDataContext, false);
        }
        else
        {
            MessageBoxManager.ShowMessageBox("Sorry", "We can't share this puzle at the moment.", 
                string.Empty, string.Empty, CFHMessageBoxButtons.Close);
        }
    }

}

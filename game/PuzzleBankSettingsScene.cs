/*
 * Starts the shared scene music, offers a way back to the main menu, and can ask the puzzle bank
 * to create an app, logging the returned app data when the call succeeds.
 */
using BradaVik;
using ValviTix.Services;
using UnityEngine;

public class PuzzleBankSettingsScene : MonoBehaviour
{
    public GameObject progressUI;

    void Start()
    {
	    SoundManager.InvalidateInstance();
	    SoundManager.PlayMusicWhenReady(null, "SceneCommon", 1);
    }
	
    private void NavigateBack()
    {
        LevelLoader.LoadLevel("MainMenu");
    }

    private void CreateKnoxsRoomApp()
    {
        PuzzleBank bank = PuzzleBank.SharedInstance;
        bank.CreateApp(string.Empty, "KnoxsRoom", delegate(ServiceResponse<PuzzleApp> response)
        {
            ServiceResponseStatus status = response.Status;
            if (status != ServiceResponseStatus.Success)
            {
            }
            else
            {
                Debug.Log("App created:" + response.Data.ToString());
            }
        });
    }
}

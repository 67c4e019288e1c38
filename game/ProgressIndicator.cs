/*
 * A single on-screen busy indicator driven through static Show and Hide. Show reuses the cached
 * instance, else finds one in the scene, else instantiates ProgressIndicatorPrefab from Resources
 * and keeps it across scene loads. It then sets the text and activates the object. While active,
 * Update spins the icon and its shadow.
 */
using UnityEngine;

public class ProgressIndicator : MonoBehaviour
{
    public static ProgressIndicator myInstance;

    public Transform rotatingIcon;
    public Transform rotatingIconShadow;
    public float rotationSpeed = -20f;
    public ShadowedText text;
    public bool Enabled = true;

    public static void Show(string text)
    {
        var inst = myInstance;
        if( inst == null ) {
            inst = FindObjectOfType<ProgressIndicator>();
            if (inst == null )
            {
                var go = (GameObject)GameObject.Instantiate(Resources.Load("ProgressIndicatorPrefab"));
                inst = go.GetComponent<ProgressIndicator>();
                go.transform.position = new Vector3(0, 0, -5);
                DontDestroyOnLoad(go);
            }
            myInstance = inst;
        }

        if (inst != null)
        {
            inst.SetText(text);
            inst.gameObject.SetActive(true);
        }
    }

    public static void Hide()
    {
        if( myInstance != null ) {
            // Hide only deactivates the object, and only one that Show has cached. The object is
            // kept for the next Show.
            myInstance.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (rotatingIcon != null)
        {
            rotatingIcon.transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
        }

        if( rotatingIconShadow != null ){
            rotatingIconShadow.transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
        }
    }

    public void SetText(string text)
    {
        this.text.Text = text;
    }
}

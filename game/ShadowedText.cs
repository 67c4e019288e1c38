/*
 * Keeps a TextMesh and a child copy named "Shadow" showing the same text, with an offset and a
 * tint, so the text looks shadowed; it also runs in the editor. Start finds or adds the main
 * TextMesh and reuses or builds the shadow child. Update pushes Text into both meshes whenever it
 * differs from what is shown, or when forceUpdate is set, which also rebuilds the shadow once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowedText : MonoBehaviour
{
    public TextMesh mainText;
    public TextMesh shadowText;
    /// <summary>
    /// The source of truth; mainText.text is overwritten from it.
    /// </summary>
    public string Text = string.Empty;
    public bool forceUpdate;

    /// <summary>
    /// Offset is in the main text's local space. The default puts the shadow slightly right, down
    /// and behind.
    /// </summary>
    public Vector3 shadowOffset = new Vector3(.01f, -.01f, .01f);
    public Color shadowColor = new Color(0, 0, 0, 0.5f);
    public bool copyFontMaterial;
	private bool _inited;

	private float timeDelta;

    void Awake()
    {
    }

    void CreateShadow()
    {
        if (this.shadowText != null)
        {
            //so we can continue to use the DestroyImmediate() call..
            this.shadowText.gameObject.name = "DeletedShadowText - " + this.shadowText.gameObject.name;
            this.shadowText.transform.parent = null;
            DestroyImmediate(this.shadowText.gameObject);
        }
        ShadowedText temp = this.mainText.GetComponent<ShadowedText>();
        // Disabled while cloning, so the clone's copy of this component never gets Start before it
        // is destroyed just below.
        temp.enabled = false;
        GameObject tempShadow = (GameObject)GameObject.Instantiate(this.mainText.gameObject);
        temp.enabled = true;
        temp = tempShadow.GetComponent<ShadowedText>();
        if (temp != null)
        {
            GameObject.DestroyImmediate(temp);
        }
        this.shadowText = tempShadow.GetComponent<TextMesh>();
        this.shadowText.name = "Shadow";
        if (this.shadowText.font != null)
            this.shadowText.renderer.material = this.shadowText.font.material;
        this.shadowText.transform.parent = this.mainText.transform;
        this.shadowText.transform.localPosition = this.shadowOffset;
        // The clone inherited the main text's scale; as a child it must be one, or the scale would
        // apply twice.
        this.shadowText.transform.localScale = Vector3.one;
        this.shadowText.color = this.shadowColor;
        // This shifts the shadow a second time along its own axes. UpdateShadow later resets
        // localPosition to the offset alone.
        this.shadowText.transform.Translate(this.shadowOffset);
    }

    void Start()
    {
        this.Initialize();
    }

    private void Initialize()
    {
        if (this._inited)
        {
            return;
        }
        this._inited = true;

        this.mainText = this.gameObject.GetComponent<TextMesh>();
        if (this.mainText == null)
        {
            this.mainText = this.gameObject.AddComponent<TextMesh>();
        }
        // A TextMesh added here has no font yet, so it keeps its own material.
        if (this.mainText.font != null)
            this.mainText.renderer.material = this.mainText.font.material;

        // The child name matches the one CreateShadow assigns, so a shadow saved with the scene is
        // reused rather than duplicated.
        Transform t = this.transform.FindChild("Shadow");
        if (t == null)
        {
            this.CreateShadow();
        }
        else
        {
            this.shadowText = t.gameObject.GetComponent<TextMesh>();
            if (this.shadowText == null)
            {
                this.CreateShadow();
            }
        }
    }

    void Update()
    {
		this.timeDelta += Time.deltaTime;
        // Comparing against mainText.text means the component idles until Text changes. Any
        // outside edit to mainText.text gets overwritten.
        if (this.forceUpdate || this.Text != this.mainText.text)
        {
            this.timeDelta = 0;

            this.UpdateShadow();
        }
    }

    void UpdateShadow()
    {
        if (this.mainText == null)
        {
            return;
        }

        if (this.shadowText == null || this.forceUpdate)
        {
            this.CreateShadow();
        }

        this.mainText.text = this.Text;
        this.shadowText.text = this.Text;
        this.shadowText.transform.localPosition = this.shadowOffset;
        this.shadowText.color = this.shadowColor;
        // Cleared here, so a forced rebuild happens only once per request.
        this.forceUpdate = false;
    }
}

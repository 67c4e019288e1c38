/*
 * Raises or lowers the sorting order of every SpriteRenderer under this object by one when the
 * matching Inspector checkbox is ticked, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteHelper : MonoBehaviour
{
    public bool BringToTop;

    public bool SendToBack;

	void Update()
    {
        // The flag acts as a one-shot button: it is cleared right away, so each tick moves orders
        // by exactly one step.
        if (this.BringToTop)
        {
            this.BringToTop = false;
            SpriteRenderer[] renderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer renderer in renderers)
            {
                // All renderers shift together, so 2 and 5 become 3 and 6 and keep their order
                // relative to each other.
                renderer.sortingOrder = renderer.sortingOrder + 1;
            }
        }

        if (this.SendToBack)
        {
            this.SendToBack = false;
            SpriteRenderer[] renderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer renderer in renderers)
            {
                renderer.sortingOrder = renderer.sortingOrder - 1;
            }
        }
    }
}

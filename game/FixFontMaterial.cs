/*
 * Gives a TextMesh renderer its font's material when all three are present.
 */
using UnityEngine;

public class FixFontMaterial : MonoBehaviour
{
	void Start()
	{
		TextMesh mesh = this.gameObject.GetComponent<TextMesh>();
		if (mesh != null
			&& mesh.renderer != null 
			&& mesh.font != null)
		{
			mesh.renderer.material = mesh.font.material;
		}
	}
}

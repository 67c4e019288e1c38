/*
 * Puts the particle system renderers on this object and its children onto one sorting layer and
 * order, once at Awake. Because it runs in edit mode, this also happens in the editor.
 */
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class VFXSorter : MonoBehaviour 
{
    private readonly List<Renderer> _allRenderers = new List<Renderer>();

    /// <summary>
    /// Changing sortingLayer or sortingOrder after Awake has no effect until the object wakes
    /// again.
    /// </summary>
    public int sortingOrder;

    public string sortingLayer = "Default";

    private void Awake()
    {
        GetAllRenderers();
        SetRenderingLayerProperties();
    }

    private void SetRenderingLayerProperties()
    {
        foreach (Renderer r in _allRenderers)
        {
            r.sortingLayerName = sortingLayer;
            r.sortingOrder = sortingOrder;
        }
    }

    private void GetAllRenderers()
    {
        var ps = this.GetComponent<ParticleSystem>();

        var allPs = this.GetComponentsInChildren<ParticleSystem>();

        if (ps != null)
        {
            _allRenderers.Add(this.gameObject.renderer);
        }

        foreach (var p in allPs)
        {
            _allRenderers.Add(p.renderer);
        }
    }
}

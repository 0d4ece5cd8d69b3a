/*
 * Pooled slot piece of a wall. It remembers its colour for comparisons and tints its own material
 * instance with it. Enabling shows the mesh at scale (1, 1, 2); disabling hides it and detaches it
 * from any wall or pivot parent.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public sealed class WallFragment : Recyclable<WallFragment> {
    private MeshRenderer meshRenderer;
    private Color color;

    protected override void Awake() {
        base.Awake();
        
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void SetColor(Color c) {
        color = c;
        meshRenderer.material.color = c;
    }

    public Color GetColor() {
        return color;
    }
    
    protected override void OnEnabled() {
        meshRenderer.enabled = true;
        transform.localScale = new Vector3(1f, 1f, 2f);
    }

    protected override void OnDisabled() {
        meshRenderer.enabled = false;
        transform.SetParent(null);
    }
}

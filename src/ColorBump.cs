using UnityEngine;

/// <summary>
/// Turns the ball to its colour as the ball passes.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public sealed class ColorBump : Recyclable<ColorBump> {
    private MeshRenderer meshRenderer;

    protected override void Awake() {
        base.Awake();

        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void SetColor(Color c) {
        meshRenderer.material.color = c;
    }

    public Color GetColor() {
        return meshRenderer.material.color;
    }
}

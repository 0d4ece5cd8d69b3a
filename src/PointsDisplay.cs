using UnityEngine;

/// <summary>
/// Shows the points of a break. It kills itself after Parameters.POINTS_TIME.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public sealed class PointsDisplay : Recyclable<PointsDisplay> {
    private TextMesh textMesh;
    private float timeLeft;

    protected override void Awake() {
        base.Awake();

        textMesh = GetComponent<TextMesh>();
    }

    protected override void OnEnabled() {
        timeLeft = Parameters.POINTS_TIME;
    }

    public void SetText(string text) {
        textMesh.text = text;
    }

    private void Update() {
        timeLeft -= Time.deltaTime;
        if(timeLeft <= 0f) {
            Kill();
        }
    }
}

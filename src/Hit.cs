using UnityEngine;

/// <summary>
/// The burst on a perfect hit. It kills itself after Parameters.HIT_TIME.
/// </summary>
public sealed class Hit : Recyclable<Hit> {
    private float timeLeft;

    protected override void OnEnabled() {
        timeLeft = Parameters.HIT_TIME;
    }

    private void Update() {
        timeLeft -= Time.deltaTime;
        if(timeLeft <= 0f) {
            Kill();
        }
    }
}

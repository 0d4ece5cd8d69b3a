using UnityEngine;

/// <summary>
/// The shake is static state, so Shake works whether or not a camera is in the scene.
/// </summary>
public sealed class GameCamera : MonoBehaviour {
    private static float amplitude;
    private static float frequency;
    private static float duration;
    private static float time;

    private Vector3 rest;

    public static void Shake(float amplitude, float frequency, float duration) {
        GameCamera.amplitude = amplitude;
        GameCamera.frequency = frequency;
        GameCamera.duration = duration;
        time = 0f;
    }

    private void Awake() {
        rest = transform.position;
    }

    private void Update() {
        if(time >= duration) {
            transform.position = rest;
            return;
        }

        time += Time.deltaTime;
        transform.position = rest + new Vector3(amplitude * Mathf.Sin(2f * Mathf.PI * frequency * time), 0f, 0f);
    }
}

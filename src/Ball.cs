using UnityEngine;

public static class Ball {
    /// <summary>
    /// Set by Neuron.ColorChanged.
    /// </summary>
    internal static Color systemColor;

    public static Color GetSystemColor() {
        return systemColor;
    }
}

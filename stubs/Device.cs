// Stand-in for the phone's haptics: it writes the kind of vibration to the console.
using System;

public enum Vibration {
    Light,
    Heavy,
    Success
}

public static class Device {
    public static void Vibrate(Vibration vibration, bool force) {
        Console.WriteLine("vibrate " + vibration);
    }
}

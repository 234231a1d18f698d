// Stand-in for the Oculus Touch controllers (OVRInput) and the Oculus Platform (Request<T>, Models.PlatformInitialize).
// The host presses, releases and touches here; GetDown and GetUp are true in the one frame after the change.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput {
    public enum Button { One, Two, Three, PrimaryHandTrigger, SecondaryHandTrigger }
    public enum Touch { PrimaryIndexTrigger, SecondaryIndexTrigger }
    public enum Controller { Active }

    private static readonly HashSet<object> held = new HashSet<object>();
    private static readonly Dictionary<object, int> changedAt = new Dictionary<object, int>();

    public static bool Get(Button button, Controller controller = Controller.Active) => held.Contains(button);
    public static bool Get(Touch touch, Controller controller = Controller.Active) => held.Contains(touch);
    public static bool GetDown(Button button, Controller controller = Controller.Active) => held.Contains(button) && ChangedLastFrame(button);
    public static bool GetUp(Button button, Controller controller = Controller.Active) => !held.Contains(button) && ChangedLastFrame(button);

    // The host's part.
    public static void Press(Button button) => Set(button, true);
    public static void Release(Button button) => Set(button, false);
    public static void SetTouch(Touch touch, bool touching) => Set(touch, touching);

    private static void Set(object control, bool down) {
        if (down ? held.Add(control) : held.Remove(control)) changedAt[control] = EngineLoop.frameCount;
    }

    private static bool ChangedLastFrame(object control) => changedAt.TryGetValue(control, out int frame) && frame == EngineLoop.frameCount - 1;

    internal static void Reset() {
        held.Clear();
        changedAt.Clear();
    }
}

namespace Oculus.Platform {
    public class Request<T> {
        public Request(ulong requestID) {
            RequestID = requestID;
        }

        public ulong RequestID { get; }
    }
}

namespace Oculus.Platform.Models {
    // The answer to a platform initialisation request; the scripts read nothing from it.
    public class PlatformInitialize {
    }
}

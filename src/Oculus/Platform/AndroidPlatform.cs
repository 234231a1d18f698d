using UnityEngine;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
#if UNITY_ANDROID && !UNITY_EDITOR
    public class AndroidPlatform {
        public AndroidPlatform() {
        }

        public bool Initialize(string appId) {
            return false;
        }

        public Request<PlatformInitialize> AsyncInitialize(string appId) {
            return new Request<PlatformInitialize>(0);
        }
    }
#endif // UNITY_ANDROID && !UNITY_EDITOR
}

// Namespaces of the Unity engine and its Standard Assets that src/ imports and takes nothing from.
namespace UnityEngine.Android { }

namespace UnityEngine.Networking { }

namespace UnityStandardAssets.ImageEffects { }

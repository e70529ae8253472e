using UnityEngine;

/// <summary>
/// A background layer that CameraFollowScript lists for parallax; nothing reads it yet.
/// </summary>
public class ParallaxObjectScript : MonoBehaviour
{
}

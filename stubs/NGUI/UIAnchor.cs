// Stand-in for NGUI's UIAnchor: marks an object anchored to the screen (no layout is done).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}

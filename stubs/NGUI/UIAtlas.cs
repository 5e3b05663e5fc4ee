// Stand-in for NGUI's UIAtlas: the sprite atlas component that sprites point at (no art).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

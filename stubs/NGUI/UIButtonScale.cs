// Stand-in for NGUI's UIButtonScale: the press/hover scale effect component (no visual effect here).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}

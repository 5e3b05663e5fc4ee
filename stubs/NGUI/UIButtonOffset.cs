// Stand-in for NGUI's UIButtonOffset: the press/hover offset effect component (no visual effect here).
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
}

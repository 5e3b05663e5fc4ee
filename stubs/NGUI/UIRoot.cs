// Stand-in for NGUI's UIRoot: marks the root object of a UI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

// Stand-in for the Virtual Controls Suite's on-screen button (VCButtonBase): no touch input here.
using UnityEngine;

public class VCButtonBase : MonoBehaviour
{
}

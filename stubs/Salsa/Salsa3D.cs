// Stand-in for Crazy Minnow's SALSA lip-sync component (CrazyMinnow.SALSA.Salsa3D): keeps its fields, moves no blend shapes.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class Salsa3D : MonoBehaviour
    {
        public SkinnedMeshRenderer skinnedMeshRenderer;
    }
}

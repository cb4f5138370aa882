/*
 * Serializable enum naming three link value types: float, Vector3 and color.
 */
namespace IxviVel {
    
    [System.Serializable]
    public enum LINKTYPE { FLOAT, VECTOR3, COLOR }
}

/// <summary>
/// Lists the shapes a fog volume can take: box, sphere or none.
/// </summary>
public enum EFogVolumePrimitiveType { Box, Sphere, None };

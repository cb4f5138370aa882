/// <summary>
/// Lists the light kinds a fog volume can use, including None.
/// </summary>
public enum EFogVolumeLightType { None, FogVolumePointLight, FogVolumeSpotLight, PointLight, SpotLight };

using UnityEngine;

#region Enums

/// <summary>
/// A list of curve types that can be applied during certain lighting operations.
/// </summary>
public enum LuxLightingModels
{
    BlinnPhong,
    CookTorrence,
}

public enum ConvoModes
{
    Diffuse,
    Specular,
}
#endregion

using UnityEngine;

public enum ShadowQuality
{
    Off,
    Blob,
    MainPlayerPlanar
}

/// <summary>
/// An entity that casts a shadow; the game's entities hand it to ShadowManager.
/// </summary>
public interface IShadowEntity
{
    void SetShadowIntensity(float intensity);
    float GetShadowIntensity();
    bool IsMainPlayer();
    void UpdatePlannarShadow(Vector3 lightDir);
    Matrix4x4 GetLocalToWorldMatrix();
    float GetShadowSize();
}

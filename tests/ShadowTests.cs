/*
 * Checks the shadow system: the ShadowManager singleton's child camera renders into a render
 * texture, follows the CameraControl target each frame and publishes global shader values, while
 * DrawShadow sets entity intensities and records blob draws in Graphics.Drawn. Entity is a minimal
 * IShadowEntity that records what the manager sets on it, and Target builds a scene with a main
 * camera and a followed player.
 */
using UnityEngine;
using Xunit;

public class ShadowTests
{
    class Entity : IShadowEntity
    {
        /// <summary>
        /// Intensity starts at -1 so that any value the manager sets shows; Size 2 becomes the
        /// blob's scale.
        /// </summary>
        public float Intensity = -1, Size = 2;
        public bool Main;
        public Vector3? Planar;
        public void SetShadowIntensity(float intensity) { Intensity = intensity; }
        public float GetShadowIntensity() { return Intensity; }
        public bool IsMainPlayer() { return Main; }
        public void UpdatePlannarShadow(Vector3 lightDir) { Planar = lightDir; }
        public Matrix4x4 GetLocalToWorldMatrix() { return Matrix4x4.identity; }
        public float GetShadowSize() { return Size; }
    }

    static Transform Target()
    {
        Host.NewScene();
        Host.MainCamera();
        Transform target = new GameObject("Player").transform;
        target.position = new Vector3(100, 0, 50);
        CameraControl.Instance.SetCameraTarget(target);
        return target;
    }

    static void Near(Vector4 expected, Vector4 actual)
    {
        Host.Near(expected, actual);
        Assert.Equal(expected.w, actual.w, 3);
    }

    [Fact]
    public void TheShadowCameraFollowsTheTargetAndFeedsTheShaders()
    {
        Transform target = Target();
        Transform shadowCamera = ShadowManager.Instance.transform.GetChild(0);
        RenderTexture rt = shadowCamera.GetComponent<Camera>().targetTexture;

        Assert.NotNull(shadowCamera.GetComponent<ShadowRenderer>());
        Assert.Equal(new[] { 512, 512 }, new[] { rt.width, rt.height });
        Assert.Same(rt, Shader.GetGlobalTexture("_ShadowTex"));
        target.position = new Vector3(40, 0, 30);
        EngineHost.RunFrame();
        Host.Near(new Vector3(40, 10, 30), shadowCamera.position);
        // For a target at (40, 0, 30), the centre keeps the target's x and z with w = 5, and the
        // offset reads 35 = 40 − 5, 25 = 30 − 5, then 10 = 2 × 5 twice.
        Near(new Vector4(40, 0, 30, 5), Shader.GetGlobalVector("_ShadowCenter"));
        Near(new Vector4(35, 25, 10, 10), Shader.GetGlobalVector("_ShadowTexOffset"));
    }

    [Fact]
    public void EntitiesGetBlobsAndTheMainPlayerItsPlanarShadow()
    {
        Target();
        ShadowManager manager = ShadowManager.Instance;
        var monster = new Entity();
        var player = new Entity { Main = true };
        ShadowManager.SetMainDirectionalLight(new Vector3(0, -1, 0));
        ShadowManager.AddEntity(monster);
        ShadowManager.AddEntity(monster);
        ShadowManager.AddEntity(player);
        Graphics.Drawn.Clear();
        manager.DrawShadow();

        Assert.Equal(1f, monster.Intensity);
        Host.Near(Vector3.up, player.Planar.Value);
        // The monster was added twice yet one blob is drawn, so a duplicate add gives one entry;
        // the main player gets a planar shadow along the reversed light instead of a blob.
        Graphics.DrawCall blob = Assert.Single(Graphics.Drawn);
        Assert.Equal(LayerMask.NameToLayer("Effect"), blob.layer);
        Assert.Same(Camera.main, blob.camera);
        Assert.Equal(2f, blob.matrix[0, 0]);
        Assert.Equal(new[] { 1f }, blob.properties);

        // In Blob quality, removing the monster resets its intensity to 0, and the one draw left
        // is the main player's, now on the BlobShadow layer through the shadow camera.
        ShadowManager.SetShadowQuality(ShadowQuality.Blob);
        ShadowManager.RemoveEntity(monster);
        Graphics.Drawn.Clear();
        manager.DrawShadow();
        Assert.Equal(0f, monster.Intensity);
        blob = Assert.Single(Graphics.Drawn);
        Assert.Equal(LayerMask.NameToLayer("BlobShadow"), blob.layer);
        Assert.Same(manager.transform.GetChild(0).GetComponent<Camera>(), blob.camera);
    }

    [Fact]
    public void QualityIntensityEnableAndPauseSettings()
    {
        Target();
        Camera shadowCamera = ShadowManager.Instance.transform.GetChild(0).GetComponent<Camera>();
        RenderTexture rt = shadowCamera.targetTexture;
        // Layers 10 and 12, that is 5120; Blob quality drops layer 12.
        Assert.Equal(1 << 10 | 1 << 12, shadowCamera.cullingMask);

        ShadowManager.SetShadowQuality(ShadowQuality.Off);
        Assert.False(shadowCamera.enabled);
        Assert.True(Shader.IsKeywordEnabled("PLANAR_SHADOW_OFF") && !Shader.IsKeywordEnabled("PLANAR_SHADOW_ON"));
        ShadowManager.SetShadowQuality(ShadowQuality.Blob);
        Assert.True(shadowCamera.enabled);
        Assert.Equal(1 << 10, shadowCamera.cullingMask);
        Assert.True(Shader.IsKeywordEnabled("PLANAR_SHADOW_ON") && !Shader.IsKeywordEnabled("PLANAR_SHADOW_OFF"));

        ShadowManager.SetShadowIntensityOffset(0.25f);
        Assert.Equal(0.25f, Shader.GetGlobalFloat("_ShadowIntensityOffset"));

        // Pausing detaches and releases the render texture; resuming reattaches the same one and
        // creates it again.
        EngineHost.Pause(true);
        Assert.Null(shadowCamera.targetTexture);
        Assert.False(rt.IsCreated());
        EngineHost.Pause(false);
        Assert.Same(rt, shadowCamera.targetTexture);
        Assert.True(rt.IsCreated());

        // With shadows disabled the camera stops following, so it does not move to 10 above the
        // origin.
        ShadowManager.SetEnable(false);
        CameraControl.Instance.TargetTransform.position = Vector3.zero;
        EngineHost.RunFrame();
        Assert.NotEqual(Vector3.up * 10, shadowCamera.transform.position);
    }

    [Fact]
    public void UpdateShadowMatrixProjectsOntoThePlaneAlongTheLight()
    {
        // With the plane y = 0 and light (1, 1, 0), the point (2, 3, 4) slides back 3 along the
        // light to (−1, 0, 4); with distance 1 and light straight up, it drops to y = −1.
        Matrix4x4 m = ShadowRenderer.UpdateShadowMatrix(Vector3.up, 0, new Vector3(1, 1, 0));

        Host.Near(new Vector3(-1, 0, 4), m.MultiplyPoint(new Vector3(2, 3, 4)));
        Host.Near(new Vector3(2, -1, 4), ShadowRenderer.UpdateShadowMatrix(Vector3.up, 1, Vector3.up).MultiplyPoint(new Vector3(2, 3, 4)));
    }
}

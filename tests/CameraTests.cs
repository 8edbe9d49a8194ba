/*
 * Tests drive a CameraControl on a fresh scene's main camera through whole engine frames and check
 * where it ends up. Follow builds the scene, places a Player target at (10, 0, 5) and hands it to
 * the control with a chosen default motion. Behind computes where the camera is expected to sit:
 * back from the target along the forward vector turned by a (50, 45, 0) Euler rotation, by the
 * follow distance, then raised by an optional height. The tests change the control's public
 * fields, move the target and run frames, then compare positions within Host.Near's tolerance and
 * read speeds and distances straight from the control.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    static CameraControl Follow(CAMERA_MOTION motion, out Transform target)
    {
        Host.NewScene();
        Host.MainCamera();
        target = new GameObject("Player").transform;
        target.position = new Vector3(10, 0, 5);
        CameraControl control = CameraControl.Instance;
        control.m_defaultMotion = motion;
        control.SetCameraTarget(target);
        return control;
    }

    static Vector3 Behind(Transform target, float distance, float height = 0)
    {
        // Example: with distance 20 and no height, the camera sits 20 units from the target,
        // opposite the forward vector turned by pitch 50 and yaw 45.
        return target.position - Quaternion.Euler(50, 45, 0) * Vector3.forward * distance + Vector3.up * height;
    }

    [Fact]
    public void SetCameraTargetSnapsBehindTheTargetAndIgnoresNull()
    {
        CameraControl control = Follow(CAMERA_MOTION.SIMPLE_FOLLOW, out Transform target);
        // A null target is ignored, so the earlier target is kept and the camera stays where the
        // first call put it: 20 units behind and turned to (50, 45, 0).
        control.SetCameraTarget(null);

        Assert.Same(target, control.TargetTransform);
        Host.Near(Behind(target, 20), control.transform.position);
        Host.Near(new Vector3(50, 45, 0), control.transform.eulerAngles);
    }

    [Fact]
    public void SimpleFollowKeepsTheClampedDistanceAndHeight()
    {
        CameraControl control = Follow(CAMERA_MOTION.SIMPLE_FOLLOW, out Transform target);
        control.m_followHeight = 2;
        // 100 is out of range, and after one frame it is clamped to 25. CameraRules shows 1 raised
        // to 5, so the distance is kept within 5 to 25.
        control.m_followDistance = 100;
        target.position += new Vector3(3, 0, 4);
        EngineHost.RunFrame();

        Assert.Equal(25, control.m_followDistance);
        Host.Near(Behind(target, 25, 2), control.transform.position);
    }

    [Fact]
    public void AreaFollowPlacesOnceThenEasesAtASpeedSetByTheInnerArea()
    {
        CameraControl control = Follow(CAMERA_MOTION.AREA_FOLLOW, out Transform target);
        control.m_areaFollowSpeed = 10;
        // With no recover speed, the smooth follow speed set next changes only with where the
        // target lies relative to the follow area.
        control.m_areaRecoverSpeed = 0;
        control.m_smoothFollowSpeed = 5;
        target.position = new Vector3(20, 0, 5);
        // The first area-follow frame places the camera straight behind the moved target instead
        // of easing toward it.
        EngineHost.RunFrame();
        Host.Near(Behind(target, 20), control.transform.position);
        // A frame with the target standing still inside the inner area lowers the speed below its
        // starting 5.
        EngineHost.RunFrame();
        float inside = control.m_smoothFollowSpeed;
        Assert.True(inside < 5);

        // Moving 40 units puts the target outside the inner area, so the next frame raises the
        // speed and brings the camera nearer its place behind the target.
        target.position += new Vector3(40, 0, 0);
        float before = Vector3.Distance(control.transform.position, Behind(target, 20));
        EngineHost.RunFrame();
        Assert.True(control.m_smoothFollowSpeed > inside);
        Assert.True(Vector3.Distance(control.transform.position, Behind(target, 20)) < before);
    }

    [Fact]
    public void SmoothFollowEasesAtTheAreaFollowSpeed()
    {
        CameraControl control = Follow(CAMERA_MOTION.SMOTH_FOLLOW, out Transform target);
        // Two frames let the first placement pass, so the next frame shows the easing alone.
        EngineHost.RunFrames(2);
        target.position += new Vector3(0, 0, 10);
        Vector3 from = control.transform.position;
        EngineHost.RunFrame();

        Assert.Equal(control.m_areaFollowSpeed, control.m_smoothFollowSpeed);
        // The expected point interpolates spherically from the old position toward the new place,
        // by deltaTime times 10 for this one frame.
        Host.Near(Vector3.Slerp(from, Behind(target, 20), Time.deltaTime * 10), control.transform.position);
    }

    [Fact]
    public void StartChangCameraNumberEasesThenSnaps()
    {
        CameraControl control = Follow(CAMERA_MOTION.SIMPLE_FOLLOW, out Transform target);
        control.StartChangCameraNumber(10, 30, 90);
        // One frame moves the distance part of the way from 20 toward 10, so it neither stays nor
        // arrives.
        EngineHost.RunFrame();
        Assert.InRange(control.m_followDistance, 10.01f, 19.99f);

        // After enough frames the values equal the targets exactly rather than nearly, so the
        // easing ends with a snap.
        EngineHost.RunFrames(200);
        Assert.Equal(new[] { 10f, 30f, 90f }, new[] { control.m_followDistance, control.m_XRotate, control.m_YRotate });
    }

    [Fact]
    public void CopyComponentsTakesTheOtherCamerasSettingsTuningAndScripts()
    {
        Host.NewScene();
        Host.MainCamera();
        CameraControl control = CameraControl.Instance;
        control.gameObject.AddComponent<FlyCam>();
        // The other camera carries its own Camera, CameraControl and FlyCam. Copying must
        // overwrite the existing FlyCam rather than add a second one, as Assert.Single checks.
        var other = new GameObject("Other", typeof(Camera), typeof(CameraControl), typeof(FlyCam));
        other.GetComponent<Camera>().fieldOfView = 40;
        other.GetComponent<CameraControl>().m_followDistance = 12;
        other.GetComponent<CameraControl>().m_showArea = true;
        other.GetComponent<FlyCam>().rotateSpeed = 3;
        control.CopyComponents(other.GetComponent<CameraControl>());

        Assert.Equal(40, control.GetComponent<Camera>().fieldOfView);
        Assert.Equal(12, control.m_followDistance);
        Assert.True(control.m_showArea);
        Assert.Single(control.GetComponents<FlyCam>());
        Assert.Equal(3, control.GetComponent<FlyCam>().rotateSpeed);
    }

    [Fact]
    public void TheFollowAreaIsDrawnAfterRenderingWhileShown()
    {
        CameraControl control = Follow(CAMERA_MOTION.SIMPLE_FOLLOW, out Transform target);
        int drawn = GL.Vertices.Count;
        EngineHost.RunFrame();
        // With the area hidden a frame adds no GL vertices; once it is shown, the frame adds 64.
        Assert.Equal(drawn, GL.Vertices.Count);

        control.m_showArea = true;
        EngineHost.RunFrame();
        Assert.Equal(drawn + 64, GL.Vertices.Count);
    }

    [Fact]
    public void CameraRules()
    {
        CameraControl control = Follow(CAMERA_MOTION.SIMPLE_FOLLOW, out Transform target);
        control.m_followDistance = 1;
        EngineHost.RunFrame();
        Assert.Equal(5, control.m_followDistance);

        // NONE, END and the out-of-range value 7 are ignored, so none of them reads as on
        // afterwards.
        control.SetMotion(CAMERA_MOTION.NONE, true);
        control.SetMotion(CAMERA_MOTION.END, true);
        control.SetMotion((CAMERA_MOTION)7, true);
        control.SetMotion_On(CAMERA_MOTION.SMOTH_FOLLOW);
        control.SetMotion_Off(CAMERA_MOTION.SIMPLE_FOLLOW);
        Assert.False(control.GetMotion(CAMERA_MOTION.END) || control.GetMotion((CAMERA_MOTION)7) || control.GetMotion(CAMERA_MOTION.SIMPLE_FOLLOW));
        Assert.True(control.GetMotion(CAMERA_MOTION.SMOTH_FOLLOW));

        var idle = new GameObject("Idle");
        idle.SetActive(false);
        // A CameraControl added to an inactive object reports SIMPLE_FOLLOW as off.
        Assert.False(idle.AddComponent<CameraControl>().GetMotion(CAMERA_MOTION.SIMPLE_FOLLOW));

        Assert.True(Speeds(FOCUS_AREA.CIRCLE, Vector3.zero) < 5);
        Assert.True(Speeds(FOCUS_AREA.CIRCLE, new Vector3(40, 0, 0)) > 5);
        Assert.True(Speeds(FOCUS_AREA.RECTANGLE, Vector3.zero) < 5);
        // (1.4, 0, 1.4) still counts as inside the rectangle, so the speed falls just as it does
        // for a target that did not move.
        Assert.True(Speeds(FOCUS_AREA.RECTANGLE, new Vector3(1.4f, 0, 1.4f)) < 5);
        Assert.True(Speeds(FOCUS_AREA.RECTANGLE, new Vector3(40, 0, 0)) > 5);
    }

    /// <summary>The area follow speed one frame after the target moved: it falls inside the inner area and rises outside.</summary>
    static float Speeds(FOCUS_AREA area, Vector3 move)
    {
        CameraControl control = Follow(CAMERA_MOTION.AREA_FOLLOW, out Transform target);
        control.m_moveArea = area;
        control.m_areaFollowSpeed = 10;
        control.m_areaRecoverSpeed = 0;
        // Two frames get past the first-frame placement. The speed is then reset to 5, so the
        // result shows only the effect of this one move.
        EngineHost.RunFrames(2);
        control.m_smoothFollowSpeed = 5;
        target.position += move;
        EngineHost.RunFrame();
        return control.m_smoothFollowSpeed;
    }
}

/*
 * Tests cover the preview helpers: FlyCam following a waypoint route, and NGUIPlayAnmitor
 * rendering a model into a UITexture. Preview builds a 200 by 100 texture view aimed at a model,
 * and Model is an object with one child camera named Lens.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PreviewTests
{
    [Fact]
    public void FlyCamVisitsTheWaypointsInTurnAndWraps()
    {
        Host.NewScene();
        var route = new GameObject("Route");
        foreach (Vector3 p in new[] { new Vector3(0, 0, 100), new Vector3(100, 0, 100) })
        {
            Transform waypoint = new GameObject("Waypoint").transform;
            waypoint.position = p;
            waypoint.parent = route.transform;
        }
        route.AddComponent<WaypointCam>();
        FlyCam cam = new GameObject("FlyCam").AddComponent<FlyCam>();
        cam.transform.position = new Vector3(0, 0, -50);
        cam.moveSpeed = 60;
        cam.rotateSpeed = 5;

        // currentWaypoint is private, so it is read by reflection and each change is recorded. The
        // expected order is 1, 2, then 0.
        FieldInfo current = typeof(FlyCam).GetField("currentWaypoint", BindingFlags.NonPublic | BindingFlags.Instance);
        var visited = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 2000 && visited.Count < 3; i++)
        {
            int before = (int)current.GetValue(cam);
            EngineHost.RunFrame();
            if ((int)current.GetValue(cam) != before) visited.Add((int)current.GetValue(cam));
        }
        Assert.Equal(new[] { 1, 2, 0 }, visited);
    }

    static GameObject Preview(GameObject model)
    {
        var view = new GameObject("Preview", typeof(UITexture));
        view.GetComponent<UITexture>().width = 200;
        view.GetComponent<UITexture>().height = 100;
        view.AddComponent<NGUIPlayAnmitor>().m_AnmitorTarget = model;
        return view;
    }

    static GameObject Model()
    {
        var model = new GameObject("Model");
        new GameObject("Lens", typeof(Camera)).transform.parent = model.transform;
        return model;
    }

    [Fact]
    public void ModelPreviewRendersIntoTheTextureOnTheWorldMapLayer()
    {
        Host.NewScene();
        GameObject model = Model(), lens = model.transform.GetChild(0).gameObject;
        GameObject view = Preview(model);
        float x = NGUIPlayAnmitor.AnmitorX;
        EngineHost.RunFrame();

        Camera camera = lens.GetComponent<Camera>();
        RenderTexture rt = camera.targetTexture;
        // The render texture matches the view's 200 by 100 size with a depth of 24, and the aspect
        // is 200 / 100 = 2.
        Assert.Equal(new[] { 200, 100, 24 }, new[] { rt.width, rt.height, rt.depth });
        Assert.Same(rt, view.GetComponent<UITexture>().mainTexture);
        Assert.Equal(2f, camera.aspect);
        int layer = LayerMask.NameToLayer("WorldMap");
        Assert.Equal(new[] { layer, layer }, new[] { model.layer, lens.layer });
        // The model and its camera move to the WorldMap layer, and the camera sees that layer
        // alone.
        Assert.Equal(1 << layer, camera.cullingMask);
        Assert.Equal(x, model.transform.position.x);
        // Each open preview moves its model to the current AnmitorX and raises it by 100, which
        // keeps previews apart along x.
        Assert.Equal(x + 100, NGUIPlayAnmitor.AnmitorX);

        Object.Destroy(view);
        EngineHost.RunFrames(2);
        Assert.Equal(x, NGUIPlayAnmitor.AnmitorX);
        // Closing the preview gives the x back and destroys the texture, which compares equal to
        // null once destroyed.
        Assert.True(rt == null);

        // Two previews open, the first closed: a new one does not take the second's place.
        GameObject first = Preview(Model()), second = Model();
        Preview(second);
        EngineHost.RunFrame();
        Object.Destroy(first);
        EngineHost.RunFrame();
        GameObject third = Model();
        Preview(third);
        EngineHost.RunFrame();
        Assert.NotEqual(second.transform.position.x, third.transform.position.x);
    }
}

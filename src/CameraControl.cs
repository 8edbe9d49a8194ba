/*
 * Drives a follow camera for one target transform. Each LateUpdate first eases the tuning values
 * toward any requested values, then positions and rotates the camera by the first enabled motion
 * mode, checked in the order simple, area, smooth follow. Area and smooth follow wait for a
 * two-frame preparation coroutine, then steer toward a goal point behind the target; area follow
 * picks its speed by whether the target's projected screen point lies inside a circle or
 * rectangle. Intialize must run before motion flags or drawing work, and SetCameraTarget reruns
 * it. The same area can be drawn over the rendered frame with immediate-mode GL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// END serves as the number of motion flags (3), so new modes must go before it with consecutive
/// values starting from SIMPLE_FOLLOW = 0.
/// </summary>
public enum CAMERA_MOTION
{
    NONE = -1,
    SIMPLE_FOLLOW = 0,
    AREA_FOLLOW,
    SMOTH_FOLLOW,
    END,
}

public enum CameraHeightFollow
{
    None,
    Follow
}

public enum SceneBoundMode
{
    NONE_BOUNDS,
    SCENE_BOUNDS
}

public enum FOCUS_AREA
{
    CIRCLE,
    RECTANGLE
}

public class CameraControl : MonoBehaviour
{
    private Transform m_targetTransform;
    private static CameraControl m_instance;

    public static string UpdateCameraController = "UpdateCameraController";

    public Transform TargetTransform
    {
        get { return m_targetTransform; }
    }

    /// <summary>
    /// Only this mode is switched on by Intialize; every other flag starts off.
    /// </summary>
    public CAMERA_MOTION m_defaultMotion = CAMERA_MOTION.SIMPLE_FOLLOW;

    /// <summary>
    /// UpdateCamera clamps the distance into [m_followMinDistance, m_followMaxDistance] every
    /// frame, so with the defaults 20 stays 20 while 30 would become 25.
    /// </summary>
    public float m_followDistance = 20;
    public float m_followMinDistance = 5;
    public float m_followMaxDistance = 25;
    /// <summary>
    /// Pitch and yaw in degrees for the goal rotation; roll is taken from the current transform.
    /// </summary>
    public float m_XRotate = 50;
    public float m_YRotate = 45;
    /// <summary>
    /// Multiplied by Time.deltaTime to give the rotation Slerp factor; 10 at 60 fps turns about 17%
    /// of the remaining angle per frame.
    /// </summary>
    public float m_followRotationSpeed = 10;
    public float m_followDistanceSpeed = 10;
    /// <summary>
    /// Point behind the target used by simple follow; it is rebuilt from the target every frame
    /// before the height is added, so the height never accumulates.
    /// </summary>
    private Vector3 m_lookPos = Vector3.zero;
    public Vector3 LookPos
    {
        get { return m_lookPos; }
        set { m_lookPos = value; }
    }

    /// <summary>
    /// Goal position for area and smooth follow, recomputed every frame before the camera moves
    /// toward it.
    /// </summary>
    private Vector3 m_targetCameraPos = Vector3.zero;
    private Quaternion m_targetCameraRotation = Quaternion.identity;
    public Vector3 TargetCameraPos
    {
        get { return m_targetCameraPos; }
        set { m_targetCameraPos = value; }
    }

    public Quaternion TargetCameraRotation
    {
        get { return m_targetCameraRotation; }
        set { m_targetCameraRotation = value; }
    }

    /// <summary>
    /// The four marker transforms found by InitializeCameraBound; this list stays empty when the
    /// scene has no usable bounds object.
    /// </summary>
    private List<Transform> m_cameraBounds = new List<Transform>();
    private Vector3 m_sceneBoundMin = Vector3.zero;
    private Vector3 m_sceneBoundMax = Vector3.zero;
    /// <summary>
    /// Defaults to NONE_BOUNDS, the enum's first value, until InitializeCameraBound finds exactly
    /// four markers.
    /// </summary>
    private SceneBoundMode m_boundDetect;
    /// <summary>
    /// Only the preparation coroutine reads this; the per-frame updates add m_followHeight
    /// regardless of the mode.
    /// </summary>
    public CameraHeightFollow m_heightMode;
    public float m_followHeight;
    private Camera m_camera;

	//////镜头移动日式动作
    private bool IsToChangeCameraNumber = false;  
    /// <summary>
    /// Target values for the gradual change, read only while IsToChangeCameraNumber is set.
    /// </summary>
    private float ToFollowDistance = 0;
    private float ToXRotate = 0;
    private float ToYRotate = 0;

	/// <summary>
	/// Starts easing the distance and both rotations toward new values; calling it again mid-change
	/// retargets from the current values. Targets are not clamped here, but UpdateCamera clamps the
	/// distance after each step.
	/// </summary>
	public void StartChangCameraNumber(float _toFollowDistance,float _toXRotate,float _toYRotate, float _CameraMoveScale = 5)
	{
		IsToChangeCameraNumber = true;
		ToFollowDistance = _toFollowDistance;
		ToXRotate = _toXRotate;
		ToYRotate = _toYRotate;
		CameraMoveScale = _CameraMoveScale;
	}

	/// <summary>
	/// Scales Time.deltaTime into the Lerp factor; 5 at 60 fps moves each value about 8.3% of its
	/// remaining gap per frame, and Mathf.Lerp caps the factor at 1 on long frames.
	/// </summary>
	private float CameraMoveScale = 5;
	/// <summary>
	/// Snap threshold: once all three values are this close to their targets, they are set exactly
	/// and the change ends.
	/// </summary>
	private float MinCameraMoveNumber = 0.05f;

	/// <summary>
	/// Runs before UpdateCamera in LateUpdate so the camera uses this frame's eased values.
	/// Example: easing distance 20 toward 10 at scale 5 and 60 fps gives about 19.17 after one
	/// frame, and the gap keeps shrinking by the same fraction until it is under 0.05.
	/// </summary>
	private void UpdateCameraNumber()
	{
		if(IsToChangeCameraNumber!=true)
		{
			return;
		}

		m_followDistance = Mathf.Lerp(m_followDistance,ToFollowDistance,Time.deltaTime*CameraMoveScale);
		m_XRotate = Mathf.Lerp(m_XRotate,ToXRotate,Time.deltaTime*CameraMoveScale);
		m_YRotate = Mathf.Lerp(m_YRotate,ToYRotate,Time.deltaTime*CameraMoveScale);

		if(Mathf.Abs(ToFollowDistance-m_followDistance)<MinCameraMoveNumber &&
	   Mathf.Abs(ToXRotate-m_XRotate)<MinCameraMoveNumber && 
	   Mathf.Abs(ToYRotate-m_YRotate)<MinCameraMoveNumber)
		{
			m_followDistance = ToFollowDistance;
			m_XRotate = ToXRotate;
			m_YRotate = ToYRotate;
			IsToChangeCameraNumber = false;
		}
	}
	//////////////////////
	
    public void Intialize()
    {
		// _UpdateTransformTarget needs this cached camera for its projection, so Intialize must
		// run before area or smooth follow.
		m_camera = GetComponent<Camera>();
		// Inline shader source for unlit, vertex-coloured lines with alpha blending, no depth
		// writes and no culling, used by the debug area drawing.
		m_strShader = "Shader \"Lines/Colored Blended\" {" +
        "SubShader { Pass { " +
        "    Blend SrcAlpha OneMinusSrcAlpha " +
        "    ZWrite Off Cull Off Fog { Mode Off } " +
        "    BindChannels {" +
        "    Bind \"vertex\", vertex Bind \"color\", color }} } }";
		// Destroying the previous material first stops repeated Intialize calls (from OnEnable and
		// SetCameraTarget) from leaving orphaned materials.
		if (m_areaMat != null)
			Destroy(m_areaMat);
		m_areaMat = new Material(m_strShader);
		// HideAndDontSave keeps the runtime material and its shader out of the hierarchy and out
		// of saved scenes, so they must be destroyed explicitly, as UnInitialize does.
		m_areaMat.hideFlags = HideFlags.HideAndDontSave;
		m_areaMat.shader.hideFlags = HideFlags.HideAndDontSave;

        // motion list
        m_motionList.Clear();
        // Rebuilds one flag per mode, all off, so any modes enabled earlier are reset and only
        // m_defaultMotion ends up on.
        int motionCount = (int)CAMERA_MOTION.END;
        for (int i = 0; i < motionCount; ++i)
        {
            m_motionList.Add(false);
        }
        SetMotion_On(m_defaultMotion);
    }

    /// <summary>
    /// An object named SceneCameraBounds with exactly four children switches on SCENE_BOUNDS;
    /// anything else leaves bounds off and the marker list empty.
    /// </summary>
    private void InitializeCameraBound()
    {
        if (m_cameraBounds == null)
            m_cameraBounds = new List<Transform>();
        else
            m_cameraBounds.Clear();

        GameObject cameraBoundsObject = GameObject.Find("SceneCameraBounds");
        if (cameraBoundsObject == null || cameraBoundsObject.transform.childCount != 4)
        {
            m_boundDetect = SceneBoundMode.NONE_BOUNDS;
        }
        else
        {
            m_boundDetect = SceneBoundMode.SCENE_BOUNDS;

            for (int i = 0; i < cameraBoundsObject.transform.childCount; ++i)
            {
                Transform child = cameraBoundsObject.transform.GetChild(i);
                m_cameraBounds.Add(child);
            }

            // The loop starts from the extreme float values so the first marker sets both min and
            // max. Only x and z are updated, so the y components keep these starting values.
            // Example: markers at x -10 and 30 and z 5 and 40 give min x -10, z 5 and max x 30, z
            // 40.
            m_sceneBoundMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            m_sceneBoundMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < m_cameraBounds.Count; ++i)
            {
                Vector3 pos = m_cameraBounds[i].position;
                if (pos.x < m_sceneBoundMin.x)
                {
                    m_sceneBoundMin.x = pos.x;
                }
                if (pos.z < m_sceneBoundMin.z)
                {
                    m_sceneBoundMin.z = pos.z;
                }
                if (pos.x > m_sceneBoundMax.x)
                {
                    m_sceneBoundMax.x = pos.x;
                }
                if (pos.z > m_sceneBoundMax.z)
                {
                    m_sceneBoundMax.z = pos.z;
                }
            }
        }
    }

    /// <summary>
    /// Releases the camera reference and the debug material; SetCameraTarget calls this immediately
    /// before Intialize.
    /// </summary>
    public void UnInitialize()
    {
        m_camera = null;
        m_strShader = string.Empty;
        if (m_areaMat != null)
            Destroy(m_areaMat);
        m_areaMat = null;
    }

    /// <summary>
    /// Makes this camera match another in three steps: Camera settings, this class's tuning fields,
    /// then a copy of every other MonoBehaviour on the other object.
    /// </summary>
    public void CopyComponents(CameraControl otherCamera)
    {
        Camera camera = gameObject.GetComponent<Camera>();
        Camera otherCam = otherCamera.gameObject.GetComponent<Camera>();
        camera.clearFlags = otherCam.clearFlags;
        camera.backgroundColor = otherCam.backgroundColor;
        camera.cullingMask = otherCam.cullingMask;
        camera.projectionMatrix = otherCam.projectionMatrix;
        camera.fieldOfView = otherCam.fieldOfView;
        camera.nearClipPlane = otherCam.nearClipPlane;
        camera.farClipPlane = otherCam.farClipPlane;
        camera.depth = otherCam.depth;
        camera.renderingPath = otherCam.renderingPath;
        camera.targetTexture = otherCam.targetTexture;
        camera.useOcclusionCulling = otherCam.useOcclusionCulling;
        camera.hdr = otherCam.hdr;

		// camera motion data
		m_defaultMotion = otherCamera.m_defaultMotion;
		
		m_followDistance = otherCamera.m_followDistance;
		m_followMinDistance = otherCamera.m_followMinDistance;
		m_followMaxDistance = otherCamera.m_followMaxDistance;
		m_XRotate = otherCamera.m_XRotate;
		m_YRotate = otherCamera.m_YRotate;
		m_followRotationSpeed = otherCamera.m_followRotationSpeed;
		m_followDistanceSpeed = otherCamera.m_followDistanceSpeed;
		m_followHeight = otherCamera.m_followHeight;
		m_heightMode = otherCamera.m_heightMode;

		m_moveArea = otherCamera.m_moveArea;
        m_moveAreaInnerRadius = otherCamera.m_moveAreaInnerRadius;
        m_moveAreaWidth = otherCamera.m_moveAreaWidth;
        m_moveAreaHeight = otherCamera.m_moveAreaHeight;
        m_areaFollowSpeed = otherCamera.m_areaFollowSpeed;
        m_areaRecoverSpeed = otherCamera.m_areaRecoverSpeed;

        m_showArea = otherCamera.m_showArea;

        // add motion components
        MonoBehaviour[] motions = otherCamera.gameObject.GetComponents<MonoBehaviour>();
        foreach(MonoBehaviour motion in motions)
        {
            if (motion is CameraControl)
                continue;

            // Any existing component of the same type is destroyed at once, so the copy added next
            // replaces it instead of sitting beside it.
            Component old = this.GetComponent(motion.GetType());
            if (old != null)
            {
                DestroyImmediate(old);
            }
            CopyComponent(motion, gameObject, true);
        }
    }

    /// <summary>
    /// Copies the values of the type's public fields onto a new or existing component of the same
    /// type by reflection. Properties and non-public fields keep the destination's values.
    /// </summary>
    public void CopyComponent(MonoBehaviour original, GameObject destination, bool isCreateNew = true)
    {
        System.Type type = original.GetType();
        Component copy = null;
        if(isCreateNew)
        {
            copy = destination.AddComponent(type);
        }
        else
        {
            // With isCreateNew set to false, the destination must already have a component of this
            // type.
            copy = destination.GetComponent(type);
        }

        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach(System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
    }

    //////////////////camera motion control
    
    private List<bool> m_motionList = new List<bool>();

    /// <summary>
    /// Calls made before Intialize (while the list is empty), or with NONE or END, do nothing.
    /// Several modes may be on at once, but UpdateCamera acts only on the first enabled one in enum
    /// order.
    /// </summary>
    public void SetMotion(CAMERA_MOTION motionType, bool motion)
    {
        if (motionType == CAMERA_MOTION.NONE || motionType == CAMERA_MOTION.END)
            return;

        int index = (int)motionType;
        if (index < 0 || index >= m_motionList.Count)
            return;
        m_motionList[index] = motion;
    }

    public void SetMotion_On(CAMERA_MOTION motionType)
    {
        SetMotion(motionType, true);
    }

    public void SetMotion_Off(CAMERA_MOTION motionType)
    {
        SetMotion(motionType, false);
    }

    /// <summary>
    /// Returns false for NONE, for END and for any mode that has no flag yet.
    /// </summary>
    public bool GetMotion(CAMERA_MOTION motionType)
    {
        if (motionType == CAMERA_MOTION.NONE || motionType == CAMERA_MOTION.END)
            return false;

        int index = (int)motionType;
        if (index < 0 || index >= m_motionList.Count)
            return false;
        return m_motionList[index];
    }
    ////////////////////
    
    void OnEnable()
    {
        // Each enable rebuilds the material and resets the motion flags to the default mode.
        Intialize();
    }

    ///////////////////
	public float m_moveAreaInnerRadius = 150;
	public float m_moveAreaWidth = 200;
	public float m_moveAreaHeight = 200;
    /// <summary>
    /// Targets that m_smoothFollowSpeed eases toward in area follow: the follow speed while the
    /// target is outside the inner area, the recover speed while it is inside.
    /// </summary>
    public float m_areaFollowSpeed = 10;
    public float m_areaRecoverSpeed = 10;
    /// <summary>
    /// Current Slerp rate for area and smooth follow; those modes overwrite it every frame, so a
    /// value set from outside does not persist while they run.
    /// </summary>
    public float m_smoothFollowSpeed;
    
    /// <summary>
    /// Centre of normalized device space, where the screen centre maps to (0, 0).
    /// </summary>
    private Vector2 m_ndsCenter = Vector2.zero;
    private Vector3 m_ndsPos = Vector3.zero;

    /// <summary>
    /// The target's NDC x and y clamped to [-1, 1], so a target far off screen counts as sitting on
    /// the screen edge.
    /// </summary>
    private Vector2 m_clampedNDSPos = Vector2.zero;

    /// <summary>
    /// Needs _UpdateTransformTarget to have run this frame. Circle example: a radius of 150 on a
    /// 1920 px wide screen gives 150/960 ≈ 0.156, and half the screen width scales both axes.
    /// </summary>
    private bool IsInsideInnerArea()
    {
        bool inside = false;

        if (m_moveArea == FOCUS_AREA.CIRCLE)
        {
            float dis = Vector2.Distance(m_clampedNDSPos, m_ndsCenter);
            float ndsRadius = m_moveAreaInnerRadius / (Screen.width * 0.5f);

            if (dis <= ndsRadius)
            {
                inside = true;
            }
            else
            {
                inside = false;
            }
        }
        else if (m_moveArea == FOCUS_AREA.RECTANGLE)
        {
            // For the rectangle, each half-extent is scaled by half the screen size, as the drawn
            // rectangle: a width of 200 on a 1920 px screen gives 100/960 ≈ 0.104.
            float x = m_clampedNDSPos.x;
            float y = m_clampedNDSPos.y;
            float w = m_moveAreaWidth * 0.5f / (Screen.width * 0.5f);
            float h = m_moveAreaHeight * 0.5f / (Screen.height * 0.5f);

            if (Mathf.Abs(x) > w || Mathf.Abs(y) > h)
            {
                inside = false;
            }
            else
            {
                inside = true;
            }
        }

        return inside;
    }

    /// <summary>
    /// LateUpdate runs after Update, so the camera follows the target's position for this frame;
    /// without a target nothing moves.
    /// </summary>
    private void LateUpdate()
    {
        if(m_targetTransform==null)
        {
            return;
        }

        UpdateCameraNumber();
		UpdateCamera(false);
    }

	/// <summary>
	/// With move set to true, rotation and position snap to their goals this frame; with false they
	/// ease toward them.
	/// </summary>
	public void UpdateCamera(bool move)
	{
        if (GetMotion(CAMERA_MOTION.SIMPLE_FOLLOW) == true)
        {
            // Simple follow builds its offset from transform.rotation, the current eased rotation
            // rather than the goal, so the camera's forward axis keeps pointing at the target
            // while it turns.
            m_followDistance = Mathf.Clamp(m_followDistance, m_followMinDistance, m_followMaxDistance);
			_UpdateTargetRotation(move);
			_UpdateSimpleFollow();
            m_lookPos.y += m_followHeight;
            transform.position = m_lookPos;
        }
        else if (GetMotion(CAMERA_MOTION.AREA_FOLLOW) == true)
        {
            // delay work
            if (m_areaFollowPrepared == false)
            {
                // The coroutine places the camera once and sets m_areaFollowPrepared on its second
                // frame; until then this branch returns without moving anything. Nothing in this
                // class sets the flag back to false.
                StartCoroutine("StartPrepareAreaFollow");
            }
            if (m_areaFollowPrepared == false)
            {
                return;
            }

            m_followDistance = Mathf.Clamp(m_followDistance, m_followMinDistance, m_followMaxDistance);
            _UpdateTargetRotation(move);
            _UpdateTransformTarget();

            // The goal is m_followDistance back along the goal rotation's forward axis from the
            // target, raised by m_followHeight. Example: rotation (50, 45), distance 20 and height
            // 0 put the goal about 15.3 above the target and 12.9 behind it horizontally.
            m_targetCameraPos = m_targetTransform.position;
            m_targetCameraPos -= m_targetCameraRotation * Vector3.forward * m_followDistance;
            m_targetCameraPos.y += m_followHeight;

            bool inside = IsInsideInnerArea();

            // Inside the area the speed drifts toward m_areaRecoverSpeed, outside it toward
            // m_areaFollowSpeed. A Lerp factor of Time.deltaTime closes about 1.7% of the gap per
            // frame at 60 fps.
            if (inside == true)
            {
                m_smoothFollowSpeed = Mathf.Lerp(m_smoothFollowSpeed, m_areaRecoverSpeed, Time.deltaTime);
                if (move == true)
                {
                    transform.position = m_targetCameraPos;
                }
                else
                {
                    // Vector3.Slerp interpolates the positions as vectors from the world origin,
                    // in angle and length, not along a straight line.
                    transform.position = Vector3.Slerp(transform.position, m_targetCameraPos, Time.deltaTime * m_smoothFollowSpeed);
                }

            }
            else
            {
                m_smoothFollowSpeed = Mathf.Lerp(m_smoothFollowSpeed, m_areaFollowSpeed, Time.deltaTime);
                if (move == true)
                {
                    transform.position = m_targetCameraPos;
                }
                else
                {
                    transform.position = Vector3.Slerp(transform.position, m_targetCameraPos, Time.deltaTime * m_smoothFollowSpeed);
                }
            }
        }
		else if (GetMotion(CAMERA_MOTION.SMOTH_FOLLOW) == true)
		{
			if(m_areaFollowPrepared == false)
			{
				StartCoroutine("StartPrepareAreaFollow");
			}
			if(m_areaFollowPrepared == false)
			{
				return;
			}
			// Smooth follow shares the area-follow preparation and goal, but always uses
			// m_areaFollowSpeed and has no inside check.
			m_followDistance = Mathf.Clamp(m_followDistance,m_followMinDistance,m_followMaxDistance);
			_UpdateTargetRotation(move);
			_UpdateTransformTarget();
			m_targetCameraPos = m_targetTransform.position;
			m_targetCameraPos -= m_targetCameraRotation*Vector3.forward * m_followDistance;
			m_targetCameraPos.y += m_followHeight;

			// Follow player
			m_smoothFollowSpeed = m_areaFollowSpeed;
			if (move == true)
			{
				transform.position = m_targetCameraPos;
			}
			else
			{
				transform.position = Vector3.Slerp(transform.position,m_targetCameraPos,Time.deltaTime*m_smoothFollowSpeed);
			}
		}
	}

    /// <summary>
    /// Set once by StartPrepareAreaFollow; it gates area and smooth follow.
    /// </summary>
    private bool m_areaFollowPrepared = false;
    /// <summary>
    /// On frame 0 the camera is placed as simple follow places it, with height added only when
    /// m_heightMode is Follow; on frame 1 preparation is marked done, so the easing starts from
    /// that placement.
    /// </summary>
    IEnumerator StartPrepareAreaFollow()
    {
        int index = 0;
        while (index < 2)
        {
            if (index == 0)
            {
                _UpdateFollowDistance();
                _UpdateTargetRotation(false);
                _UpdateSimpleFollow();
                _UpdateFollowHeight();
                transform.position = m_lookPos;
            }

            if (index == 1)
            {
                m_areaFollowPrepared = true;
            }

            yield return null;    // wait for next frame(on update)
            ++index;
        }
    }

    private void _UpdateTransformTarget()
    {
        // Projection times view maps world space to clip space; MultiplyPoint then divides by w,
        // giving normalized device coordinates in which the visible screen spans -1 to 1 on x and
        // y.
        Matrix4x4 camMatrix = m_camera.projectionMatrix * m_camera.worldToCameraMatrix;
        Vector3 targetPos = m_targetTransform.position;
        Vector3 tpos = camMatrix.MultiplyPoint(targetPos);   // NDS

        m_ndsPos.x = tpos.x;
        m_ndsPos.y = tpos.y;
        m_ndsPos.z = tpos.z;

        m_clampedNDSPos.x = Mathf.Clamp(m_ndsPos.x, -1, 1);
        m_clampedNDSPos.y = Mathf.Clamp(m_ndsPos.y, -1, 1);
    }

    private void _UpdateFollowDistance()
    {
        m_followDistance = Mathf.Clamp(m_followDistance, m_followMinDistance, m_followMaxDistance);
    }

    /// <summary>
    /// Only the preparation coroutine calls this, after _UpdateSimpleFollow, so in simple mode it
    /// raises m_lookPos before the camera is placed.
    /// </summary>
    private void _UpdateFollowHeight()
    {
        if (m_heightMode == CameraHeightFollow.None)
            return;

        if (GetMotion(CAMERA_MOTION.SIMPLE_FOLLOW))
        {
            m_lookPos.y += m_followHeight;
        }
        else if(GetMotion(CAMERA_MOTION.AREA_FOLLOW))
        {
            m_targetCameraPos.y += m_followHeight;
        }
        else if(GetMotion(CAMERA_MOTION.SMOTH_FOLLOW))
		{
			m_targetCameraPos.y += m_followHeight;
		}
    }

    private void _UpdateSimpleFollow()
    {
        if(null==m_targetTransform)
        {
            return;
        }

        m_lookPos = m_targetTransform.position;
        m_lookPos -= transform.rotation * Vector3.forward * m_followDistance;
    }

    /// <summary>
    /// Picks the bound marker farthest from the camera on the XZ plane and keeps the camera's x and
    /// z on the inner side of that marker, chosen by the marker's exact name. An unrecognised name
    /// leaves the position unchanged.
    /// </summary>
    private void _UpdateSceneCameraBounds()
    {
        if (m_boundDetect == SceneBoundMode.NONE_BOUNDS)
            return;

        if (m_cameraBounds.Count != 4)
            return;

        Vector3 cameraPos = transform.position;
        Vector3 cameraFlatPos = cameraPos;
        cameraFlatPos.y = 0.0f;
        float disMax = 0.0f;
        int indexMax = -1;
        for (int i = 0; i < m_cameraBounds.Count; ++i)
        {
            Vector3 boundFlatPos = m_cameraBounds[i].position;
            boundFlatPos.y = 0.0f;
            float distance = Vector3.Distance(cameraFlatPos, boundFlatPos);
            // Strict comparison: on a tie the earlier marker wins, and indexMax stays -1 only when
            // every marker sits at the camera's XZ position.
            if (disMax < distance)
            {
                disMax = distance;
                indexMax = i;
            }
        }
        if (indexMax >= 0)
        {
            Transform tranf = m_cameraBounds[indexMax];
            if (tranf.name == "youshang")
            {
                if (cameraPos.x > tranf.position.x)
                {
                    cameraPos.x = tranf.position.x;
                }
                if (cameraPos.z > tranf.position.z)
                {
                    cameraPos.z = tranf.position.z;
                }
            }
            else if (tranf.name == "youxia")
            {
                if (cameraPos.x > tranf.position.x)
                {
                    cameraPos.x = tranf.position.x;
                }
                if (cameraPos.z < tranf.position.z)
                {
                    cameraPos.z = tranf.position.z;
                }
            }
            else if (tranf.name == "zuoshang")
            {
                if (cameraPos.x < tranf.position.x)
                {
                    cameraPos.x = tranf.position.x;
                }
                if (cameraPos.z > tranf.position.z)
                {
                    cameraPos.z = tranf.position.z;
                }
            }
            else if (tranf.name == "zuoxia")
            {
                if (cameraPos.x < tranf.position.x)
                {
                    cameraPos.x = tranf.position.x;
                }
                if (cameraPos.z < tranf.position.z)
                {
                    cameraPos.z = tranf.position.z;
                }
            }
        }
        transform.position = cameraPos;
    }

    private void _UpdateTargetRotation(bool move)
    {
        // Roll is kept from the current transform, so only pitch and yaw are driven.
        m_targetCameraRotation = Quaternion.Euler(m_XRotate, m_YRotate, transform.eulerAngles.z);
        if(move == false)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, m_targetCameraRotation, Time.deltaTime * m_followRotationSpeed);
        }
        else
        {
            transform.rotation = m_targetCameraRotation;
        }
    }

    /// <summary>
    /// Null targets are ignored. Otherwise the material and motion flags are reset, then rotation
    /// and position snap to the goal so following starts without a swing; m_followHeight is not
    /// applied in this snap.
    /// </summary>
    public void SetCameraTarget(Transform target)
    {
        if(null==target)
        {
            return;
        }

        UnInitialize();
        Intialize();

        m_targetTransform = target;

        m_targetCameraRotation = Quaternion.Euler(m_XRotate, m_YRotate, transform.eulerAngles.z);
        transform.rotation = m_targetCameraRotation;
        m_targetCameraPos = m_targetTransform.position;
        m_targetCameraPos -= m_targetCameraRotation * Vector3.forward * m_followDistance;
        transform.position = m_targetCameraPos;
    }
    ///////////////////

    ///////////////////Area like Far Cry 1
    public FOCUS_AREA m_moveArea = FOCUS_AREA.CIRCLE;

    private Vector2 m_screenCenter = Vector2.zero;
    private Vector2 m_rectStart = Vector2.zero;
    private Vector2 m_rectEnd = Vector2.zero;
    private int m_cycleSegment = 32;
    private float m_deltaSegAngle;
    private Vector3 m_lineStart = Vector3.zero;
    private Vector3 m_lineEnd = Vector3.zero;

    public bool m_showArea = false;
    private Material m_areaMat = null;

    private string m_strShader = string.Empty;

	/// <summary>
	/// Binds lazily to the CameraControl on Camera.main, adding one if it is missing, and returns
	/// null while no main camera exists. The cached instance is looked up again only when it
	/// compares equal to null.
	/// </summary>
	public static CameraControl Instance
	{
		get
		{
            if (m_instance == null && Camera.main != null)
            {
                m_instance = Camera.main.gameObject.GetComponent<CameraControl>();
                //人物相机初始化时候回调，使用gameobject挂的
                if (m_instance != null)
                    return m_instance;

                m_instance = Camera.main.gameObject.AddComponent<CameraControl>();
            }

			return m_instance;
		}
	}

    /// <summary>
    /// Unity calls OnPostRender on scripts attached to a camera after it has rendered, so the area
    /// is drawn over the finished frame.
    /// </summary>
    void OnPostRender()
    {
        if (m_showArea)
            DrawArea();
    }

    /// <summary>
    /// Rectangle corners are in pixels with y up: a 1920x1080 screen with a 200x200 area gives
    /// start (860, 640) and end (1060, 440).
    /// </summary>
    private void DrawArea()
    {
        if (m_moveArea == FOCUS_AREA.CIRCLE)
        {
            m_screenCenter.x = Screen.width / 2.0f;
            m_screenCenter.y = Screen.height / 2.0f;
            DrawCircle();
        }
		else if (m_moveArea == FOCUS_AREA.RECTANGLE)
        {
            m_screenCenter.x = Screen.width / 2.0f;
            m_screenCenter.y = Screen.height / 2.0f;
            float w = m_moveAreaWidth * 0.5f;
            float h = m_moveAreaHeight * 0.5f;
            m_rectStart.x = m_screenCenter.x - w;
            m_rectStart.y = m_screenCenter.y + h;
            m_rectEnd.x = m_screenCenter.x + w;
            m_rectEnd.y = m_screenCenter.y - h;
            DrawRect(m_rectStart, m_rectEnd);
        }
    }

    /// <summary>
    /// Draws 32 segments of 2π/32 ≈ 0.196 rad each. GL.LINES takes vertex pairs, so each segment
    /// emits its own start and end point, and LoadPixelMatrix makes the coordinates screen pixels.
    /// </summary>
    private void DrawCircle()
    {
        m_areaMat.SetPass(0);

        GL.PushMatrix();
        GL.LoadPixelMatrix();
        GL.Begin(GL.LINES);
        GL.Color(Color.green );
        m_deltaSegAngle = Mathf.PI * 2 / (m_cycleSegment );
        for (int i = 0; i < m_cycleSegment; ++i)
        {
            m_lineStart.x = m_screenCenter.x + m_moveAreaInnerRadius * Mathf.Cos(i * m_deltaSegAngle);
            m_lineStart.y = m_screenCenter.y + m_moveAreaInnerRadius * Mathf.Sin(i * m_deltaSegAngle);
            m_lineStart.z = 0.0f;
            GL.Vertex(m_lineStart);

            m_lineEnd.x = m_screenCenter.x + m_moveAreaInnerRadius * Mathf.Cos((i + 1) * m_deltaSegAngle);
            m_lineEnd.y = m_screenCenter.y + m_moveAreaInnerRadius * Mathf.Sin((i + 1) * m_deltaSegAngle);
            m_lineEnd.z = 0.0f;
            GL.Vertex(m_lineEnd);
        }
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Draws a faint green fill (alpha 0.025) as one quad, then the four edges as separate line
    /// pairs.
    /// </summary>
    private void DrawRect(Vector2 start, Vector2 end)
    {
        m_areaMat.SetPass(0);

        GL.PushMatrix();

        Color col = Color.green;
        col.a = 0.025f;
        GL.LoadPixelMatrix();
        GL.Begin(GL.QUADS);
        GL.Color(col);
        GL.Vertex3(start.x, start.y, 0);
        GL.Vertex3(end.x, start.y, 0);
        GL.Vertex3(end.x, end.y, 0);
        GL.Vertex3(start.x, end.y, 0);
        GL.End();

        GL.Begin(GL.LINES);
		GL.Color(Color.green );
        GL.Vertex3(start.x, start.y, 0);
        GL.Vertex3(end.x, start.y, 0);
        GL.End();

        GL.Begin(GL.LINES);
		GL.Color(Color.green );
        GL.Vertex3(start.x, end.y, 0);
        GL.Vertex3(end.x, end.y, 0);
        GL.End();

        GL.Begin(GL.LINES);
		GL.Color(Color.green );
        GL.Vertex3(start.x, start.y, 0);
        GL.Vertex3(start.x, end.y, 0);
        GL.End();

        GL.Begin(GL.LINES);
		GL.Color(Color.green );
        GL.Vertex3(end.x, start.y, 0);
        GL.Vertex3(end.x, end.y, 0);
        GL.End();

        GL.PopMatrix();
    }

    ///////////////////
}

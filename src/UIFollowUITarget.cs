/*
 * Places the object on a target each frame and can offset it to one side. Update first copies the
 * target's world position. For position values 1 to 4 it then replaces the local position with a
 * point offset units up, down, left or right, plus offsetX and offsetY. Other position values keep
 * the copied world position.
 */
using UnityEngine;

public class UIFollowUITarget : MonoBehaviour
{
	public Transform TargetTransform;
	private Transform MyTransform;
	public int position;
	public int offset;
	public int way = 1;
	public float offsetX = 0;
	public float offsetY = 0;
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// 目标Transform ， 点的位置，偏移量
	/// </summary>
	/// <param name='_target'>
	/// _target.
	/// </param>
	/// <param name='_position'>
	/// _position.
	/// </param>
	/// <param name='_offset'>
	/// _offset.
	/// </param>
	public void SetTarget(Transform _target, int _position, int _offset, int _way = 1)
	{
		TargetTransform = _target;
		position = _position;
		offset = _offset;
		if(null == MyTransform)
		{
			MyTransform = transform;
		}
		// _way 1 gives 0 degrees around z, 2 gives 90, 3 gives 180 and 4 gives 270.
		MyTransform.localRotation = Quaternion.Euler(new Vector3(0f,0f, (_way - 1) * 90));
	}
	
	void Update()
	{
		if(null == TargetTransform)
		{
			return;
		}
		// Cached here as well because Start is empty and SetTarget may not have run.
		if(null == MyTransform)
		{
			MyTransform = transform;
		}
		
		MyTransform.position = TargetTransform.position;
		switch(position)
		{
		case 1:
			MyTransform.localPosition = new Vector3(0 + offsetX,
													offset + offsetY,
													0);
			break;
		case 2:
			MyTransform.localPosition = new Vector3(0 + offsetX, 
													offset * -1 + offsetY, 
													0);
			
			break;
		case 3:
			
			MyTransform.localPosition = new Vector3(offset*-1 + offsetX,
													0 + offsetY,
													0);
			
			break;
		case 4:
			
			MyTransform.localPosition = new Vector3(offset + offsetX,
													0 + offsetY,
													0);
			
			break;
		}
	}
	
	
}

/*
 * Makes a transform swing back and forth with HOTween: StartMove sets an offset and axis and
 * starts a linear tween of localPosition that yoyos for 1000 one-second loops; disabling kills the
 * transform's tweens.
 */
using UnityEngine;

public class UIMoveSpriteEffect : MonoBehaviour 
{


	private int m_MoveNum = 0;

	private int m_ArrowPosition = 1;

	Holoville.HOTween.TweenParms m_params;
	
	void Start()
	{
	}	

	public void StartMove(int ArrowPosition,int MoveNum)
	{
		m_MoveNum = MoveNum;
		m_ArrowPosition = ArrowPosition;
		MoveGameObject(null);
	}

	void OnDisable()
	{
		m_MoveNum = 0;
		Holoville.HOTween.HOTween.Kill(transform);
	}



	void MoveSprite(object[] o)
	{
		MoveGameObject(null);
	}

	void MoveGameObject(Holoville.HOTween.TweenEvent p_callbackData)
	{
		// The sign flips on each call, so StartMove(1, 10) tweens by -10.
		m_MoveNum *= -1;
		// Built once; later calls reuse the first target position. Positions 1 and 2 move on y,
		// others on x.
		if(m_params == null)
		{
			m_params = new Holoville.HOTween.TweenParms();

			Vector3 pos = Vector3.zero;

			if(m_ArrowPosition == 1 || m_ArrowPosition ==2)
			{
				pos = new Vector3(transform.localPosition.x,transform.localPosition.y + m_MoveNum,transform.localPosition.z);
			}
			else
			{
				pos = new Vector3(transform.localPosition.x + m_MoveNum,transform.localPosition.y,transform.localPosition.z);
			}

			m_params.Prop("localPosition",pos);
			m_params.Ease(Holoville.HOTween.EaseType.Linear);
			m_params.Loops(1000,Holoville.HOTween.LoopType.YoyoInverse);

			
		}
		
		Holoville.HOTween.HOTween.To(transform,1.0f,m_params);
	}
}

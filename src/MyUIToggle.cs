/*
 * Shows the toggle's state through the background sprite's alpha: 1 when on and 0 when off, with
 * its RGB kept. With IsCheckChange set, turning a toggle on finds or adds a MyUIToggleParent on
 * its parent, then turns off every other toggle in that component's dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyUIToggle : MonoBehaviour
{
	public UISprite backGroundSprite;
	public bool IsCheckChange;
	
	private bool value;
	public bool Value
	{
		get { return value; }
		set 
		{ 
			this.value = value;
			UpdataValue();
		}
	}
	
	private void UpdataValue()
	{
		if (Value)
		{
			backGroundSprite.color = new Color(backGroundSprite.color.r, backGroundSprite.color.g, backGroundSprite.color.b, 1.0f);
		}
		else
		{
			backGroundSprite.color = new Color(backGroundSprite.color.r, backGroundSprite.color.g, backGroundSprite.color.b, 0.0f);
		}
		
		
		if (IsCheckChange && null != transform.parent && Value)
		{
			MyUIToggleParent myToggle = transform.parent.GetComponent<MyUIToggleParent>();
			if (null == myToggle)
			{
				myToggle = transform.parent.gameObject.AddComponent<MyUIToggleParent>();
				myToggle.InitChildList();
			}
			
			Dictionary<GameObject, MyUIToggleItem> dictionaryList = myToggle.GetMyList();
			
			IEnumerator<GameObject> tempKeyItr = dictionaryList.Keys.GetEnumerator();
			while(tempKeyItr.MoveNext())
			{
				if (tempKeyItr.Current != gameObject)
				{
					// Setting false runs UpdataValue on the other toggle, but its group block is
					// skipped because its Value is false, so this does not recurse.
					dictionaryList[tempKeyItr.Current].Toggle.Value = (!Value);
				}
			}
		} 
	}
}

// Stand-in for the NGUI widgets the scripts use: widgets, label, sprite and atlas, 2D sprite, texture, panel,
// button, input, NGUITools, SpringPosition and UIEventListener. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Color effectColor = Color.black;
}

[System.Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>Takes the size of the sprite in the atlas.</summary>
	public void MakePixelPerfect()
	{
		UISpriteData sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sprite == null) return;
		width = sprite.width;
		height = sprite.height;
	}
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public int startingRenderQueue = 3000;
	List<UISortBehavior> m_sorts = new List<UISortBehavior>();

	public void addUISort(UISortBehavior sort)
	{
		if (!m_sorts.Contains(sort)) m_sorts.Add(sort);
	}

	public void removeUISort(UISortBehavior sort)
	{
		m_sorts.Remove(sort);
	}

	void LateUpdate()
	{
		foreach (UISortBehavior sort in m_sorts.ToArray()) sort.UpdateSortUI();
	}
}

/// <summary>
/// This is an empty component here, while NGUI's UIButton reacts to hover, press and click states.
/// </summary>
public class UIButton : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	public UILabel label;
	public string value = string.Empty;
	public InputType inputType = InputType.Standard;

	/// <summary>Shows the value, or a star for each character of a password, on the label.</summary>
	public void UpdateLabel()
	{
		if (label == null) return;
		label.text = inputType == InputType.Password ? new string('*', value.Length) : value;
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}
}

/// <summary>Moves localPosition toward the target each frame, then stops.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = transform;
		t.localPosition = Vector3.Lerp(t.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((target - t.localPosition).magnitude < 0.01f)
		{
			t.localPosition = target;
			enabled = false;
		}
	}
}

/// <summary>
/// Only onClick exists here, while NGUI's UIEventListener also has delegates such as onPress,
/// onHover and onDrag.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
